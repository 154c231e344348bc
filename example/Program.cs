/*
 * Builds one WinForms window with a name box, a bold check box, a Save button and a WinWord
 * control, then runs it until it closes. Clicking Save first checks the name box with
 * CheckMethod.CheckTextBox. If the check passes, the handler builds a PrintMenuInfo holding one
 * title row and a PrintModeInfo, both from the trimmed name. It turns each into XML with ToXml,
 * writes both as UTF-8 files in the application's base directory, and shows their paths.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BaseClass;
using BaseClass.UC;
using PrintMenuClass;
using PrintModeClass;

// A window that checks a menu name and saves a print layout and printer settings as XML.
static class Program
{
    /// <summary>
    /// Serialises any value with XmlSerializer into an in-memory string, with no XML declaration
    /// and with indented elements. The using block disposes the writer, which flushes it, before
    /// the builder is read; reading it inside the block could miss buffered text.
    /// </summary>
    static string ToXml<T>(T value)
    {
        StringBuilder xml = new StringBuilder();
        using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
        {
            new XmlSerializer(typeof(T)).Serialize(writer, value);
        }
        return xml.ToString();
    }

    [STAThread]
    static void Main()
    {
        Form form = new Form { Text = "打印菜单", ClientSize = new Size(420, 320) };
        MyLabel label = new MyLabel { Text = "菜单名称", Location = new Point(10, 14), AutoSize = true };
        TextBox name = new TextBox { Location = new Point(100, 10), Width = 200 };
        MyCheckBox bold = new MyCheckBox { Text = "粗体", Value = "1", Location = new Point(10, 44) };
        MyButton save = new MyButton { Text = "Save", Location = new Point(310, 9) };
        WinWord word = new WinWord { Location = new Point(10, 80), Size = new Size(400, 230), BorderStyle = BorderStyle.FixedSingle };
        save.Click += (s, e) =>
        {
            // A false result ends the handler before anything is built, so neither XML file is
            // touched.
            if (!CheckMethod.CheckTextBox(name, "请输入菜单名称"))
            {
                return;
            }
            PrintMenuInfo menu = new PrintMenuInfo { MenuName = name.Text.Trim(), PaperW = 58, Width = 32 };
            menu.MenuRows.Add(new MenuRow { Id = 1, Row = 1, PrintText = name.Text.Trim(), IsMenuTite = true, Align = Align.居中, IsBold = bold.Checked, CharSize = 2 });
            string menuPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintMenu.xml");
            string modePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintMode.xml");
            IO.WriteTextFile(menuPath, ToXml(menu), Encoding.UTF8);
            IO.WriteTextFile(modePath, ToXml(new PrintModeInfo { Name = name.Text.Trim() }), Encoding.UTF8);
            MessageBox.Show("已保存: " + menuPath + "\n" + modePath);
        };
        form.Controls.AddRange(new Control[] { label, name, bold, save, word });
        Application.Run(form);
    }
}
