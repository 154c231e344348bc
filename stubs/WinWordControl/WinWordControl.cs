// Plain stand-in for the third-party WinWordControl, which embeds Microsoft Word in a form; Word
// can't run here, so this is an empty user control that BaseClass.UC.WinWord derives from.
namespace WinWordControl
{
    public class WinWordControl : System.Windows.Forms.UserControl
    {
    }
}
