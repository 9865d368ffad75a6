/*
 * Describes a QR-code image control. DataBound is either a model field key or literal text after a
 * [Customer] prefix. Each time the bind state is built, the text is resolved, encoded as a QR
 * bitmap and saved as a PNG under the temporary file path. The client then gets SourceUrl, which
 * is ./TempfilePath/ plus that file name. The imgFileName and _dataBound fields are instance state
 * shared by GetBindStateCore and QRMaker, so QRMaker writes to the name set just before it is
 * called.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Text;
using System.Drawing;
using ThoughtWorks.QRCode.Codec;
using ThoughtWorks.QRCode.Codec.Util;
using Kingdee.BOS.Core.Bill;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class BarcodeAppearance : ContainerAppearance
    {
        public BarcodeAppearance() : this("")
        {
        }

        public BarcodeAppearance(string key) : base(key)
        {
            this.ElementType = 6015;
            this.Width = new LocaleValue("100");
            this.Height = new LocaleValue("100");
        }

        [SimpleProperty]
        public string DataBound { get; set; }

        const string imgPath_get = "./TempfilePath/";

        string imgFileName;//二维码路径

        public override Kingdee.BOS.JSON.JSONObject CreateControl()
        {
            Kingdee.BOS.JSON.JSONObject jSONObject = base.CreateControl();
            jSONObject.Put("xtype", "kdbarcode");
            return jSONObject;
        }

        string _dataBound;//当前二维码保存的内容

        public override Kingdee.BOS.JSON.JSONObject GetBindStateCore(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view)
        {
            Kingdee.BOS.JSON.JSONObject jSONObject = base.GetBindStateCore(view);

            string documentStatus = ObjectUtils.Object2String(view.Model.GetValue("FDocumentStatus"));

            // A null DataBound or a bill in status Z gives no image, and SourceUrl becomes just
            // the folder path.
            if (DataBound != null && documentStatus != "Z")
            {
                // Every "[Customer]" in the text is removed, so "[Customer]ABC" gives "ABC". Any
                // other value is read from the model, using the Name property when the field holds
                // a DynamicObject that has one, and otherwise the value's string form.
                if (DataBound.StartsWith("[Customer]"))
                {
                    _dataBound = DataBound.Replace("[Customer]", null); ;
                }
                else
                {
                    DynamicObject dynamicObject = view.Model.GetValue(DataBound) as DynamicObject;
                    if (dynamicObject != null && (dynamicObject.DynamicObjectType.Properties.ContainsKey("Name")))
                    {
                        _dataBound = Convert.ToString(dynamicObject["Name"]);
                    }
                    else
                    {
                        _dataBound = Convert.ToString(view.Model.GetValue(DataBound));
                    }
                }
                
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_dataBound))
                {
                    // A new name is made on every call that has text, so each refresh writes a new
                    // PNG file.
                    imgFileName = GuidTo16String() + ".png";
                    QRMaker(_dataBound);
                }
            }
            else
            {
                imgFileName = string.Empty;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_dataBound))
            {
                imgFileName = string.Empty;
            }

            jSONObject.Put("SourceUrl", imgPath_get + imgFileName);

            return jSONObject;

        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="data">二维码的数据内容</param>
        public void QRMaker(string data)
        {
            // Encodes the text as UTF-8 bytes at scale 4, version 0 and error correction M, then
            // saves the bitmap to the application base directory plus TEMPFILEPATH under the
            // current imgFileName.
            QRCodeEncoder qc = new QRCodeEncoder();
            //设置二维码编码模式
            qc.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            //设置二维码像素的大小
            qc.QRCodeScale = 4;
            //设置二维码版本
            qc.QRCodeVersion = 0;
            //设置二维码纠错级别
            qc.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            //生成二维码图片
            Bitmap bmp = qc.Encode(data, Encoding.GetEncoding("UTF-8"));
            //后台临时文件路径
            string saveImgPath = AppDomain.CurrentDomain.BaseDirectory + KeyConst.TEMPFILEPATH;
            using (Image tempImg = bmp)
            {
                tempImg.Save(saveImgPath + "/" + imgFileName);
                tempImg.Dispose();
                bmp.Dispose();
            }
        }

        /// <summary>
        /// 生成十六进制字符串用于作为图片的名字
        /// </summary>
        public static string GuidTo16String()
        {
            // Multiplies (byte + 1) over all 16 GUID bytes in a long, which wraps on overflow in
            // the default unchecked context, then subtracts the current ticks and formats the
            // result as lowercase hex. For example, a product of 5000 with 1000 ticks gives "fa0",
            // and a negative result prints as 16 hex digits.
            long i = 1;
            Guid guid = Guid.NewGuid();
            foreach (byte b in guid.ToByteArray())
            {
                i *= ((int)b + 1);
            }

            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
