/*
 * Tests that a PrintMenuInfo and its list of MenuRow items survive an XmlSerializer round trip,
 * with values written as attributes and enum members written by name. They also check that
 * BubbleSort orders rows by Row, and that a CharSize of zero or absent reads back as one. Save and
 * Load each build a new serializer over a string writer or reader, so every test runs in memory.
 */
using System.IO;
using System.Xml.Serialization;
using PrintMenuClass;
using Xunit;

public class PrintMenuTests
{
    private static string Save(PrintMenuInfo info)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(PrintMenuInfo)).Serialize(writer, info);
        return writer.ToString();
    }

    private static PrintMenuInfo Load(string xml)
    {
        return (PrintMenuInfo)new XmlSerializer(typeof(PrintMenuInfo)).Deserialize(new StringReader(xml));
    }

    [Fact]
    public void Layout_RoundTripsAsAttributesWithEnumNames()
    {
        PrintMenuInfo info = new PrintMenuInfo { MenuName = "结账单", PaperW = 58, Width = 32.5f };
        info.MenuRows.Add(new MenuRow { Id = 1, PrintText = "总价", Row = 3, IsBold = true, SysValue = SysValue.总价, Align = Align.居中, Location = 4, CharSize = 2 });
        string xml = Save(info);
        Assert.Contains("MenuName=\"结账单\"", xml);
        Assert.Contains("SysValue=\"总价\"", xml);
        Assert.Contains("Align=\"居中\"", xml);
        // The trailing space matters: each row is written as its own repeated MenuRows element
        // carrying attributes, not as a child of a wrapping list element.
        Assert.Contains("<MenuRows ", xml);

        PrintMenuInfo loaded = Load(xml);
        Assert.Equal(32.5f, loaded.Width);
        MenuRow row = Assert.Single(loaded.MenuRows);
        Assert.Equal(SysValue.总价, row.SysValue);
        Assert.Equal(Align.居中, row.Align);
        Assert.Equal(2, row.CharSize);
        Assert.True(row.IsBold);
    }

    [Fact]
    public void BubbleSort_OrdersByRowStably()
    {
        PrintMenuInfo info = new PrintMenuInfo();
        int[] rows = { 3, 1, 2, 1, 3 };
        for (int i = 0; i < rows.Length; i++)
        {
            info.MenuRows.Add(new MenuRow { Id = i, Row = rows[i] });
        }
        info.BubbleSort();
        // Trace: the Row values 3,1,2,1,3 belong to Ids 0 to 4. Row 1 holds Ids 1 and 3, Row 2
        // holds Id 2, and Row 3 holds Ids 0 and 4. Rows with equal values must keep their
        // insertion order, giving 1,3,2,0,4.
        Assert.Equal(new[] { 1, 3, 2, 0, 4 }, info.MenuRows.ConvertAll(r => r.Id));
    }

    [Fact]
    public void CharSize_ZeroOrMissingReadsAsOne()
    {
        // The second row has neither a CharSize nor a SysValue attribute, so its asserted values
        // come only from what the class yields when an attribute is missing.
        PrintMenuInfo loaded = Load("<PrintMenuInfo MenuName=\"m\"><MenuRows Id=\"1\" CharSize=\"0\" /><MenuRows Id=\"2\" /></PrintMenuInfo>");
        Assert.Equal(1, loaded.MenuRows[0].CharSize);
        Assert.Equal(1, loaded.MenuRows[1].CharSize);
        Assert.Equal(SysValue.无, loaded.MenuRows[1].SysValue);
    }
}
