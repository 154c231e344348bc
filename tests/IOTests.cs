/*
 * Tests BaseClass.IO's file helpers inside a TempFolder that is deleted after each test. They
 * cover text and binary writes, rolling appends, the error log, folder and path checks, size
 * strings, Excel export and config edits. Each Excel export runs through its save dialog, which
 * DialogAnswer fills with a path or cancels, and the .xls file is read back with NPOI. Tests that
 * change the current directory or the Temp variable restore them in finally, because these are
 * shared by the whole process.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

public class IOTests : TempFolder
{
    /// <summary>
    /// The test compares raw bytes in this encoding, so WriteTextFile without an encoding argument
    /// is expected to write GB2312.
    /// </summary>
    private static readonly Encoding Gb2312 = Encoding.GetEncoding("gb2312");

    [Fact]
    public void WriteTextFile_Gb2312CreatesFolderAndClearsReadOnly()
    {
        // The nested folders don't exist yet. The test expects WriteTextFile to create them, and
        // later to overwrite a read-only file and clear its read-only flag.
        string path = PathOf("sub\\dir\\a.txt");
        Assert.True(BaseClass.IO.WriteTextFile(path, "first"));
        File.SetAttributes(path, FileAttributes.ReadOnly);
        Assert.True(BaseClass.IO.WriteTextFile(path, "打印菜单"));
        Assert.Equal(Gb2312.GetBytes("打印菜单"), File.ReadAllBytes(path));
        Assert.False(File.GetAttributes(path).HasFlag(FileAttributes.ReadOnly));
    }

    [Fact]
    public void ReadTextFile_ReadsWhatWasWrittenInGivenEncoding()
    {
        string path = PathOf("b.txt");
        BaseClass.IO.WriteTextFile(path, "你好 world", Encoding.Default);
        Assert.Equal("你好 world", BaseClass.IO.ReadTextFile(path));
        Assert.Throws<FileNotFoundException>(() => BaseClass.IO.ReadTextFile(PathOf("missing.txt")));
    }

    [Fact]
    public void AppendTextFile_RollsOverToNextNumberedFile()
    {
        string path = PathOf("log\\app.txt");
        string kb = new string('x', 1024);
        // With a limit of 1, writes go to numbered files instead of app.txt. After 1024 bytes
        // app_1.txt still takes "y", but at 1025 bytes the next text, "z", starts app_2.txt.
        // Without a limit, appends go to app.txt itself.
        BaseClass.IO.AppendTextFile(path, kb, Encoding.ASCII, 1);
        BaseClass.IO.AppendTextFile(path, "y", Encoding.ASCII, 1);
        BaseClass.IO.AppendTextFile(path, "z", Encoding.ASCII, 1);
        Assert.False(File.Exists(PathOf("log/app.txt")));
        Assert.Equal(kb + "y", File.ReadAllText(PathOf("log/app_1.txt")));
        Assert.Equal("z", File.ReadAllText(PathOf("log/app_2.txt")));

        BaseClass.IO.AppendTextFile(path, "a", Encoding.ASCII);
        BaseClass.IO.AppendTextFile(path, "b", Encoding.ASCII);
        Assert.Equal("ab", File.ReadAllText(PathOf("log/app.txt")));
    }

    [Fact]
    public void WriteErrorLog_AppendsToDatedLogUnderAppFolder()
    {
        // The log is named by today's date plus _1.Txt in a Log folder under the app base
        // directory. It is deleted before and after the writes, so the two messages are its only
        // content. The full-width colon and the blank line after each message are part of the
        // expected format.
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + "_1.Txt");
        File.Delete(log);
        try
        {
            BaseClass.IO.WriteErrorLog("first fault");
            BaseClass.IO.WriteErrorLog("second fault");
            string text = File.ReadAllText(log, Encoding.Default);
            Assert.Contains("： first fault\r\n\r\n", text);
            Assert.EndsWith("： second fault\r\n\r\n", text);
        }
        finally
        {
            File.Delete(log);
        }
    }

    [Fact]
    public void BinaryFiles_RoundTrip()
    {
        byte[] data = { 0, 1, 2, 255, 128 };
        string path = PathOf("c.bin");
        Assert.True(BaseClass.IO.WriteBinaryFile(path, data));
        Assert.Equal(data, BaseClass.IO.ReadBinaryFile(path));
        // Unlike WriteTextFile, WriteBinaryFile is expected not to create missing folders, so the
        // DirectoryNotFoundException escapes.
        Assert.Throws<DirectoryNotFoundException>(() => BaseClass.IO.WriteBinaryFile(PathOf("no/such/c.bin"), data));
    }

    [Fact]
    public void WriteRndFile_UsesTempThenCurrentDirectoryTemp()
    {
        string oldTemp = Environment.GetEnvironmentVariable("Temp");
        string oldDir = Environment.CurrentDirectory;
        try
        {
            // With Temp cleared, the file is expected in a Temp folder under the current
            // directory, with a name starting _BYS and GB2312 content. The returned path may use
            // backslashes, so they are replaced before its parts are taken.
            Environment.SetEnvironmentVariable("Temp", null);
            Environment.CurrentDirectory = Dir;
            string path = BaseClass.IO.WriteRndFile("txt", "临时");
            Assert.Equal(Path.Combine(Dir, "Temp"), Path.GetDirectoryName(Path.GetFullPath(path.Replace('\\', '/'))));
            Assert.StartsWith("_BYS", Path.GetFileName(path.Replace('\\', '/')));
            Assert.Equal(Gb2312.GetBytes("临时"), File.ReadAllBytes(path));

            Environment.SetEnvironmentVariable("Temp", PathOf("t"));
            Directory.CreateDirectory(PathOf("t"));
            path = BaseClass.IO.WriteRndFile("log", "x");
            Assert.Equal(PathOf("t"), Path.GetDirectoryName(path.Replace('\\', '/')));

            // The overload taking a folder and a prefix is expected to name the file as the
            // prefix, then digits, then the extension.
            path = BaseClass.IO.WriteRndFile(Dir, "PFX", "dat", "y");
            Assert.Matches("^PFX[0-9]+\\.dat$", Path.GetFileName(path.Replace('\\', '/')));
        }
        finally
        {
            Environment.CurrentDirectory = oldDir;
            Environment.SetEnvironmentVariable("Temp", oldTemp);
        }
    }

    [Fact]
    public void PathsAndSizes()
    {
        // With create set to false a missing folder is only reported; with true it is also
        // created.
        Assert.False(BaseClass.IO.CheckFolder(PathOf("f"), false));
        Assert.True(BaseClass.IO.CheckFolder(PathOf("f"), true));
        Assert.True(Directory.Exists(PathOf("f")));

        string file = PathOf("g\\h.txt");
        // Expected to create the missing folder g. The later call with the flags reversed, made
        // once read-only is cleared, is expected to delete the existing h.txt.
        Assert.True(BaseClass.IO.CheckSavePath(file, true, false));
        File.WriteAllText(PathOf("g/h.txt"), "12345");
        File.SetAttributes(PathOf("g/h.txt"), FileAttributes.ReadOnly);
        Assert.Equal(5, BaseClass.IO.GetFileSize(PathOf("g/h.txt")));
        BaseClass.IO.ClearFileReadonlyAttribute(PathOf("g/h.txt"));
        Assert.False(File.GetAttributes(PathOf("g/h.txt")).HasFlag(FileAttributes.ReadOnly));
        Assert.True(BaseClass.IO.CheckSavePath(file, false, true));
        Assert.False(File.Exists(PathOf("g/h.txt")));
        Assert.Equal(0, BaseClass.IO.GetFileSize(PathOf("missing")));
        // A path without any folder separator is expected to throw rather than return false.
        Assert.Throws<ArgumentOutOfRangeException>(() => BaseClass.IO.CheckSavePath("noseparator.txt", false, false));

        // Units step by 1024 with two decimals: 1000000 / 1024 = 976.5625 gives 976.56 KB. 1048000
        // bytes is 0.9995 MB, shown as 1.00 MB, so MB is chosen below exactly 1024 × 1024 bytes.
        Assert.Equal("976.56 KB", BaseClass.IO.GetFileSizeString(1000000));
        Assert.Equal("1.00 MB", BaseClass.IO.GetFileSizeString(1048000));
        Assert.Equal("2.00 GB", BaseClass.IO.GetFileSizeString(2L * 1024 * 1024 * 1024));
    }

    /// <summary>
    /// Price has a caption different from its name, and the second row's Note is DBNull, so exports
    /// can be checked for captions and empty cells.
    /// </summary>
    private static DataTable Menu()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("Name", typeof(string));
        dt.Columns.Add("Price", typeof(int));
        dt.Columns.Add("Note", typeof(string));
        dt.Columns["Price"].Caption = "单价";
        dt.Rows.Add("鱼香肉丝", 28, "辣");
        dt.Rows.Add("米饭", 2, DBNull.Value);
        return dt;
    }

    /// <summary>
    /// HSSFWorkbook reads the whole stream in its constructor, so the sheet can still be used after
    /// the stream is closed.
    /// </summary>
    private static ISheet ReadXls(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            return new HSSFWorkbook(stream).GetSheetAt(0);
        }
    }

    [Fact]
    public void CreateExcel_WritesCaptionsAndRowsToChosenPath()
    {
        string path = PathOf("menu.xls");
        using (DialogAnswer answer = DialogAnswer.SaveAs(path))
        {
            BaseClass.IO.CreateExcel(Menu(), "menu");
        }
        // Row 0 holds captions: Name falls back to the column name, and Price shows its caption.
        // Data starts at row 1, 28 stays numeric, and DBNull leaves a blank cell.
        ISheet sheet = ReadXls(path);
        Assert.Equal("menu", sheet.SheetName);
        Assert.Equal("Name", sheet.GetRow(0).GetCell(0).StringCellValue);
        Assert.Equal("单价", sheet.GetRow(0).GetCell(1).StringCellValue);
        Assert.Equal("鱼香肉丝", sheet.GetRow(1).GetCell(0).StringCellValue);
        Assert.Equal(28d, sheet.GetRow(1).GetCell(1).NumericCellValue);
        Assert.Equal(CellType.Blank, sheet.GetRow(2).GetCell(2).CellType);
    }

    [Fact]
    public void CreateExcel_ColumnCaptionsKeepValidEntriesInOrder()
    {
        string path = PathOf("cols.xls");
        using (DialogAnswer answer = DialogAnswer.SaveAs(path))
        {
            // Entries are "column:caption". Missing names no column and Note has no caption, so
            // both are expected to be dropped, leaving two columns in list order. Price then comes
            // out as the text "28", not as a number.
            BaseClass.IO.CreateExcel(Menu(), "cols", new[] { "Price:价格", "Missing:无", "Note", "Name:菜名" });
        }
        IRow header = ReadXls(path).GetRow(0);
        Assert.Equal(2, header.LastCellNum);
        Assert.Equal("价格", header.GetCell(0).StringCellValue);
        Assert.Equal("菜名", header.GetCell(1).StringCellValue);
        Assert.Equal("28", ReadXls(path).GetRow(1).GetCell(0).StringCellValue);
    }

    [Fact]
    public void CreateExcel_GridSkipsHiddenColumns()
    {
        string path = PathOf("grid.xls");
        // Without AllowUserToAddRows the grid has no empty new-row line to export. The hidden Id
        // column is skipped, so Price moves to the second column.
        using (DataGridView gv = new DataGridView { AllowUserToAddRows = false })
        {
            gv.Columns.Add("Name", "菜名");
            gv.Columns.Add("Id", "编号");
            gv.Columns.Add("Price", "单价");
            gv.Columns["Id"].Visible = false;
            gv.Rows.Add("米饭", 7, 2);
            using (DialogAnswer answer = DialogAnswer.SaveAs(path))
            {
                BaseClass.IO.CreateExcel(gv, "grid");
            }
        }
        ISheet sheet = ReadXls(path);
        Assert.Equal(2, sheet.GetRow(0).LastCellNum);
        Assert.Equal("单价", sheet.GetRow(0).GetCell(1).StringCellValue);
        Assert.Equal(2d, sheet.GetRow(1).GetCell(1).NumericCellValue);
    }

    [Fact]
    public void CreateExcel_CancelWritesNothing()
    {
        string oldDir = Environment.CurrentDirectory;
        // The current directory points at the empty temp folder, so any file written under a
        // relative name would show up there. Cancelling is expected to show one dialog and leave
        // the folder empty.
        Environment.CurrentDirectory = Dir;
        try
        {
            using (DialogAnswer answer = DialogAnswer.Press("Cancel"))
            {
                BaseClass.IO.CreateExcel(Menu(), "menu");
                Assert.Single(answer.Answered);
            }
        }
        finally
        {
            Environment.CurrentDirectory = oldDir;
        }
        Assert.Empty(Directory.GetFileSystemEntries(Dir));
    }

    [Fact]
    public void UpdateConfig_SetsValueOfKey()
    {
        string path = PathOf("app.config");
        File.WriteAllText(path, "<configuration><appSettings><add key=\"Port\" value=\"1\"/><add key=\"Host\" value=\"h\"/></appSettings></configuration>");
        BaseClass.IO.UpdateConfig(path, "Port", "3309", "appSettings");
        string xml = File.ReadAllText(path);
        Assert.Contains("<add key=\"Port\" value=\"3309\" />", xml);
        Assert.Contains("<add key=\"Host\" value=\"h\" />", xml);
        // A key that is not present in the section is expected to throw NullReferenceException.
        Assert.Throws<NullReferenceException>(() => BaseClass.IO.UpdateConfig(path, "Nope", "x", "appSettings"));
    }
}
