using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseClass.UC
{
    public class MyLabel : Label
    {
        private int _LabelType;

        /// <summary>
        /// Font is reassigned on a paint when it differs; an equal one would invalidate again under
        /// Mono. LabelType 0 gives 14-pixel text and 1 gives 12-pixel
        /// text, overriding a designer font size. Other values keep the current font. Style,
        /// charset and vertical flag carry over.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Font font = this.Font;
            if (_LabelType == 0)
            {
                font = new Font("宋体", 14, this.Font.Style, System.Drawing.GraphicsUnit.Pixel, this.Font.GdiCharSet, this.Font.GdiVerticalFont);
            }
            if (_LabelType == 1)
            {
                font = new Font("宋体", 12, this.Font.Style, System.Drawing.GraphicsUnit.Pixel, this.Font.GdiCharSet, this.Font.GdiVerticalFont);
            }
            if (!font.Equals(this.Font))
            {
                Font = font;
            }
            else if (font != this.Font)
            {
                font.Dispose();
            }
            base.OnPaint(e);
        }

        [DefaultValue(0), Description("类型")]
        public int LabelType
        {
            get
            {
                return _LabelType;
            }
            set
            {
                _LabelType = value;
            }
        }
    }
}
