/*
 * Hosts custom controls on a real Form, pumps window messages for a fixed time and counts Paint
 * events, so that a control which keeps repainting fails the test. The tests also check the fixed
 * fonts and height those controls apply, and that a control given its own font keeps it.
 * CountPaints must be attached before ShowFor so the first paints are counted.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BaseClass.UC;
using Xunit;

public class UCTests
{
    private static void ShowFor(Form form, int milliseconds)
    {
        // With no Application.Run, the loop drives the message queue itself: DoEvents handles
        // pending messages, paints included, with a 10 ms sleep between rounds.
        form.Show();
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    private static int[] CountPaints(params Control[] controls)
    {
        int[] counts = new int[controls.Length];
        for (int i = 0; i < controls.Length; i++)
        {
            // A copy is needed because a lambda capturing the for loop's variable would see its
            // final value, controls.Length, and index out of range.
            int index = i;
            controls[i].Paint += (s, e) =>
            {
                // A control that keeps repainting is hidden, so that the test ends and fails.
                if (++counts[index] > 50)
                {
                    ((Control)s).Visible = false;
                }
            };
        }
        return counts;
    }

    [Fact]
    public void FixedFontControls_PaintOnceWithTheirFonts()
    {
        using (Form form = new Form { ClientSize = new Size(400, 300) })
        {
            // The size 20 differs from the fixed 14 and 12, and Assert.Same checks LabelType 2 and
            // CheckType 1 keep this exact Font instance.
            Font own = new Font(FontFamily.GenericSerif, 20);
            MyLabel label14 = new MyLabel { Text = "名称", Location = new Point(0, 0) };
            MyLabel label12 = new MyLabel { Text = "小字", LabelType = 1, Location = new Point(0, 40) };
            MyLabel labelOwn = new MyLabel { Text = "own", LabelType = 2, Font = own, Location = new Point(0, 80) };
            MyButton button = new MyButton { Text = "保存", Location = new Point(0, 120) };
            MyCheckBox check = new MyCheckBox { Text = "启用", Value = "1", Location = new Point(0, 160) };
            MyCheckBox checkOwn = new MyCheckBox { Text = "own", CheckType = 1, Font = own, Location = new Point(0, 200) };
            form.Controls.AddRange(new Control[] { label14, label12, labelOwn, button, check, checkOwn, new TextBox { Location = new Point(0, 240) } });
            int[] paints = CountPaints(label14, label12, labelOwn, button, check, checkOwn);
            ShowFor(form, 1000);

            foreach (int count in paints)
            {
                // A healthy control paints between one and five times in the second; a repainting
                // one passes 50, is hidden and fails this range.
                Assert.InRange(count, 1, 5);
            }
            foreach (Control control in new Control[] { label14, button, check })
            {
                // Default labels, buttons and check boxes get a 14-pixel font, and LabelType 1
                // gets 12; the button is also fixed at 25 high.
                Assert.Equal(14f, control.Font.Size);
                Assert.Equal(GraphicsUnit.Pixel, control.Font.Unit);
            }
            Assert.Equal(12f, label12.Font.Size);
            Assert.Equal(25, button.Height);
            Assert.Same(own, labelOwn.Font);
            Assert.Same(own, checkOwn.Font);
        }
    }

    [Fact]
    public void WinWord_ShownOnForm()
    {
        using (Form form = new Form())
        {
            WinWord word = new WinWord { Dock = DockStyle.Fill };
            form.Controls.Add(word);
            int[] paints = CountPaints(word);
            ShowFor(form, 300);
            // Staying visible shows the paint counter never had to hide the control.
            Assert.True(word.Visible);
            Assert.True(word.IsHandleCreated);
            Assert.InRange(paints[0], 1, 5);
        }
    }
}
