/*
 * Tests that PrintModeInfo and Printer survive an XmlSerializer round trip, with enum members
 * written by name and a string list written as one attribute. They also check that attributes
 * missing from the XML come back with the class defaults. RoundTrip returns the XML text through
 * an out parameter, so one call lets a test inspect both the serialized text and the loaded
 * object.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using PrintModeClass;
using Xunit;

public class PrintModeTests
{
    private static T RoundTrip<T>(T value, out string xml)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(T)).Serialize(writer, value);
        xml = writer.ToString();
        return Load<T>(xml);
    }

    private static T Load<T>(string xml)
    {
        return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
    }

    [Fact]
    public void Settings_RoundTrip()
    {
        string xml;
        // Every value set here differs from the default asserted in the second test (for example
        // 19200 against 9600, 7 against 8, and ONESTOPBIT against TWOSTOPBITS), so a value that
        // was not written out would show up as a failed assert.
        PrintModeInfo mode = RoundTrip(new PrintModeInfo { Name = "前台", Mode = POS_PRINT_MODE.页模式, Check = POS_CHECK.偶校验, Com_Stop = POS_COM_STOP.POS_COM_ONESTOPBIT, Conterol = POS_CONTROL.POS_OPEN_NETPORT, ComBaudrate = 19200, ComDataBits = 7 }, out xml);
        Assert.Contains("Mode=\"页模式\"", xml);
        Assert.Equal("前台", mode.Name);
        Assert.Equal(POS_CHECK.偶校验, mode.Check);
        Assert.Equal(POS_COM_STOP.POS_COM_ONESTOPBIT, mode.Com_Stop);
        Assert.Equal(POS_CONTROL.POS_OPEN_NETPORT, mode.Conterol);
        Assert.Equal(19200, mode.ComBaudrate);
        Assert.Equal(7, mode.ComDataBits);

        // Port 0 and State are set away from the defaults 3309 and 未知, so reading them back proves
        // an explicit zero and an explicit state are written out rather than dropped.
        Printer printer = RoundTrip(new Printer { PName = "厨房", IP = "127.0.0.1", Port = 0, State = "在线", Branch = new List<string> { "热菜", "凉菜" } }, out xml);
        // The list's items are joined by a single space into one Branch attribute and split apart
        // again on load.
        Assert.Contains("Branch=\"热菜 凉菜\"", xml);
        Assert.Equal(new[] { "热菜", "凉菜" }, printer.Branch);
        Assert.Equal(0, printer.Port);
        Assert.Equal("在线", printer.State);
        Assert.Equal("127.0.0.1", printer.IP);
    }

    [Fact]
    public void Settings_DefaultsFillMissingAttributes()
    {
        // Name is the only attribute here, so every other value asserted below comes from the
        // defaults applied when an attribute is missing.
        PrintModeInfo mode = Load<PrintModeInfo>("<PrintModeInfo Name=\"n\" />");
        Assert.Equal(9600, mode.ComBaudrate);
        Assert.Equal(8, mode.ComDataBits);
        Assert.Equal(POS_COM_STOP.POS_COM_TWOSTOPBITS, mode.Com_Stop);
        Assert.Equal(POS_CONTROL.POS_COM_RTS_CTS, mode.Conterol);
        Assert.Equal(POS_PRINT_MODE.标准模式, mode.Mode);

        Printer printer = Load<Printer>("<Printer PName=\"p\" />");
        Assert.Equal(3309, printer.Port);
        Assert.Equal("未知", printer.State);
    }
}
