/*
 * Base for barcode elements in a note printout. It reports the barcode element type and defaults
 * to EAN_8 unless a subclass overrides BarCodeType. It extends the base JSON with the barcode
 * type, height, orientation, message and whether the message is shown.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter.Barcode
{
    public abstract class NotePaintBarcodeBase : NotePrintElementBase
    {
        /// <summary>
        /// 0 stands for "not set"; the Height getter turns it into 100.
        /// </summary>
        private double height;
        public override NotePrintElementType Type
        {
            get
            {
                return NotePrintElementType.barcode;
            }
        }

        /// <summary>
        /// 条码类型
        /// </summary>
        public virtual NotePrintBarCodeType BarCodeType
        {
            get
            {
                // Used by any subclass that does not override this property.
                return NotePrintBarCodeType.EAN_8;
            }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public virtual double Height
        {
            get
            {
                // A stored 0, which is also the field's initial value, reads as 100, so setting 0
                // cannot give a zero-height barcode. Negative values are returned as they are.
                if (this.height == 0)
                {
                    return 100;
                }
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }


        /// <summary>
        /// 旋转角度
        /// </summary>
        public virtual int Orientation
        {
            get;
            set;
        }


        /// <summary>
        /// 符号代表的信息
        /// </summary>
        public virtual string Msg
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示符号代表的信息
        /// </summary>
        public virtual bool IsShowMsg
        {
            get;
            set;
        }
        public override JSONObject ToJSONObject()
        {
            JSONObject pnt = base.ToJSONObject();
            // Written as the enum member name, for example EAN_13.
            pnt["barCodeType"] = this.BarCodeType.ToString();
            // Read through the getter, so an unset height is written as 100.
            pnt["height"] = this.Height;
            pnt["orientation"] = this.Orientation;
            pnt["msg"] = this.Msg;
            pnt["isShowMsg"] = this.IsShowMsg;
            return pnt;
        }
    }
}
