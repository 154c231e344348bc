/*
 * Exercises the StringExd helpers for trimming, scanning and converting strings, for looking up
 * tokens in a list, and for scraping pages into tokens. Rule-driven extraction takes its rules
 * from a DataTable, with each row naming an output column and the strings or pattern to search
 * for. Download tests serve content from loopback through an HttpListener, or through a raw
 * TcpListener that cuts a response short. Downloaded files go into the TempFolder base class's
 * folder through PathOf.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BaseClass;
using Xunit;

public class StringExdTests : TempFolder
{
    [Fact]
    public void Substrings()
    {
        Assert.Equal("ababab", StringExd.Repeat("ab", 3));
        Assert.Equal("", StringExd.Repeat("ab", 0));
        Assert.Equal("abc", StringExd.Left("abcdef", 3));
        Assert.Equal("ab", StringExd.Left("ab", 5));
        // When the text is longer than the limit, LeftExd returns a cut prefix followed by two
        // dots. A string exactly at the limit, as in the next line, comes back unchanged.
        Assert.Equal("abc..", StringExd.LeftExd("abcdef", 4));
        Assert.Equal("abcd", StringExd.LeftExd("abcd", 4));
        Assert.Equal("ef", StringExd.Right("abcdef", 2));
        // Mid takes a zero-based start and a length. A length running past the end is clipped, as
        // "ef" shows, and a start past the end gives "".
        Assert.Equal("cd", StringExd.Mid("abcdef", 2, 2));
        Assert.Equal("ef", StringExd.Mid("abcdef", 4, 10));
        Assert.Equal("", StringExd.Mid("abc", 5));
        Assert.Equal("def", StringExd.Mid("abcdef", 3));
        Assert.Equal("1,a,2.5", StringExd.JoinArray(new object[] { 1, "a", 2.5 }, ","));
    }

    [Fact]
    public void MidToStopSign_ForwardAndBackward()
    {
        // The boolean selects the direction. False reads forward from the start to the next stop
        // sign or the end, and true reads back to the previous sign, so index 4 backward gives
        // "cd" and index 1 backward gives "ab".
        Assert.Equal("ab", StringExd.Mid("ab,cd", 0, ",", false));
        Assert.Equal("cd", StringExd.Mid("ab,cd", 3, ",", false));
        Assert.Equal("cd", StringExd.Mid("ab,cd", 4, ",", true));
        Assert.Equal("ab", StringExd.Mid("ab,cd", 1, ",", true));
        // A stop sign longer than one character, here "<>", is matched whole.
        Assert.Equal("cd", StringExd.Mid("ab<>cd", 5, "<>", true));
        // A forward start past the end is clamped to the last character rather than giving "".
        Assert.Equal("d", StringExd.Mid("ab,cd", 99, ",", false));
        Assert.Equal("", StringExd.Mid("", 0, ",", false));
    }

    [Fact]
    public void GetSafeParam_StripsQuotesAndComments()
    {
        // Only the single quote and the trailing "--" are removed; the semicolon and the words
        // stay.
        Assert.Equal("O Brien; drop table x", StringExd.GetSafeParam("O' Brien; drop table x--"));
    }

    [Fact]
    public void ClassCodes_ConvertBothWays()
    {
        // The width sets the digits per segment. "00010023" with width 4 splits into 0001 and
        // 0023, giving 1.23, and "0102" with width 2 gives 1.2.
        Assert.Equal("1.23", StringExd.ConvertClassNoToPointNo("00010023", 4));
        Assert.Equal("1.2", StringExd.ConvertClassNoToPointNo("0102", 2));
        // A length that is not a multiple of the width gives "", as does a segment that is not all
        // digits.
        Assert.Equal("", StringExd.ConvertClassNoToPointNo("000100", 4));
        Assert.Equal("", StringExd.ConvertClassNoToPointNo("0001ab01", 4));
        // With width 0 each segment is still padded to four digits, and a segment longer than the
        // given width gives "".
        Assert.Equal("00010023", StringExd.ConvertPointNoToClassNo("1.23", 0));
        Assert.Equal("", StringExd.ConvertPointNoToClassNo("1.23456", 4));
        Assert.Equal("00010002", StringExd.GetClassNo("1.2"));
        // Input without a dot is returned as it is.
        Assert.Equal("0001", StringExd.GetClassNo("0001"));
    }

    [Fact]
    public void SplitText_NarrowsAndSplitsOnPunctuation()
    {
        // With true, the full-width letters become ASCII, and the text splits on full-width
        // punctuation and on spaces while parentheses stay in place.
        Assert.Equal(new[] { "你好", "世界", "ABC", "abc(1)" }, StringExd.SplitText("你好，世界！ＡＢＣ abc(1)。", true));
        // With false, the empty piece between two adjacent commas and the empty piece after the
        // closing full stop are both kept.
        Assert.Equal(new[] { "你好", "", "世界", "" }, StringExd.SplitText("你好，，世界。", false));
    }

    [Fact]
    public void GetLCS_LengthOfLongestCommonSubsequence()
    {
        Assert.Equal(3, StringExd.GetLCS("abcb", "bcb"));
        Assert.Equal(0, StringExd.GetLCS("", "abc"));
        // Inputs longer than a hundred characters still give the full count of 150.
        Assert.Equal(150, StringExd.GetLCS(new string('a', 150), "x" + new string('a', 200)));
    }

    /// <summary>
    /// Items alternate key and value tokens, with "Price" at indexes 2 and 4, so lookups can pick
    /// among several matches.
    /// </summary>
    private static readonly string[] Items = { "Name", "Rice", "Price", "12", "Price", "15", "Unit", "bowl", "End" };

    [Fact]
    public void GetIndex_StepsFromMatch()
    {
        // The third argument picks the direction: 2 takes the item after the first match (2
        // becomes 3) and 1 the item before it (2 becomes 1). Stepping off either end, or a missing
        // or empty key, gives -1.
        Assert.Equal(3, StringExd.GetIndex(Items, "Price", 2));
        Assert.Equal(1, StringExd.GetIndex(Items, "Price", 1));
        Assert.Equal(-1, StringExd.GetIndex(Items, "Name", 1));
        Assert.Equal(-1, StringExd.GetIndex(Items, "End", 2));
        Assert.Equal(-1, StringExd.GetIndex(Items, "Missing", 2));
        Assert.Equal(-1, StringExd.GetIndex(Items, "", 2));
    }

    [Fact]
    public void GetIndex_MarkersPickNthMatchAndStep()
    {
        // $lb…$le picks the nth match, in either case of the marker letters, so the second "Price"
        // at 4 gives 5. $jb…$je sets the step distance: the second match 4 plus 2 gives 6, and the
        // first match 2 minus 2 gives 0.
        Assert.Equal(5, StringExd.GetIndex(Items, "Price$lb2$le", 2));
        Assert.Equal(3, StringExd.GetIndex(Items, "Price$LB1$LE", 2));
        Assert.Equal(6, StringExd.GetIndex(Items, "Price$lb2$le$jb2$je", 2));
        Assert.Equal(0, StringExd.GetIndex(Items, "Price$jb2$je", 1));
        // "Unit" is at 6, and 6 plus 3 runs past the last index 8; asking for a third "Price"
        // finds none. Both give -1.
        Assert.Equal(-1, StringExd.GetIndex(Items, "Unit$jb3$je", 2));
        Assert.Equal(-1, StringExd.GetIndex(Items, "Price$lb3$le", 2));
    }

    [Fact]
    public void GetContent_SplitsPageOnTagsAndColons()
    {
        List<string> items = StringExd.GetContent("<td>Price:</td>\r\n<td> 12&nbsp;元</td><a href='x'>http://a.b</a>单位：碗", "");
        Assert.Equal(new[] { "Price", "12元", "a.b", "单位", "碗" }, items);
    }

    /// <summary>
    /// Each row is one rule, and tests refer to rows by index: row 0 has a padded column name, row
    /// 4 has an empty start string, and row 5 tests key rejection.
    /// </summary>
    private static DataTable Rules()
    {
        DataTable dt = new DataTable();
        foreach (string name in new[] { "ColumnNameEn", "AnalysisStartStr", "AnalysisEndStr", "StringType" })
        {
            dt.Columns.Add(name);
        }
        dt.Rows.Add(" price ", "Price", "", 0);
        dt.Rows.Add("unit", "Unit", "End", 1);
        dt.Rows.Add("title", "<h1>", "</h1>", 2);
        dt.Rows.Add("code", "code=(?<value>[0-9]+)", "", 3);
        dt.Rows.Add("none", "", "", 0);
        dt.Rows.Add("label", "Name", "", 0);
        return dt;
    }

    /// <summary>
    /// Runs a single rule and checks that the column name comes back trimmed, so row 0's " price "
    /// must come back as "price".
    /// </summary>
    private static string Analyse(DataTable rules, int row, string[] items, string html)
    {
        string column, value;
        StringExd.AnalysisBase(rules, rules.Rows[row], items, html, out column, out value);
        Assert.Equal(rules.Rows[row]["ColumnNameEn"].ToString().Trim(), column);
        return value;
    }

    [Fact]
    public void AnalysisBase_AppliesEachRuleType()
    {
        DataTable rules = Rules();
        string html = "<h1>Fried <b>Rice</b></h1> code=042;";
        // Type 0 takes the item after the key at its first match; type 1 takes the items between
        // the start and end keys.
        Assert.Equal("12", Analyse(rules, 0, Items, html));
        Assert.Equal("bowl", Analyse(rules, 1, Items, html));
        // Type 2 cuts the HTML between the start and end strings and strips inner tags; type 3
        // returns the regex's named group "value" with its leading zero kept. An empty start
        // string gives "".
        Assert.Equal("Fried Rice", Analyse(rules, 2, Items, html));
        Assert.Equal("042", Analyse(rules, 3, Items, html));
        Assert.Equal("", Analyse(rules, 4, Items, html));
        // Several items between the start and end keys are joined with commas.
        Assert.Equal("a,b,c", Analyse(rules, 1, new[] { "Unit", "a", "b", "c", "End" }, ""));
        // An end string that comes before the start string gives "".
        Assert.Equal("", Analyse(rules, 2, Items, "</h1><h1>"));
    }

    [Fact]
    public void AnalysisBase_RejectsValuesThatLookLikeKeys()
    {
        DataTable rules = Rules();
        // A value that looks like a rule's key, such as "Price:" or "Ends", gives "", while a
        // longer text that only begins with "Price" is kept.
        Assert.Equal("", Analyse(rules, 5, new[] { "Name", "Price:", "x" }, ""));
        Assert.Equal("", Analyse(rules, 5, new[] { "Name", "Ends", "x" }, ""));
        Assert.Equal("Priceless item", Analyse(rules, 5, new[] { "Name", "Priceless item" }, ""));
    }

    /// <summary>Serves each path's (content type, body) from 127.0.0.1 while the action runs.</summary>
    private static void Serve(Dictionary<string, Tuple<string, byte[]>> files, Action<string> action)
    {
        // The server thread loops on GetContext until listener.Stop makes it throw. A path missing
        // from the dictionary throws KeyNotFoundException, which ends the loop too. The empty
        // catch swallows both.
        int port = new Random().Next(20000, 60000);
        string prefix = "http://127.0.0.1:" + port + "/";
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            Thread server = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        Tuple<string, byte[]> file = files[context.Request.Url.AbsolutePath];
                        context.Response.ContentType = file.Item1;
                        context.Response.OutputStream.Write(file.Item2, 0, file.Item2.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            // Makes the thread a background thread, so it cannot keep the test process alive.
            server.IsBackground = true;
            server.Start();
            // The action runs on the calling thread, so its failed asserts fail the test directly.
            action(prefix);
            listener.Stop();
        }
    }

    [Fact]
    public void Downloads_SaveImagesAndFilesButNotTextOrExisting()
    {
        // A real 3×2 PNG is served so the saved file can be reopened as a Bitmap and its size
        // checked.
        MemoryStream png = new MemoryStream();
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(3, 2))
        {
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        }
        byte[] data = { 1, 2, 3, 0, 255 };
        var files = new Dictionary<string, Tuple<string, byte[]>>
        {
            { "/p.png", Tuple.Create("image/png", png.ToArray()) },
            { "/d.bin", Tuple.Create("application/octet-stream", data) },
            { "/t.html", Tuple.Create("text/html", new byte[] { 60, 62 }) }
        };
        Serve(files, url =>
        {
            string error;
            Assert.True(StringExd.SavePhotoFromUrl(PathOf("p.png"), url + "p.png", out error));
            using (System.Drawing.Bitmap saved = new System.Drawing.Bitmap(PathOf("p.png")))
            {
                Assert.Equal(new System.Drawing.Size(3, 2), saved.Size);
            }
            // A second download to a path that already exists fails with the existing-file
            // message, whichever method is used.
            Assert.False(StringExd.SavePhotoFromUrl(PathOf("p.png"), url + "p.png", out error));
            Assert.Equal("错误：图片已存在", error);
            // text/html content is refused for both methods, and the last check shows no file is
            // left behind.
            Assert.False(StringExd.SavePhotoFromUrl(PathOf("t.png"), url + "t.html", out error));
            Assert.NotEqual("", error);

            Assert.True(StringExd.SavePhotoFromUrlCommon(PathOf("d.bin"), url + "d.bin", out error));
            Assert.Equal(data, File.ReadAllBytes(PathOf("d.bin")));
            Assert.False(StringExd.SavePhotoFromUrlCommon(PathOf("d.bin"), url + "d.bin", out error));
            Assert.Equal("错误：图片已存在", error);
            Assert.False(StringExd.SavePhotoFromUrlCommon(PathOf("t.html"), url + "t.html", out error));
            Assert.NotEqual("", error);
            Assert.False(File.Exists(PathOf("t.html")));
        });
    }

    [Fact]
    public void DownloadCutOffPartwayLeavesNoFile()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint below.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Thread server = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                stream.Read(new byte[4096], 0, 4096);
                // One chunk of the body, then the connection closes before the last chunk.
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nTransfer-Encoding: chunked\r\n\r\n5\r\n12345\r\n");
                stream.Write(reply, 0, reply.Length);
            }
        });
        server.Start();
        string error;
        // The chunked body stops without its closing zero-length chunk, so the download ends
        // partway; the method must return false and leave no partial file.
        Assert.False(StringExd.SavePhotoFromUrlCommon(PathOf("cut.bin"), "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/cut.bin", out error));
        Assert.False(File.Exists(PathOf("cut.bin")));
        // Join waits until the server thread has written its reply and closed the client before
        // the listener is stopped.
        server.Join();
        listener.Stop();
    }
}
