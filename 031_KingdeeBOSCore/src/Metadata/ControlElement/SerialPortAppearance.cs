/*2015-01-13*/
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 串行通讯
    /// </summary>
    [Serializable]
    public  class SerialPortAppearance : ControlAppearance
    {
          public SerialPortAppearance()
            : this("")
          {
          }

          /// <summary>
          /// Fills the port defaults that the DefaultValue attributes also declare: 9600 baud, 8
          /// bits, timeout -1, ASCII encoding and port COM2; Parity and StopBits stay 0, matching
          /// their declared defaults.
          /// </summary>
          public SerialPortAppearance(string key)
            : base(key)
          {
              ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SERIALPORT;
              Rate = 9600;  
              Bits = 8;     
              Timeout = -1;
              EncodingName = "ASCII";
              PortName = "COM2";
          }


        #region 控件属性

          [SimpleProperty]
          [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SERIALPORT)]
          public override int ElementType
          {
              get { return base.ElementType; }
              set { base.ElementType = value; }
          }

          #endregion

        #region 串口通讯属性


          /// <summary>
          /// 获取端口名称
          /// </summary>
          [SimpleProperty]
          [DefaultValue("COM2")]
          public string PortName { get; set; }

          /// <summary>
          ///配置一个串口 采用的波特率 、 
          /// </summary>
          [SimpleProperty]
          [DefaultValue(9600)]
          public int Rate { get; set; }

          /// <summary>
          ///设置是否有奇偶校验 
          /// </summary>
          [SimpleProperty]
          [DefaultValue(0)]
          public int Parity { get; set; }
          
          /// <summary>
          ///设置位数/比特  
          ///设定标准长度为8bit 
          ///如果不设则默认为8 可选5|6|7|8
          /// </summary>
          [SimpleProperty]
          [DefaultValue(8)]
          public int Bits { get; set; }

          /// <summary>
          ///设置停止位 
          /// </summary>
          [SimpleProperty]
          [DefaultValue(0)]
          public int StopBits { get; set; }

          /// <summary>
          /// 获取或设置一个串行端口在一个读写操作完成之前的时间(以毫秒为单位 默认为-1
          /// </summary>
          [SimpleProperty]
          [DefaultValue(-1)]
          public int Timeout { get; set; }

          /// <summary>
          /// 设置数据传输编码。
          /// </summary>
          [SimpleProperty]
          [DefaultValue("ASCII")]
          public string EncodingName { get; set; }

          #endregion

        #region 方法
       
        /// <summary>
        /// Each port setting is put into the JSON only when ObjectUtils.IsNullOrEmptyOrWhiteSpace
        /// reports it as non-empty, so which numeric values are sent depends on how that helper
        /// treats integers such as 0 or -1.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "serialport");
            // These keys keep PascalCase, unlike the lowercase keys the chart controls write.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(PortName))
	        {
                json.Put("PortName", GetPortName());
	        }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Rate))
            {
                json.Put("Rate", GetRate());
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Parity))
            {
                json.Put("Parity", GetParity());
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Bits))
            {
                json.Put("Bits", GetBits());
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(StopBits))
            {
                json.Put("StopBits", GetStopBits());
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Timeout))
            {
                json.Put("Timeout", GetTimeOut());
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(EncodingName))
            {
                json.Put("EncodingName", GetEncondingName());
            }

            // The layout values are constants, not taken from the control's own properties: 15 by
            // 15, dock 0, style 1, tab index 10, title shown.
            json.Put("height", 15);
            json.Put("width", 15);
            json.Put("dock", 0);
            json.Put("style", 1);
            json.Put("tabIndex", 10);
            json.Put("showTitle", true);              
            return json;
        }

        /// <summary>
        /// These Get helpers return the properties unchanged; GetTimeOut and GetStopBits return
        /// their int values boxed as object, and this one returns the encoding string as object.
        /// </summary>
        private object GetEncondingName()
        {
         
           return EncodingName;
        }

        private object GetTimeOut()
        {
            return Timeout;
        }

        private object GetStopBits()
        {
            return StopBits;
        }

        private int GetBits()
        {
            return Bits;
        }

        private int GetParity()
        {
            return Parity;
        }

        private int GetRate()
        {
            return Rate;
        }

        private string GetPortName()
        {
            return PortName;
        }
        
        #endregion
    }
}
