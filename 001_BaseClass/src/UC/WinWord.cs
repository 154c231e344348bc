/*
 * Subclasses WinWordControl.WinWordControl unchanged, exposing it as BaseClass.UC.WinWord.
 */
using System.Windows.Forms;

namespace BaseClass.UC
{
    /// <summary>
    /// 微软Word解决方案
    /// </summary>
    public class WinWord : WinWordControl.WinWordControl
    {
        public WinWord() { }
    }
}
