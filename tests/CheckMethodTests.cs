/*
 * Tests CheckMethod's text box checks. Each check runs on a box inside a shown form while a
 * DialogAnswer presses OK on any message box. Each test then asserts the check's result, how many
 * dialogs were answered and whether focus moved to the box.
 */
using System;
using System.Windows.Forms;
using BaseClass;
using Xunit;

public class CheckMethodTests
{
    /// <summary>
    /// The other button takes focus first, so tb.Focused afterwards shows that the check itself
    /// moved focus to the box. DoEvents handles pending window messages before the dialog count and
    /// focus are read.
    /// </summary>
    private static bool Check(string text, Func<TextBox, bool> check, out int dialogs, out bool focused)
    {
        using (Form form = new Form())
        using (DialogAnswer answer = DialogAnswer.Press("OK"))
        {
            TextBox tb = new TextBox { Text = text };
            Button other = new Button();
            form.Controls.Add(other);
            form.Controls.Add(tb);
            form.Show();
            other.Focus();
            bool result = check(tb);
            Application.DoEvents();
            dialogs = answer.Answered.Count;
            focused = tb.Focused;
            return result;
        }
    }

    [Fact]
    public void CheckTextBox_RefusesBlankWithMessageAndFocus()
    {
        int dialogs;
        bool focused;
        // Three spaces count as empty once trimmed. The one expected dialog is the message, which
        // DialogAnswer closes, and focus is expected on the box.
        Assert.False(Check("   ", tb => CheckMethod.CheckTextBox(tb, "请输入名称"), out dialogs, out focused));
        Assert.Equal(1, dialogs);
        Assert.True(focused);
        Assert.True(Check(" ab ", tb => CheckMethod.CheckTextBox(tb, "请输入名称"), out dialogs, out focused));
        Assert.Equal(0, dialogs);
    }

    [Fact]
    public void CheckTextBox_MeasuresTrimmedLengthAgainstBothBounds()
    {
        int dialogs;
        bool focused;
        // "  abc  " trims to length 3, inside 2 to 3, and passes; " abcd " trims to 4 and fails.
        // With an empty message no dialog is expected, yet focus still moves to the box.
        Assert.True(Check("  abc  ", tb => CheckMethod.CheckTextBox(tb, 2, 3, ""), out dialogs, out focused));
        Assert.False(Check(" abcd ", tb => CheckMethod.CheckTextBox(tb, 2, 3, ""), out dialogs, out focused));
        Assert.Equal(0, dialogs);
        Assert.True(focused);
        Assert.False(Check(" a ", tb => CheckMethod.CheckTextBox(tb, 2, "too short"), out dialogs, out focused));
        Assert.Equal(1, dialogs);
    }

    [Fact]
    public void CheckTextNum_KeepsNumberWithinBounds()
    {
        int dialogs;
        bool focused;
        Assert.True(Check("10", tb => CheckMethod.CheckTextNum(tb, 1, 10, "1-10"), out dialogs, out focused));
        Assert.False(Check("11", tb => CheckMethod.CheckTextNum(tb, 1, 10, "1-10"), out dialogs, out focused));
        Assert.Equal(1, dialogs);
        Assert.True(focused);
        Assert.False(Check("-1", tb => CheckMethod.CheckTextNum(tb, ""), out dialogs, out focused));
        Assert.Equal(0, dialogs);
        Assert.False(Check("abc", tb => CheckMethod.CheckTextNum(tb, ""), out dialogs, out focused));
    }

    [Fact]
    public void CheckTextNum_BoundSwitchedOffByMinAndMaxValue()
    {
        int dialogs;
        bool focused;
        // Int32.MinValue as the lower bound lets -500 through. The overload with a single bound
        // treats 5 only as a minimum, so 2000000000 passes and 4 fails.
        Assert.True(Check("-500", tb => CheckMethod.CheckTextNum(tb, Int32.MinValue, 10, ""), out dialogs, out focused));
        Assert.True(Check("2000000000", tb => CheckMethod.CheckTextNum(tb, 5, ""), out dialogs, out focused));
        Assert.False(Check("4", tb => CheckMethod.CheckTextNum(tb, 5, ""), out dialogs, out focused));
    }
}
