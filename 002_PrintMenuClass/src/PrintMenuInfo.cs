/*
 * Defines a print menu layout that XmlSerializer can read and write. A menu holds its name, paper
 * and width settings as attributes, plus a list of MenuRow elements. Each row holds its text, row
 * number, alignment, location, bold flag, character size and a SysValue selector. BubbleSort
 * reorders the rows by Row in place.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace PrintMenuClass
{
    public class PrintMenuInfo
    {
        [System.Xml.Serialization.XmlAttribute("MenuName")]
        public string MenuName { get; set; }
        [System.Xml.Serialization.XmlAttribute("PaperW")]
        public Int32 PaperW { get; set; }
        [System.Xml.Serialization.XmlAttribute("Width")]
        public Single Width { get; set; }

        [System.Xml.Serialization.XmlElement("MenuRows")]
        public List<MenuRow> MenuRows = new List<MenuRow>();

        /// <summary>
        /// Sorts ascending by Row and keeps equal rows in their order, because only strictly
        /// greater rows swap. Example: rows 3,1,2 become 1,3,2 and then 1,2,3 in the first pass.
        /// </summary>
        public void BubbleSort()
        {
            MenuRow temp = null;
            for (int i = 0; i < this.MenuRows.Count - 1; i++)
            {
                // Each pass pushes the largest remaining Row to the end, so the inner bound
                // shrinks by i.
                for (int j = 0; j < this.MenuRows.Count - 1 - i; j++)
                {
                    if (this.MenuRows[j].Row > this.MenuRows[j + 1].Row)
                    {
                        temp = this.MenuRows[j];
                        this.MenuRows[j] = this.MenuRows[j + 1];
                        this.MenuRows[j + 1] = temp;
                    }
                }
            }
        }
    }
    public class MenuRow
    {
        [System.Xml.Serialization.XmlAttribute("Id")]
        public Int32 Id { get; set; }
        [System.Xml.Serialization.XmlAttribute("PrintText")]
        public string PrintText { get; set; }
        [System.Xml.Serialization.XmlAttribute("Row")]
        public Int32 Row { get; set; }
        [System.Xml.Serialization.XmlAttribute("IsMenuTite")]
        public Boolean IsMenuTite { get; set; }
        [System.Xml.Serialization.XmlAttribute("SysValue")]
        public SysValue SysValue { get; set; }
        [System.Xml.Serialization.XmlAttribute("Align")]
        public Align Align { get; set; }
        [System.Xml.Serialization.XmlAttribute("Location")]
        public Int32 Location { get; set; }
        [System.Xml.Serialization.XmlAttribute("IsBold")]
        public Boolean IsBold { get; set; }
        /// <summary>
        /// Starts at 1; the getter turns a stored 0, such as one read from XML, into 1.
        /// </summary>
        private int charSize = 1;

        [System.Xml.Serialization.XmlAttribute("CharSize")]
        public Int32 CharSize
        {
            get { return charSize == 0 ? 1 : charSize; }
            set { charSize = value; }
        }
    }

    [Serializable]
    public enum Align
    {
        距左宽 = 0,
        居中 = 1
    }
    [Serializable]
    public enum SysValue
    {
        无 = 0,
        时间 = 1,
        日期 = 2,
        日期时间 = 3,
        台号 = 4,
        商品名称 = 5,
        商品单价 = 6,
        商品数量 = 7,
        商品金额 = 8,
        商品编号 = 9,
        总价 = 10,
        实收 = 11,
        找零 = 12,
        点菜员 = 13,
        客户点菜信息 = 14,
        单号 = 15,
        收银员 = 16,
        部门名称 = 17,
        部门数量 = 18,
        部门金额 = 19,
        部门总数量 = 20,
        部门总金额 = 21,
        部门出单信息 = 22,
        折扣 = 23,
        人数 = 24,        
        总人数 = 25,
        人均消费 = 26,
        统计日期 = 27,
        客户电话=28,
        客户地址=29,
        送餐员=30
    }



}
