/*
 * Tests Data's loose conversions. Each getter is expected to convert its argument or fall back to
 * a default instead of throwing. Date getters default to 1 January 1900, and their string forms
 * show that date as an empty string.
 */
using System;
using System.Globalization;
using System.Threading;
using BaseClass;
using Xunit;

public class DataTests
{
    [Fact]
    public void LooseConversions_ConvertOrFallBack()
    {
        Assert.Equal(12, Data.GetInt("12"));
        Assert.Equal(0, Data.GetInt("abc"));
        Assert.Equal(0, Data.GetInt(DBNull.Value));
        // 2.5 gives 2. Out-of-range values, 300 for a byte and 40000 for a short, give 0 rather
        // than wrapping round.
        Assert.Equal(2, Data.GetInt(2.5));
        Assert.Equal((byte)200, Data.GetByte("200"));
        Assert.Equal((byte)0, Data.GetByte(300));
        Assert.Equal((short)0, Data.GetShort(40000));
        Assert.Equal(5000000000L, Data.GetLong("5000000000"));
        Assert.Equal("", Data.GetString(null));
        Assert.Equal("7", Data.GetString(7));
        Assert.Equal(1.5f, Data.GetFloat("1.5"));
        Assert.Equal(0d, Data.GetDouble("x"));
        Assert.Equal(3.14, Data.GetDouble(3.14159, 2));
        // GetBit is expected to accept "True" but not "1", while GetBoolean accepts the number 1
        // but not "yes".
        Assert.False(Data.GetBit("1"));
        Assert.True(Data.GetBit("True"));
        Assert.True(Data.GetBoolean(1));
        Assert.False(Data.GetBoolean("yes"));
    }

    [Fact]
    public void Dates_DefaultTo1900AndShowBlank()
    {
        DateTime dflt = new DateTime(1900, 1, 1);
        Assert.Equal(dflt, Data.GetDateTime(null));
        Assert.Equal(dflt, Data.GetDateTime("not a date"));
        Assert.Equal(new DateTime(2024, 3, 5), Data.GetDateTime(new DateTime(2024, 3, 5)));
        // A time of day on 1 January 1900 still shows as blank, as do text that is not a date and
        // null.
        Assert.Equal("", Data.GetDateTimeStr(dflt.AddHours(20)));
        Assert.Equal("", Data.GetDateTimeStr("garbage"));
        Assert.Equal(new DateTime(2024, 3, 5).ToString(), Data.GetDateTimeStr(new DateTime(2024, 3, 5)));
    }

    [Fact]
    public void GetSmallDateTimeStr_BlankOnlyWhereShortDateReads1900_1_1()
    {
        // The culture is swapped for one with a fixed short date pattern, so "2024-3-5" does not
        // depend on the machine's settings. The finally block restores the original, so later
        // tests on this thread see it unchanged.
        CultureInfo old = Thread.CurrentThread.CurrentCulture;
        CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.DateTimeFormat.ShortDatePattern = "yyyy-M-d";
        Thread.CurrentThread.CurrentCulture = culture;
        try
        {
            Assert.Equal("", Data.GetSmallDateTimeStr(new DateTime(1900, 1, 1)));
            Assert.Equal("2024-3-5", Data.GetSmallDateTimeStr(new DateTime(2024, 3, 5, 8, 0, 0)));
            Assert.Equal("", Data.GetSmallDateTimeStr("garbage"));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = old;
        }
    }
}
