/*
 * String helpers: VB-style Left, Right and Mid slicing, repeating and joining, converting
 * fixed-width class codes to and from dotted tree codes, splitting text on punctuation, and
 * longest-common-subsequence length. They also pull field values out of scraped HTML using
 * configured start and end keys, and download files from URLs. AnalysisBase takes a token array
 * and the raw HTML, uses GetIndex to find the tokens next to the configured keys, and uses
 * CheckData to reject values that look like any rule's key. GetContent splits HTML into such text
 * tokens. The rule rows need ColumnNameEn, AnalysisStartStr, AnalysisEndStr and StringType
 * columns.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.Data;

namespace BaseClass
{
    /// <summary>
    /// 字符串操作
    /// <example>
    /// Repeat          : 返回 指定字符串重复指定次数得到的结果
    /// Left            : 在指定的字符串的左边取指定长度的字符
    /// Right           : 在指定的字符串的右边取指定长度的字符
    /// Mid             : 截取指定位置的字符串
    /// JoinArray       : 连接字符串数组
    /// </example>
    /// </summary>
    public class StringExd
    {
        /// <summary>
        /// 返回 指定字符串重复指定次数得到的结果
        /// </summary>
        /// <param name="str">要处理的字符串</param>
        /// <param name="times">重复的次数</param>
        public static string Repeat(string str, int times)
        {
            // A count of zero or less gives an empty string. The += loop costs time that grows
            // with the square of the result length.
            string strValue = "";
            for (int i = 0; i < times; i++)
            {
                strValue += str;
            }
            return strValue;
        }

        /// <summary>
        /// 在指定的字符串的左边取指定长度的字符
        /// </summary>
        /// <param name="str">原始字符串</param>
        /// <param name="length">左边的长度</param>
        /// <returns></returns>
        public static string Left(string str, int length)
        {
            // A length at or past the end returns str whole. A negative length makes Substring
            // throw.
            if (str.Length <= length)
            {
                return str;
            }
            else
            {
                return str.Substring(0, length);
            }
        }

        /// <summary>
        /// 在指定的字符串的左边取指定长度的字符(如果字符串超长则末尾显示..)
        /// </summary>
        /// <param name="str">原始字符串</param>
        /// <param name="length">左边的长度</param>
        /// <returns></returns>
        public static string LeftExd(string str, int length)
        {
            if (str.Length <= length)
            {
                return str;
            }
            else
            {
                // The result is length + 1 characters long: length - 1 kept, plus two dots.
                // Example: LeftExd("abcdef", 4) gives "abc..". A length of 0 on a longer string
                // makes Substring throw.
                return str.Substring(0, length - 1) + "..";
            }
        }

        /// <summary>
        /// 在指定的字符串的右边取指定长度的字符
        /// </summary>
        /// <param name="str">原始字符串</param>
        /// <param name="length">右边的长度</param>
        /// <returns></returns>
        public static string Right(string str, int length)
        {
            if (str.Length <= length)
            {
                return str;
            }
            else
            {
                // Example: Right("abcdef", 2) takes Substring(4), giving "ef".
                return str.Substring(str.Length - length);
            }
        }

        /// <summary>
        /// 截取指定位置的字符串
        /// </summary>
        /// <param name="str">原始字符串</param>
        /// <param name="start">截取的起始位置</param>
        /// <param name="length">截取的长度</param>
        /// <returns></returns>
        public static string Mid(string str, int start, int length)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            // A length running past the end is clamped: Mid("abcdef", 4, 10) gives "ef". A start
            // past the end still throws in Substring.
            if (str.Length <= start + length)
            {
                return str.Substring(start);
            }
            else
            {
                return str.Substring(start, length);
            }
        }

        /// <summary>
        /// 截取指定位置的字符串
        /// </summary>
        /// <param name="str">原始字符串</param>
        /// <param name="start">截取的起始位置</param>
        /// <returns></returns>
        public static string Mid(string str, int start)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            // A start equal to the length gives an empty string through Substring. A negative
            // start throws.
            if (str.Length < start)
            {
                return "";
            }
            return str.Substring(start, str.Length - start);
        }
        /// <summary>
        /// 从字符串中间截取字符串指定部分
        /// </summary>
        /// <param name="strSource">原字符串</param>
        /// <param name="iStart">起始位置</param>
        /// <param name="strStopSign">结束标志</param>
        /// <param name="blnFromRight">是否从位置右边开始截取</param>
        /// <returns></returns>
        public static string Mid(string strSource, int iStart, string strStopSign, bool blnFromRight)
        {
            // Forward, the result runs from iStart up to, but not including, the next strStopSign,
            // or to the end. Example: Mid("key=val;x", 4, ";", false) finds ";" at 7 and gives
            // "val". Backward, the result runs from just after the last sign at or before iStart
            // through iStart inclusive. Example: Mid("a.b.cd", 5, ".", true) finds "." at 3 and
            // gives "cd".
            int iCharPos = 0;
            int iLength = 0;
            if (strSource.Length == 0)
            { return ""; }

            // iStart is clamped into 0 to Length - 1, so an out-of-range start never throws here.
            if (iStart < 0)
            { iStart = 0; }
            if (iStart > strSource.Length - 1)
            { iStart = strSource.Length - 1; }

            if (!blnFromRight)
            {
                iCharPos = iStart;
                int i = strSource.IndexOf(strStopSign, iStart);
                if (i >= 0)
                {
                    iLength = i - iStart;
                }
                else
                {
                    iLength = strSource.Length - iStart;
                }
            }
            else
            {
                int i = strSource.LastIndexOf(strStopSign, iStart);
                if (i >= 0)
                {
                    iCharPos = i + strStopSign.Length;
                    iLength = iStart - iCharPos + 1;
                }
                else
                {
                    iCharPos = 0;
                    iLength = iStart + 1;
                }
            }
            return strSource.Substring(iCharPos, iLength);
        }

        /// <summary>
        /// 安全处理字符串参数,用于Sql语句
        /// </summary>
        /// <param name="strSqlParamValue">要处理的字符串</param>
        /// <returns></returns>
        public static string GetSafeParam(string strSqlParamValue)
        {
            // Every single quote and every double dash is removed, and all other characters pass
            // through unchanged. Example: O'Brien-- becomes OBrien. A null argument throws.
            strSqlParamValue = strSqlParamValue.Replace("'", "");
            strSqlParamValue = strSqlParamValue.Replace("--", "");
            return strSqlParamValue;
        }

        /// <summary>
        /// 将分类表示的编码转换成树形的点来表示
        /// </summary>
        /// <param name="ClassNo">分类表示的编码</param>
        /// <returns>转换后的值</returns>
        public static string ConvertClassNoToPointNo(string ClassNo, int ClassNoLevelWidth)
        {
            // The code is cut into fixed-width levels, each written as a number without leading
            // zeros and separated by dots. Example with width 4: 000100020013 gives 1.2.13. A
            // width of 0 or less means 4. A length that is not a multiple of the width, or any
            // non-numeric level, gives an empty string.
            int iLength = ClassNo.Length;
            if (iLength == 0)
            {
                return "";
            }
            if (ClassNoLevelWidth <= 0)
            {
                ClassNoLevelWidth = 4;
            }
            if ((iLength % ClassNoLevelWidth) != 0)
            {
                return "";
            }

            string newNo = "";

            for (int k = 0; k < iLength; k += ClassNoLevelWidth)
            {
                string strLevel = ClassNo.Substring(k, ClassNoLevelWidth);
                try
                {
                    int number = Convert.ToInt32(strLevel);
                    // A level such as -001 parses to -1 and is raised to 0.
                    if (number < 0) { number = 0; }
                    if (newNo.Length > 0) { newNo += "."; }
                    newNo += number.ToString();
                }
                catch
                {
                    return "";
                }
            }
            return newNo;
        }

        /// <summary>
        /// 将树形的点来表示的编码转换成分类表示
        /// </summary>
        /// <param name="PointNo">分类表示的编码</param>
        /// <returns>转换后的值</returns>
        public static string ConvertPointNoToClassNo(string PointNo, int ClassNoLevelWidth)
        {
            // This is the inverse of ConvertClassNoToPointNo: each dotted part is zero-padded to
            // the width. Example with width 4: 1.2.13 gives 000100020013. An empty part such as
            // the middle of 1..2 becomes 0000. Any part longer than the width gives an empty
            // string.
            if (PointNo.Trim().Length == 0)
            {
                return "";
            }
            string[] strOld = PointNo.Split('.');
            string strNew = "";
            int i;
            if (ClassNoLevelWidth <= 0)
            {
                ClassNoLevelWidth = 4;
            }

            for (i = 0; i < strOld.Length; i++)
            {
                if (strOld[i].Trim().Length > ClassNoLevelWidth)
                {
                    return "";
                }
                strNew += strOld[i].PadLeft(ClassNoLevelWidth, '0');
            }
            return strNew;
        }
        /// <summary>
        /// 获取分类编号，如果strClassNo是树行结构 01.02.03，则转化成类别编号
        /// </summary>
        /// <param name="strClassNo"></param>
        /// <returns></returns>
        public static string GetClassNo(string strClassNo)
        {
            // Any dot triggers conversion with a fixed width of 4. Codes without dots are returned
            // unchanged.
            if (strClassNo.IndexOf(".") >= 0)
            {
                return StringExd.ConvertPointNoToClassNo(strClassNo, 4);
            }
            return strClassNo;
        }

        /// <summary>
        /// 连接字符串数组
        /// </summary>
        /// <param name="objArr"></param>
        /// <param name="strSeperator"></param>
        /// <returns></returns>
        public static string JoinArray(object[] objArr, string strSeperator)
        {
            // An empty array gives an empty string. A null element throws when ToString is called
            // on it.
            string strTmp = "";
            for (int i = 0; i < objArr.Length; i++)
            {
                if (i > 0)
                {
                    strTmp += strSeperator;
                }
                strTmp += objArr[i].ToString();
            }
            return strTmp;

        }

        /// <summary>
        /// 根据标点符号分段
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="CleanNull"></param>
        /// <returns></returns>
        public static string[] SplitText(string strSource, bool CleanNull)
        {

            // StrConv turns full-width letters, digits and punctuation into half-width forms, and
            // traditional characters into simplified ones, before the filter runs.
            strSource = Microsoft.VisualBasic.Strings.StrConv(strSource, Microsoft.VisualBasic.VbStrConv.Narrow, 0);
            strSource = Microsoft.VisualBasic.Strings.StrConv(strSource, Microsoft.VisualBasic.VbStrConv.SimplifiedChinese, 0);
            // The negated class keeps ASCII letters and digits, CJK ideographs U+4E00 to U+9FA5,
            // and the literal ( and ). Every other character, whitespace included, becomes a
            // comma.
            Regex rx = new Regex(@"[^(0-9a-zA-Z\u4E00-\u9FA5)]");
            // Trim removes only whitespace, which is already commas by now, so edge commas remain.
            // Example: "ab，cd!" becomes "ab,cd,", which gives [ab, cd] when CleanNull is true and
            // [ab, cd, ""] when it is false.
            strSource = rx.Replace(strSource, ",").Trim();
            StringSplitOptions SSO = StringSplitOptions.RemoveEmptyEntries;
            if (!CleanNull)
            {
                SSO = StringSplitOptions.None;
            }
            string[] strLine = strSource.Split(new string[] { "," }, SSO);
            return strLine;
        }

        /// <summary>
        /// 求最长公共子序列长度
        /// </summary>
        /// <param name="strA"></param>
        /// <param name="strB"></param>
        /// <returns></returns>
        public static int GetLCS(string strA, string strB)
        {
            int m = strA.Length;
            int n = strB.Length;
            // Cell [i, j] of the table holds the LCS length of the first i characters of strA and
            // the first j of strB. A 100 by 100 table covers strings under 100 characters; longer
            // input gets at least 300 per side, or the length + 1. Example: ABCBDAB against BDCABA
            // gives 4.
            int[,] array = new int[100, 100];

            if (m >= 100 || n >= 100)
            {
                array = new int[Math.Max(m + 1, 300), Math.Max(n + 1, 300)];
            }

            for (int i = 0; i <= m; i++)
            {
                array[i, 0] = 0;
            }
            for (int i = 0; i <= n; i++)
            {
                array[0, i] = 0;
            }
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    // A match extends the diagonal by one. Otherwise the larger of the upper and
                    // left cells is taken, with ties going to the left cell.
                    if (strA[i] == strB[j])
                    {
                        array[i + 1, j + 1] = array[i, j] + 1;
                    }
                    else if (array[i, j + 1] > array[i + 1, j])
                    {
                        array[i + 1, j + 1] = array[i, j + 1];
                    }
                    else
                    {
                        array[i + 1, j + 1] = array[i + 1, j];
                    }
                }

            }
            return array[m, n];
        }

        /// <summary>
        /// 按规则解析指定值
        /// </summary>
        /// <param name="dtAnalysis"></param>
        /// <param name="drAnalysis"></param>
        /// <param name="strValueList"></param>
        /// <param name="strHtml"></param>
        /// <param name="strColumnNameEn"></param>
        /// <param name="strValue"></param>
        public static void AnalysisBase(DataTable dtAnalysis, DataRow drAnalysis, string[] strValueList, string strHtml, out string strColumnNameEn, out string strValue)
        {
            // The column name is set before the try, so it is returned even when extraction fails.
            // Any exception leaves strValue empty because the catch swallows everything.
            strColumnNameEn = drAnalysis["ColumnNameEn"].ToString().Trim();
            strValue = "";
            try
            {
                string strAnalysisStartKey = drAnalysis["AnalysisStartStr"].ToString().Trim();
                string strAnalysisEndKey = drAnalysis["AnalysisEndStr"].ToString().Trim();
                int iStringType = Data.GetInt(drAnalysis["StringType"]);

                Regex removeinfoHtml = new Regex(@"<[^>]*>");

                // A rule with both keys empty yields an empty value.
                if (strAnalysisStartKey.Length == 0 && strAnalysisEndKey.Length == 0)
                {
                    return;
                }

                int start, end;
                string str;
                // StringType 0, 1 or any unknown value searches the token list. Type 2 cuts the
                // raw HTML between literal keys. Type 3 treats the start key as a regular
                // expression.
                switch (iStringType)
                {
                    case 0:
                    case 1:
                    default:
                        // GetIndex type 2 returns the token after the start key, and type 1 the
                        // token before the end key, so the value is the tokens strictly between
                        // the keys. Example: with tokens [Name, Tom, Age, 20], start key Name and
                        // end key Age, both indexes are 1, so the value is Tom.
                        start = StringExd.GetIndex(strValueList, strAnalysisStartKey, 2);
                        end = StringExd.GetIndex(strValueList, strAnalysisEndKey, 1);
                        if (start == -1 && end != -1)
                        {
                            strValue = strValueList[end];
                        }
                        if (start != -1 && end == -1)
                        {
                            strValue = strValueList[start];
                        }
                        if (start != -1 && end != -1)
                        {
                            // Several tokens are joined with commas. When the end index comes
                            // before the start index, only the start token is used.
                            if (start < end)
                            {
                                str = "";
                                for (int j = start; j <= end; j++)
                                {
                                    if (j != start)
                                    {
                                        str += ",";
                                    }
                                    str += strValueList[j];
                                }
                                strValue = str;
                            }
                            else
                            {
                                strValue = strValueList[start];
                            }
                        }

                        // Empty values, and values that CheckData finds close to any rule's key,
                        // are cleared.
                        if (BaseClass.StringExd.CheckData(dtAnalysis, strValue))
                        {
                            strValue = "";
                        }
                        break;
                    case 2:
                        int iPosStart = strHtml.IndexOf(strAnalysisStartKey);
                        int iPosEnd = strHtml.IndexOf(strAnalysisEndKey);
                        // The first occurrence of each key is used, and there must be at least one
                        // character between them. If the end key first appears before the start
                        // key, the value is empty. Tags are then stripped from the cut.
                        if (iPosStart != -1 && iPosEnd != -1 && (iPosStart + strAnalysisStartKey.Length) < iPosEnd)
                        {
                            strValue = strHtml.Substring(iPosStart + strAnalysisStartKey.Length, iPosEnd - iPosStart - strAnalysisStartKey.Length);
                            strValue = removeinfoHtml.Replace(strValue, "");
                        }
                        else
                        {
                            strValue = "";
                        }
                        break;
                    case 3:
                        Regex rexp = new Regex(strAnalysisStartKey, RegexOptions.IgnoreCase);
                        // Only a group named value is read. A pattern without that group, or with
                        // no match, gives an empty string.
                        strValue = rexp.Match(strHtml).Groups["value"].Value;
                        strValue = removeinfoHtml.Replace(strValue, "");
                        break;
                }

            }
            catch { }
        }

        /// <summary>
        /// 按规则强制首尾值
        /// </summary>
        /// <param name="strList"></param>
        /// <param name="strValue"></param>
        /// <param name="iType"></param>
        /// <returns></returns>
        public static int GetIndex(string[] strList, string strValue, int iType)
        {
            // Tokens match by prefix in either direction, so an empty token matches any key. The
            // $lb and $jb markers are found case-insensitively, but the matching itself is
            // case-sensitive against the original key text.
            if (strValue.Length == 0)
            {
                return -1;
            }

            string strValueOld = strValue;
            strValue = strValue.ToLower();

            int iLBPos = strValue.LastIndexOf("$lb");
            int iJBPos = strValue.LastIndexOf("$jb");

            // Without markers, the first matching token decides the result. Type 1 returns the
            // index before it and any other type the index after it, and stepping off the list
            // gives -1 with no later match tried.
            if (iLBPos == -1 && iJBPos == -1)
            {
                for (int i = 0, iLength = strList.Length; i < iLength; i++)
                {
                    if (strList[i].StartsWith(strValueOld) || strValueOld.StartsWith(strList[i]))
                    {
                        if (iType == 1)
                        {
                            if (i - 1 < 0)
                            {
                                return -1;
                            }
                            return i - 1;
                        }
                        else
                        {
                            if (i + 1 >= strList.Length)
                            {
                                return -1;
                            }
                            return i + 1;

                        }
                    }
                }
            }
            else
            {
                int iLEPos = strValue.LastIndexOf("$le");
                int iJEPos = strValue.LastIndexOf("$je");

                // The key text is cut at whichever of the two markers comes first.
                int iCutPos = iLBPos > iJBPos ? (iJBPos != -1 ? iJBPos : iLBPos) : (iLBPos != -1 ? iLBPos : iJBPos);
                if (iCutPos != -1)
                {
                    strValueOld = strValueOld.Remove(iCutPos);
                }
                // $lbN$le picks the Nth matching token, and $jbN$je steps N tokens instead of one.
                // Example: Price$lb2$le$jb3$je matches tokens starting with Price, skips the first
                // match and returns the second match's index plus 3 for a non-1 type. An unpaired
                // or reversed marker pair counts as absent.
                if (iLBPos != -1 && iLEPos != -1 && iLBPos < iLEPos)
                {
                    iLBPos = Data.GetInt(strValue.Substring(iLBPos + 3, iLEPos - iLBPos - 3));
                }
                else
                {
                    iLBPos = -1;
                }

                if (iJBPos != -1 && iJEPos != -1 && iJBPos < iJEPos)
                {
                    iJBPos = Data.GetInt(strValue.Substring(iJBPos + 3, iJEPos - iJBPos - 3));
                }
                else
                {
                    iJBPos = -1;
                }
                for (int i = 0, iLength = strList.Length; i < iLength; i++)
                {
                    if (strList[i].StartsWith(strValueOld) || strValueOld.StartsWith(strList[i]))
                    {
                        // Matches before the Nth only count N down. An N of 0 or 1 acts on the
                        // first match.
                        if (iLBPos > 1)
                        {
                            iLBPos--;
                        }
                        else
                        {
                            if (iJBPos > 0)
                            {
                                if (iType == 1)
                                {
                                    if (i - iJBPos < 0)
                                    {
                                        return -1;
                                    }
                                    return i - iJBPos;
                                }
                                else
                                {
                                    if (i + iJBPos >= strList.Length)
                                    {
                                        return -1;
                                    }
                                    return i + iJBPos;
                                }
                            }
                            else
                            {

                                if (iType == 1)
                                {
                                    if (i - 1 < 0)
                                    {
                                        return -1;
                                    }
                                    return i - 1;
                                }
                                else
                                {
                                    if (i + 1 >= strList.Length)
                                    {
                                        return -1;
                                    }
                                    return i + 1;
                                }
                            }
                        }
                    }
                }

            }
            return -1;

        }

        /// <summary>
        /// 从HTML中获取内容
        /// </summary>
        /// <param name="strHtml"></param>
        /// <param name="strType"></param>
        /// <returns></returns>
        public static List<string> GetContent(string strHtml, string strType)
        {
            List<string> arrValue = new List<string>();
            Regex removeblank = new Regex(@"(&nbsp;|\s|\r|\n|http://)+");
            Regex removeinfoHtml = new Regex(@"<[^>]*>");
            strHtml = removeblank.Replace(strHtml, "");
            strHtml = removeinfoHtml.Replace(strHtml, "&&");
            // Every tag becomes a && divider. The text is then split on &&, the ASCII colon and
            // the full-width colon, with empty pieces dropped. Example: <td>Name:</td><td> Tom
            // </td> gives [Name, Tom].
            string[] strContents = strHtml.Split(new string[] { "&&", ":", "：" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strLine in strContents)
            {
                arrValue.Add(strLine);
            }
            return arrValue;
        }

        private static Boolean CheckData(DataTable dtAnalysis, string strValue)
        {
            // An empty value counts as a key look-alike, so AnalysisBase clears it.
            if (strValue == "")
            {
                return true;
            }
            foreach (DataRow dr in dtAnalysis.Rows)
            {
                string strAnalysisStartKey = dr["AnalysisStartStr"].ToString().Trim();
                string strAnalysisEndKey = dr["AnalysisEndStr"].ToString().Trim();
                if (strAnalysisStartKey.Length > 0)
                {
                    if (strAnalysisStartKey.StartsWith(strValue) || strValue.StartsWith(strAnalysisStartKey))
                    {
                        // A prefix relation with a length gap under 4 counts as a look-alike.
                        // Example: the key Phone and the value Phone: differ by 1, so the value is
                        // rejected.
                        if (Math.Abs(strAnalysisStartKey.Length - strValue.Length) < 4)
                        {
                            return true;
                        }
                    }
                }
                if (strAnalysisEndKey.Length > 0)
                {
                    if (strAnalysisEndKey.StartsWith(strValue) || strValue.StartsWith(strAnalysisEndKey))
                    {
                        if (Math.Abs(strAnalysisEndKey.Length - strValue.Length) < 4)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 从网页地址中下载并保存图片到指定目录
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="strUrl"></param>
        public static bool SavePhotoFromUrl(string strFilePath, string strUrl, out string strError)
        {
            strError = "";
            // An existing file is refused, never overwritten.
            if (File.Exists(strFilePath))
            {
                strError = "错误：图片已存在";
                return false;
            }
            try
            {
                System.Net.HttpWebRequest hwr = (System.Net.HttpWebRequest)WebRequest.Create(strUrl);
                using (System.Net.HttpWebResponse hws = (System.Net.HttpWebResponse)hwr.GetResponse())
                using (System.IO.Stream stream = hws.GetResponseStream())
                {
                    // The response must decode as an image, or Bitmap throws and false is returned
                    // with the message. Save without a format keeps the image's own format,
                    // falling back to PNG when no encoder exists for it, whatever the file
                    // extension says.
                    using (System.Drawing.Bitmap img = new System.Drawing.Bitmap(stream))
                    {
                        img.Save(strFilePath);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                strError = e.Message;
            }
            return false;
        }

        /// <summary>
        /// 从网页地址中下载并保存任意文件到指定目录
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="Url"></param>
        public static bool SavePhotoFromUrlCommon(string FileName, string Url, out string strError)
        {
            strError = "";
            if (File.Exists(FileName))
            {
                strError = "错误：图片已存在";
                return false;
            }
            bool blnSaved = false;
            System.Net.WebResponse response = null;
            Stream stream = null;
            Stream fileStream = null;
            try
            {
                System.Net.HttpWebRequest wReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Url);
                response = wReq.GetResponse();
                // Text responses (such as error pages) are not saved, but fileStream stays null, so
                // the Close below throws. The catch then reports that as an error and the result
                // is false.
                if (!response.ContentType.ToLower().StartsWith("text/"))
                {
                    stream = response.GetResponseStream();
                    fileStream = File.Create(FileName);
                    // The body is copied in 1 KB chunks until Read returns 0.
                    byte[] buffer = new byte[1024];
                    int size = 1;
                    while (size > 0)
                    {
                        size = stream.Read(buffer, 0, buffer.Length);
                        if (size > 0)
                        {
                            fileStream.Write(buffer, 0, size);
                        }
                    }
                }
                fileStream.Close();
                stream.Close();
                response.Close();               
                // True is set only after every close succeeds.
                blnSaved = true;
            }
            catch (Exception ex)
            {
                // A download cut off partway leaves no partial file behind.
                if (fileStream != null) { fileStream.Close(); File.Delete(FileName); }
                if (stream != null) { stream.Close(); }
                if (response != null) { response.Close(); }
                strError = ex.Message;
            }
            return blnSaved;
        }
    }
}
