// Stand-in, for builds off Windows, for the two members of Microsoft.VisualBasic that
// BaseClass.StringExd.SplitText calls. Narrow is handed on to the framework's own
// Microsoft.VisualBasic. SimplifiedChinese needs Windows' own traditional-to-simplified table,
// which Mono lacks and no served package has, so here it leaves the text unchanged.
extern alias FrameworkVB;

namespace Microsoft.VisualBasic
{
    public enum VbStrConv
    {
        Narrow = 8,
        SimplifiedChinese = 256
    }

    public sealed class Strings
    {
        public static string StrConv(string str, VbStrConv Conversion, int LocaleID)
        {
            if (Conversion == VbStrConv.SimplifiedChinese)
            {
                return str;
            }
            return FrameworkVB::Microsoft.VisualBasic.Strings.StrConv(str, (FrameworkVB::Microsoft.VisualBasic.VbStrConv)Conversion, LocaleID);
        }
    }
}
