/*
 * Validates WinForms TextBox input, either by trimmed text length or by whole-number range. On
 * failure it shows strShowMsg in a message box when that string is non-empty, moves focus to the
 * box and returns false. The shorter overloads fill in defaults and call the full three-limit
 * overloads.
 */
using System;
using System.Windows.Forms;

namespace BaseClass
{
    public class CheckMethod
    {
        /// <summary>
        /// 检查文本域的值是否合法
        /// </summary>
        /// <param name="tb">需要检查的TextBox</param>
        /// <param name="strShowMsg">为空提示消息</param>
        /// <returns>true或false</returns>
        public static bool CheckTextBox(TextBox tb, string strShowMsg)
        {
            // A minimum of 1 and a maximum of 0 mean the box must hold at least one non-space
            // character, with no upper limit.
            return CheckTextBox(tb, 1, 0, strShowMsg);
        }

        /// <summary>
        /// 检查文本域的值是否合法
        /// </summary>
        /// <param name="tb">需要检查的TextBox</param>
        /// <param name="iMinLen">最小长度</param>
        /// <param name="strShowMsg">为空提示消息</param>
        /// <returns>true或false</returns>
        public static bool CheckTextBox(TextBox tb, int iMinLen, string strShowMsg)
        {
            // A maximum of 0 turns the upper length check off.
            return CheckTextBox(tb, iMinLen, 0, strShowMsg);
        }

        /// <summary>
        /// 检查文本域的值是否合法
        /// </summary>
        /// <param name="tb">需要检查的TextBox</param>
        /// <param name="iMinLen">最小长度</param>
        /// <param name="iMaxLen">最大长度</param>
        /// <param name="strShowMsg">为空提示消息</param>
        /// <returns>true或false</returns>
        public static bool CheckTextBox(TextBox tb, int iMinLen, int iMaxLen, string strShowMsg)
        {
            // Length is counted after trimming, so "  ab " counts as 2. An iMinLen of 0 or less
            // skips this check.
            if (iMinLen > 0 && tb.Text.Trim().Length < iMinLen)
            {
                if (strShowMsg.Length > 0)
                {
                    MessageBox.Show(strShowMsg);
                }
                tb.Focus();
                return false;
            }

            // An iMaxLen of 0 or less means no limit. For example, with a limit of 5, "abcdef" (6)
            // is refused.
            if (iMaxLen > 0 && tb.Text.Trim().Length > iMaxLen)
            {
                if (strShowMsg.Length > 0)
                {
                    MessageBox.Show(strShowMsg);
                }
                tb.Focus();
                return false;
            }

            return true;

        }

        public static bool CheckTextNum(TextBox tb, string strShowMsg)
        {
            // A minimum of 0 refuses negative input such as "-3".
            return CheckTextNum(tb, 0, strShowMsg);
        }

        public static bool CheckTextNum(TextBox tb, int iMin, string strShowMsg)
        {
            // Int32.MaxValue as iMax disables the upper bound check below.
            return CheckTextNum(tb, iMin, Int32.MaxValue, strShowMsg);
        }

        public static bool CheckTextNum(TextBox tb, int iMin, int iMax, string strShowMsg)
        {
            // Text that is not a whole number is refused. Int32.MinValue as iMin turns the lower
            // check off. For example, iMin 1 and iMax 10 accept 1 through 10.
            int iValue;
            if (!Int32.TryParse(tb.Text.Trim(), out iValue) || (iMin != Int32.MinValue && iValue < iMin))
            {
                if (strShowMsg.Length > 0)
                {
                    MessageBox.Show(strShowMsg);
                }
                tb.Focus();
                return false;
            }

            // iValue is always parsed here, because a failed parse already returned above.
            if (iMax != Int32.MaxValue && iValue > iMax)
            {
                if (strShowMsg.Length > 0)
                {
                    MessageBox.Show(strShowMsg);
                }
                tb.Focus();
                return false;
            }

            return true;
        }
    }
}
