using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using BaseClass;

namespace BaseClass.UC
{
    /// <summary>
    /// 简化显示的CheckBox
    /// </summary>
    public class MyCheckBox : System.Windows.Forms.CheckBox
    {
        private string _Value;
        /// <summary>
        /// 该选项的值
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// Type 0 (the default) forces a 14-pixel 宋体 font on every paint, overriding any Font set
        /// in the designer. Other values keep the current font.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (_CheckType == 0)
            {
                // A new Font is made on each paint. It is assigned only when it differs, since an
                // equal font would invalidate again under Mono; else it is disposed.
                Font font = new Font("宋体", 14, this.Font.Style, GraphicsUnit.Pixel, this.Font.GdiCharSet, this.Font.GdiVerticalFont);
                if (!font.Equals(this.Font))
                {
                    this.Font = font;
                }
                else
                {
                    font.Dispose();
                }
            }
            base.OnPaint(pevent);
        }

        private int _CheckType;
        /// <summary>
        /// 简化显示的CheckBox
        /// </summary>
        [DefaultValue(0), Description("类型")]
        public int CheckType
        {
            get { return _CheckType; }
            set { _CheckType = value; }
        }
    }

}
