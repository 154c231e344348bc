/*
 * Static file-system helpers: reading and writing text and binary files, appending to size-capped
 * numbered files, writing randomly named files, formatting byte counts, checking folders,
 * exporting a DataTable or DataGridView to an .xls workbook through GemBox.ExcelLite after a save
 * dialog, setting a value in an XML config, and logging errors. The text writers first call
 * ClearFileReadonlyAttribute and CheckFolder, then open the stream. WriteBinaryFile only clears
 * the attribute and does not create folders. WriteErrorLog chains CheckSavePath and the
 * size-capped AppendTextFile, so one day's log rolls over into numbered files.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;
using System.Windows.Forms;
using GemBox.ExcelLite;

namespace BaseClass
{
    /// <summary>
    /// IO公共类(用于读取, 写入文件和文件夹)
    /// </summary>
    public class IO
    {
        /// <summary>
        /// 读取文本文件，返回文件的文本
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <returns>文件的文本内容</returns>
        public static string ReadTextFile(string strFilePath)
        {
            StreamReader m_reader;
            string strValue;

            try
            {
                // FileShare.ReadWrite lets the file be read while another stream still has it open
                // for writing, such as the append streams below, which share the same way.
                using (FileStream m_stream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    lock (m_stream)
                    {
                        // Text is decoded with Encoding.Default, not the gb2312 used by the
                        // two-argument WriteTextFile, so text reads back unchanged only where
                        // those two encodings agree.
                        m_reader = new StreamReader(m_stream, Encoding.Default);
                        strValue = m_reader.ReadToEnd();

                        m_reader.Close();
                        m_reader.Dispose();

                        return strValue;
                    }
                }
            }
            catch (Exception objException)
            {
                throw objException;
            }
        }

        /// <summary>
        /// 读取二进制文件
        /// </summary>
        public static byte[] ReadBinaryFile(string strFilePath)
        {
            FileStream m_stream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader m_reader = new BinaryReader(m_stream);
            // The stream length is cast to int and read in a single call, so the whole file must
            // fit in one byte array.
            byte[] abytArray = m_reader.ReadBytes((int)m_reader.BaseStream.Length);
            m_reader.Close();
            m_stream.Close();
            return abytArray;
        }

        /// <summary>
        /// 将文本写入文件
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <param name="strData">数据</param>
        /// <returns>是否写入成功</returns>
        public static bool WriteTextFile(string strFilePath, string strData)
        {
            // Shorthand that always writes with the gb2312 code page.
            return WriteTextFile(strFilePath, strData, Encoding.GetEncoding("gb2312"));
        }

        /// <summary>
        /// 将文本写入文件
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <param name="strData">数据</param>
        /// <param name="encoding">编码.</param>
        /// <returns>是否写入成功</returns>
        public static bool WriteTextFile(string strFilePath, string strData, Encoding encoding)
        {
            string strFolderPath;

            try
            {
                // An existing read-only file would make FileMode.Create fail, so the attribute is
                // cleared first; any failure to clear it is ignored inside
                // ClearFileReadonlyAttribute.
                ClearFileReadonlyAttribute(strFilePath);

                strFolderPath = System.IO.Path.GetDirectoryName(strFilePath);
                // Missing parent folders are created. With true, CheckFolder either returns true
                // or throws.
                CheckFolder(strFolderPath, true);

                // FileMode.Create truncates an existing file, so the text replaces the old content
                // instead of adding to it.
                using (FileStream fs = new FileStream(strFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 4096, false))
                {
                    lock (fs)
                    {
                        // GetByteCount equals the length of the array from GetBytes, so the whole
                        // encoded text is written as raw bytes with no byte-order mark.
                        fs.Write(encoding.GetBytes(strData), 0, encoding.GetByteCount(strData));
                    }
                }

                // Failures are rethrown rather than returned as false, so true is the only value
                // this method returns.
                return true;
            }
            catch (Exception objException)
            {
                throw objException;
            }
        }

        /// <summary>
        /// 将文本添加到文件
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <param name="strData">数据</param>
        /// <param name="encoding">编码.</param>
        /// <returns>是否写入成功</returns>
        public static bool AppendTextFile(string strFilePath, string strData, Encoding encoding)
        {
            // A size of 0 means no limit, so the text is appended to the named file itself.
            return AppendTextFile(strFilePath, strData, encoding, 0);
        }

        /// <summary>
        /// 将文本添加到文件
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <param name="strData">数据</param>
        /// <param name="encoding">编码.</param>
        /// <param name="intFileSize">文件大小.(KB , 0 为不限制大小, 超过限制值自动创建新文件)</param>
        /// <returns>是否写入成功</returns>
        public static bool AppendTextFile(string strFilePath, string strData, Encoding encoding, int intFileSize)
        {
            string strFolderPath;
            string strFileExt;
            string strFileName;
            string strFileSave;
            int intNO;
            FileInfo fileInfo;

            try
            {
                ClearFileReadonlyAttribute(strFilePath);

                strFolderPath = System.IO.Path.GetDirectoryName(strFilePath);
                strFileExt = System.IO.Path.GetExtension(strFilePath);
                strFileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                strFileSave = strFileName;
                CheckFolder(strFolderPath, true);
                strFolderPath += "\\";
                // With a limit, the base name is never written. Files are numbered name_1, name_2
                // and so on, and the first one that is missing or not over the limit takes the
                // text. Example: a limit of 5000, log_1 at 6 MB and log_2 at 1 MB: log_1 is over
                // 5,120,000 bytes, so the text goes to log_2.
                if (intFileSize > 0)
                {
                    intNO = 1;
                    strFileSave = strFileName + "_" + intNO.ToString();
                    while (File.Exists(strFolderPath + strFileSave + strFileExt))
                    {
                        fileInfo = new FileInfo(strFolderPath + strFileSave + strFileExt);
                        // The size is checked before appending, so a file just under the limit
                        // still takes the whole new text and can end up past it. The limit is
                        // multiplied in int arithmetic, so values above 2,097,151 overflow.
                        if (fileInfo.Length <= intFileSize * 1024)
                        {
                            break;
                        }
                        intNO++;
                        strFileSave = strFileName + "_" + intNO.ToString();
                    }
                }
                // FileMode.Append creates the file when it is missing, so a new numbered file
                // starts here.
                using (FileStream fs = new FileStream(strFolderPath + strFileSave + strFileExt, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 4096, false))
                {
                    lock (fs)
                    {
                        fs.Write(encoding.GetBytes(strData), 0, encoding.GetByteCount(strData));
                    }
                }

                return true;
            }
            catch (Exception objException)
            {
                throw objException;
            }
        }

        /// <summary>
        /// 写入二进制文件
        /// </summary>
        public static bool WriteBinaryFile(string strFilePath, byte[] byteArray)
        {
            try
            {
                ClearFileReadonlyAttribute(strFilePath);
                // FileShare.None keeps other openers out while writing, and FileMode.Create
                // replaces existing content. The parent folder must already exist.
                FileStream m_stream = new FileStream(strFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                BinaryWriter m_Writer = new BinaryWriter(m_stream);
                m_Writer.Write(byteArray);
                m_Writer.Close();
                m_stream.Close();
                return true;
            }
            catch (Exception objException)
            {
                throw objException;
            }
        }

        /// <summary>
        /// 清除文件的只读属性
        /// </summary>
        public static void ClearFileReadonlyAttribute(string strFilePath)
        {
            if (File.Exists(strFilePath))
            {
                try
                {
                    // Setting Normal clears every attribute, not only read-only (hidden, system
                    // and archive too). A missing file is skipped and any error is swallowed.
                    File.SetAttributes(strFilePath, FileAttributes.Normal);
                }
                catch { }
            }
        }

        /// <summary>
        /// 在临时目录生成随机文件名的文件
        /// </summary>
        /// <param name="strExtend">扩展名</param>
        /// <param name="strData">数据</param>
        /// <returns>文件路径</returns>
        public static string WriteRndFile(string strExtend, string strData)
        {
            string strFolder;
            try
            {
                // An unset "Temp" gives null, which is thrown so that the catch falls back.
                strFolder = System.Environment.GetEnvironmentVariable("Temp") ?? throw new ArgumentNullException("Temp");
            }
            catch
            {
                // The fallback is a Temp folder under the current working directory, created if it
                // is missing.
                strFolder = System.Environment.CurrentDirectory;
                if (!Directory.Exists(strFolder + "\\Temp"))
                {
                    Directory.CreateDirectory(strFolder + "\\Temp");
                }
                strFolder += "\\Temp";
            }
            return WriteRndFile(strFolder, strExtend, strData);
        }

        /// <summary>
        /// 在指定目录生成都以_BYS开头的随机文件名的文件
        /// </summary>
        /// <param name="strExtend">扩展名</param>
        /// <param name="strData">数据</param>
        /// <returns>文件路径</returns>
        public static string WriteRndFile(string strFolderName, string strExtend, string strData)
        {
            // Every name made through this overload starts with _BYS.
            return WriteRndFile(strFolderName, "_BYS", strExtend, strData);
        }

        /// <summary>
        /// 在指定目录生成以开始符开头的随机文件名的文件
        /// </summary>
        /// <param name="strPrefix">随机名前缀</param>
        /// <param name="strExtend">扩展名</param>
        /// <param name="strData">数据</param>
        /// <returns>文件路径</returns>
        public static string WriteRndFile(string strFolderName, string strPrefix, string strExtend, string strData)
        {
            Random rnd;
            string strFilePath;
            try
            {
                // Seeded from a new Guid, not the clock, so writes in quick succession draw
                // different names.
                rnd = new Random(Guid.NewGuid().GetHashCode());
                strFilePath = strFolderName + "\\" + strPrefix;
                // Only 99,999 names are possible, and an existing file with the same name is
                // overwritten (append false).
                strFilePath += rnd.Next(1, 100000).ToString() + "." + strExtend;

                // The data is written with gb2312, and the full path is returned so the caller can
                // find the file.
                StreamWriter sw = new StreamWriter(strFilePath, false, System.Text.Encoding.GetEncoding("gb2312"));
                sw.Write(strData);
                sw.Close();
                return strFilePath;
            }
            catch (Exception objException)
            {
                throw objException;
            }
        }

        /// <summary>
        /// 获取文件大小字符串
        /// </summary>
        /// <param name="lngFileSize">文件大小</param>
        /// <returns>文件大小字符串</returns>
        public static string GetFileSizeString(long lngFileSize)
        {
            // Each unit switches at 1000, not 1024. Example: 1,048,000 bytes is about 1023.4 KB,
            // which fails the KB test, so it shows as 1.00 MB. 500 bytes shows as 0.49 KB.
            double dblFileSizeKB = lngFileSize / 1024d;
            if (dblFileSizeKB < 1000)
            {
                return dblFileSizeKB.ToString("#0.00") + " KB";
            }
            double dblFileSizeMB = lngFileSize / 1024d / 1024d;
            if (dblFileSizeMB < 1000)
            {
                return dblFileSizeMB.ToString("#0.00") + " MB";
            }
            double dblFileSizeGB = lngFileSize / 1024d / 1024d / 1024d;
            return dblFileSizeGB.ToString("#0.00") + " GB";
        }

        /// <summary>
        /// 检测文件夹路径是否合法，如果不存在自动创建
        /// </summary>
        /// <param name="strFolderPath">文件夹路径</param>
        /// <param name="CreateIfNotExist">如果不存在该文件夹，是否创建</param>
        /// <returns>操作是否成功</returns>
        public static bool CheckFolder(string strFolderPath, bool CreateIfNotExist)
        {
            // Returns false only when the folder is missing and creation was not requested. A
            // failed creation throws.
            if (Directory.Exists(strFolderPath))
            {
                return true;
            }
            if (CreateIfNotExist)
            {
                Directory.CreateDirectory(strFolderPath);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 检测文件路径是否合法，如果文件所在文件夹不存在自动创建
        /// </summary>
        /// <param name="strFilePath">文件路径(包括文件名及扩展名)</param>
        /// <param name="CreateFolder">是否创建文件夹</param>
        /// <param name="DeleteExistFile">如果文件存在是否删除</param>
        /// <returns>操作是否成功</returns>
        public static bool CheckSavePath(string strFilePath, bool CreateFolder, bool DeleteExistFile)
        {
            // The folder is everything before the later of the last / and the last \. Example:
            // C:\Data/out\a.xls gives C:\Data/out. A path with neither separator gives pos -1, and
            // Substring throws.
            int pos1 = strFilePath.LastIndexOf("/");
            int pos2 = strFilePath.LastIndexOf("\\");
            int pos = pos1 > pos2 ? pos1 : pos2;

            string strFolderPath = strFilePath.Substring(0, pos);
            bool flag = CheckFolder(strFolderPath, CreateFolder);
            // Deletion errors are swallowed, so the result reflects only the folder check.
            if (DeleteExistFile)
            {
                if (File.Exists(strFilePath))
                {
                    try
                    {
                        ClearFileReadonlyAttribute(strFilePath);
                        File.Delete(strFilePath);
                    }
                    catch { };
                }
            }
            return flag;
        }

        /// <summary>
        /// 返回文件路径文件大小
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <returns>文件大小</returns>
        public static long GetFileSize(string strFilePath)
        {
            try
            {
                // Any exception gives 0, including the FileNotFoundException that Length raises
                // for a missing file, so 0 cannot tell an empty file from an absent one.
                FileInfo m_file = new FileInfo(strFilePath);
                return m_file.Length;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 创建EXCEL文件(.xls)
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="strFileName">文件名</param>
        public static void CreateExcel(DataTable dt, string strFileName)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = "xls";
            sfd.Filter = "Excel文件|*.xls";
            sfd.FileName = strFileName;
            // Cancelling ends without writing anything. Any other dialog result goes on to export.
            if (sfd.ShowDialog().Equals(DialogResult.Cancel))
            { return; }

            ExcelFile file = new ExcelFile();
            // The worksheet is named from the suggested name, before strFileName is replaced by
            // the path the user chose.
            ExcelWorksheet myExcelWorksheet = file.Worksheets.Add(strFileName);

            strFileName = sfd.FileName;
            int iCols = dt.Columns.Count;
            int iRows = dt.Rows.Count;

            // Row 0 holds the column captions, and data row r goes to sheet row r + 1.
            for (int i = 0; i < iCols; i++)
            {
                myExcelWorksheet.Cells[0, i].Value = dt.Columns[i].Caption;
            }

            for (int j = 1; j <= iRows; j++)
            {
                for (int k = 0; k < iCols; k++)
                {
                    // Cells get the raw DataRow values, so their types carry into the sheet.
                    myExcelWorksheet.Cells[j, k].Value = dt.Rows[j - 1][k];
                }
            }

            file.SaveXls(strFileName);
        }

        /// <summary>
        /// 创建EXCEL文件(.xls)
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="strFileName">文件名</param>
        public static void CreateExcel(DataTable dt, string strFileName, string[] strColumns)
        {
            // Each entry reads as ColumnName:Caption. Entries with fewer than two parts, or naming
            // a column that dt lacks, are dropped, so the export holds only the listed columns, in
            // list order. Example: {"Name:Full name", "Age"} keeps only Name, captioned Full name.
            // Listing the same column twice makes Columns.Add throw DuplicateNameException.
            DataTable dtTmp = new DataTable();
            foreach (string str in strColumns)
            {
                // Empty parts are removed, so Name::Cap still gives two parts. Name:Cap:More uses
                // only the first two.
                string[] strParts = str.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (strParts.Length >= 2)
                {
                    if (dt.Columns.Contains(strParts[0]))
                    {
                        DataColumn dcTmp = new DataColumn(strParts[0]);
                        dcTmp.Caption = strParts[1];
                        dtTmp.Columns.Add(dcTmp);
                    }
                }
            }
            foreach (DataRow dr1 in dt.Rows)
            {
                DataRow drTmp = dtTmp.NewRow();
                for (int i = 0; i < dtTmp.Columns.Count; i++)
                {
                    // Values are copied by column name, so the source column order does not
                    // matter.
                    drTmp[i] = dr1[dtTmp.Columns[i].ColumnName];
                }
                dtTmp.Rows.Add(drTmp);
            }
            CreateExcel(dtTmp, strFileName);
        }

        /// <summary>
        /// 创建EXCEL文件(.xls)
        /// </summary>
        /// <param name="gv"></param>
        /// <param name="strFileName"></param>
        public static void CreateExcel(DataGridView gv, string strFileName)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = "xls";
            sfd.Filter = "Excel文件|*.xls";
            sfd.FileName = strFileName;
            if (sfd.ShowDialog().Equals(DialogResult.Cancel))
            { return; }

            ExcelFile file = new ExcelFile();
            ExcelWorksheet myExcelWorksheet = file.Worksheets.Add(strFileName);

            strFileName = sfd.FileName;
            int iCols = gv.Columns.Count;
            int iRows = gv.Rows.Count;

            // iIndex packs the visible columns to the left, so hidden columns leave no empty
            // columns in the sheet.
            int iIndex = 0;
            for (int i = 0; i < iCols; ++i)
            {
                if (gv.Columns[i].Visible)
                {
                    myExcelWorksheet.Cells[0, iIndex].Value = gv.Columns[i].HeaderText;
                    iIndex++;
                }
            }

            for (int j = 1; j <= iRows; j++)
            {
                iIndex = 0;
                for (int k = 0; k < iCols; k++)
                {
                    if (gv.Columns[k].Visible)
                    {
                        myExcelWorksheet.Cells[j, iIndex].Value = gv[k, j - 1].Value;
                        iIndex++;
                    }
                }
            }
            file.SaveXls(strFileName);
        }
        /// <summary>
        /// 修改XML config节点值
        /// </summary>
        public static void UpdateConfig(string XConfigFile, string Xkey, string Xvalue, string Xnode)
        {
            XmlDocument configXmlDoc = new XmlDocument();
            // A null resolver means Load does not fetch external DTDs or entities.
            configXmlDoc.XmlResolver = null;
            configXmlDoc.Load(XConfigFile);
            //Xconfig要修改节点所在的xml文件
            XmlNode xNode = configXmlDoc.SelectSingleNode("//add[@key='" + Xkey + "']");
            // When no add element has that key, xNode is null and SetAttribute throws, and the
            // file is not saved.
            XmlElement xElem = (XmlElement)xNode;
            xElem.SetAttribute("value", Xvalue);
            // The whole document is written back over the same file.
            configXmlDoc.Save(XConfigFile);
        }

        /// <summary>
        /// 将错误信息保存到日志
        /// </summary>
        /// <param name="strMsg">错误信息数组</param>
        public static void WriteErrorLog(string strMsg)
        {
            try
            {
                // The log path is the application base directory, then Log, then a file named by
                // the day as yyyyMMdd.Txt.
                string strPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Log\\";
                strPath += (System.DateTime.Now).ToString("yyyyMMdd") + ".Txt";
                // CheckSavePath creates the Log folder. The 5000 limit then sends entries to
                // yyyyMMdd_1.Txt, _2 and onward, so the unnumbered name itself is never written.
                IO.CheckSavePath(strPath, true, false);
                // Each entry is the current time, a full-width colon, the message and a blank
                // line. Every error, including those from logging itself, is swallowed.
                IO.AppendTextFile(strPath, (System.DateTime.Now).ToString() + "： " + strMsg + "\r\n\r\n", Encoding.Default, 5000);
            }
            catch { }
        }
    }
}
