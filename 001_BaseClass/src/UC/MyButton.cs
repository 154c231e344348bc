/*
 * Button that, while ButtonType is 0 (the default), forces a fixed 14-pixel font and a 25-pixel
 * height on every paint before the base class draws. Any other ButtonType leaves the font and size
 * as set.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace BaseClass.UC
{
    /// <summary>
    /// Base class for all WinForm buttons.
    /// </summary>
    public class MyButton : System.Windows.Forms.Button
    {
        private int _ButtonType ;
        #region "Events"

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (_ButtonType == 0)
            {
                // Keeps the current style, charset and vertical-font flag, and changes only the
                // family and pixel size.
                Font font = new Font("宋体", 14, Font.Style, System.Drawing.GraphicsUnit.Pixel, Font.GdiCharSet, Font.GdiVerticalFont);
                // Assigning an equal font would invalidate again under Mono and repaint forever.
                if (!font.Equals(this.Font))
                {
                    this.Font = font;
                }
                else
                {
                    font.Dispose();
                }
                // Runs at every paint, so any other height set earlier is overridden.
                this.Height = 25;
            }
            base.OnPaint(e);
        }

        #endregion
        [System.ComponentModel.DefaultValue(0), System.ComponentModel.Description("类型")]
        public int ButtonType
        {
            get
            {
                return _ButtonType;
            }
            set
            {
                _ButtonType = value;
            }
        }
    }
}
