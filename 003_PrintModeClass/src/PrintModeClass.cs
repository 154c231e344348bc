/*
 * Defines XML-serializable settings objects for POS printers, together with the enums they use.
 * PrintModeInfo holds a print mode and serial-port parameters, and Printer holds a network
 * printer's name, address, port, state and branch list. The classes contain no logic:
 * XmlSerializer maps each public property to an XML attribute, and field initializers supply the
 * defaults. XmlSerializer writes enum-typed properties by member name, not by number.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrintModeClass
{

    /// <summary>
    /// Mode and Check have no initializer, so they start at each enum's zero member: standard mode
    /// and no parity.
    /// </summary>
    [Serializable]
    public class PrintModeInfo //POS打印机参数类
    {
		//标准模式
		//页模式
		//黑标记标签模式
        private POS_PRINT_MODE mode;
        [XmlAttribute("Mode")]
        public POS_PRINT_MODE Mode
        {
            get { return mode; }
            set { mode = value; }
        }

		//无校验
		//奇校验
		//偶校验
        private POS_CHECK check;
        [XmlAttribute("Check")]
        public POS_CHECK Check
        {
            get { return check; }
            set { check = value; }
        }

        /// <summary>
        /// Defaults to two stop bits rather than the zero-valued one stop bit that an uninitialized
        /// field would give.
        /// </summary>
        private POS_COM_STOP com_Stop = POS_COM_STOP.POS_COM_TWOSTOPBITS;
        [XmlAttribute("Com_Stop")]
        public POS_COM_STOP Com_Stop
        {
            get { return com_Stop; }
            set { com_Stop = value; }
        }

		//硬件流控
		//软件流控
		//无流控
        private POS_CONTROL conterol = POS_CONTROL.POS_COM_RTS_CTS;
        /// <summary>
        /// POS_CONTROL has no zero member, so without this initializer the field would hold 0,
        /// which is not a defined member; it starts at hardware RTS/CTS flow control instead.
        /// </summary>
        [XmlAttribute("Conterol")]
        public POS_CONTROL Conterol
        {
            get { return conterol; }
            set { conterol = value; }
        }

        /// <summary>
        /// Setters do no validation; any int is kept as given. The defaults give 9600 baud, 8 data
        /// bits, no parity and two stop bits.
        /// </summary>
        private int comDataBits = 8;//默认8
        [XmlAttribute("ComDataBits")]
        public int ComDataBits
        {
            get { return comDataBits; }
            set { comDataBits = value; }
        }
        
        private int comBaudrate = 9600; //默认9600
        [XmlAttribute("ComBaudrate")]
        public int ComBaudrate
        {
            get { return comBaudrate; }
            set { comBaudrate = value; }
        }

        /// <summary>
        /// Name has no default and stays null until assigned.
        /// </summary>
        private string name;
        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }

    /// <summary>
    /// PName and IP start as null, while Port defaults to 3309 and State to the "unknown" text.
    /// </summary>
    [Serializable]
    public class Printer //打印机信息类
    {
        [XmlAttribute(AttributeName = "PName")]
        public string PName { get; set; }
        [XmlAttribute(AttributeName = "IP")]
        public string IP { get; set; }
        private int _Port = 3309;
        [XmlAttribute(AttributeName = "Port")]
        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }
        private string state = "未知";
        [XmlAttribute(AttributeName = "State")]
        public string State
        {
            get { return state; }
            set { state = value; }
        }
        /// <summary>
        /// Branch has no initializer, so it is null until a caller assigns a list.
        /// </summary>
        [XmlAttribute(AttributeName = "Branch")]
        public List<string> Branch { get; set; }

    }


    /// <summary>
    /// Codes 1001 and 1002 report plain success or failure, and 1101 upward name specific errors.
    /// </summary>
    public enum POS_Result//POS打印机操作返回值
    {
        /// <summary>
        /// 执行成功
        /// </summary>
        执行成功 =1001,
        /// <summary>
        /// 执行失败
        /// </summary>
        执行失败 = 1002,
        /// <summary>
        /// 端口或文件的句柄无效
        /// </summary>
        端口或文件的句柄无效 = 1101,
        /// <summary>
        /// 参数无效
        /// </summary>
        参数无效 = 1102,
        /// <summary>
        /// 不是位图格式的文件
        /// </summary>
        不是位图格式的文件 = 1103,
        /// <summary>
        /// 位图不是单色的
        /// </summary>
        位图不是单色的 = 1104,
        /// <summary>
        /// 位图超出打印机可以处理的大小
        /// </summary>
        位图超出打印机可以处理的大小 = 1105,
        /// <summary>
        /// 没有找到指定的文件路径或名称
        /// </summary>
        没有找到指定的文件路径或名称  = 1106

    }


    public enum POS_PRINT_MODE //POS打印机命令
    {
        /// <summary>
        /// 标准模式
        /// </summary>
        标准模式 = 0,
        /// <summary>
        /// 页模式
        ///</summary>     
        页模式=1,        
        /// <summary>
        /// 黑标记标签模式
        ///</summary>
        黑标记标签模式  = 2
    };

    public enum POS_CHECK
    {
        /// <summary>
        /// 无校验
        /// </summary>
        无校验 = 0,
        /// <summary>
        /// 奇校验
        /// </summary>
        奇校验 =1,
        /// <summary>
        /// 偶校验
        /// </summary>
        偶校验 = 2
    };

    /// <summary>
    /// The values 0 to 2 stand for one, one and a half and two stop bits.
    /// </summary>
    public enum POS_COM_STOP
    {
        POS_COM_ONESTOPBIT = 0,	//一个停止位
	    POS_COM_ONE5STOPBITS =1,	//一个半停止位
	    POS_COM_TWOSTOPBITS = 2	//二个停止位
    };

    /// <summary>
    /// Flow-control values 1 to 3 and port-type values 18 to 21 share this one enum.
    /// </summary>
    public enum POS_CONTROL
    {
        POS_COM_RTS_CTS = 1,//硬件流控
        POS_COM_XON_XOFF = 2,//软件流控
        POS_COM_NO_HANDSHAKE = 3,//无流控
        POS_OPEN_PARALLEL_PORT = 18,//并行端口
        POS_OPEN_BYUSB_PORT = 19,//USB端口
        POS_OPEN_PRINTNAME = 20,//打印机名称
        POS_OPEN_NETPORT = 21//网络端口
    };
}
