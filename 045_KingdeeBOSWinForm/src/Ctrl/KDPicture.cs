/*
 * A picture control driven by its configured xtype. LoadSubConfig stores the xtype, and
 * GetControl, called after it, picks a watermark or e-signature image to match the current thread
 * culture's LCID before returning itself. Any other xtype leaves Image unchanged.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using System.Windows.Forms;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Properties;
namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDPicture : PictureEdit,IKDControl
    {
        #region IKDControl 成员

        string _xtype = string.Empty;
        public void LoadSubConfig(Kingdee.BOS.JSON.JSONObject config)
        {
            // A missing xtype becomes an empty string, which matches neither branch in GetControl.
            _xtype = config.GetValue<string>("xtype", "");
        }

        public Control GetControl()
        {
            if (_xtype == "kdwatermark")//多版本的情况下,加载相应语言的水印
            {
                int lcid = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
                switch (lcid)
                {
                    // 0x804, 0xc04 and 0x409 are 2052, 3076 and 1033 in decimal, the suffixes of
                    // the resource names. Any other LCID falls back to the 2052 image.
                    case 0x804: Image = Resources.stamp_2052; break;
                    case 0xc04: Image = Resources.stamp_3076; break;
                    case 0x409: Image = Resources.stamp_1033; break;
                    default: Image = Resources.stamp_2052; break;
                }
            }
            else if (_xtype == "kdesignature")//多版本的情况下,加载相应语言的电子签名
            {
                int lcid = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
                switch (lcid)
                {
                    case 0x804: Image = Resources.esignature_2052; break;
                    case 0xc04: Image = Resources.esignature_3076; break;
                    case 0x409: Image = Resources.esignature_1033; break;
                    default: Image = Resources.esignature_2052; break;
                }
            }
            return this;
        }

        #endregion

        #region ILocaleValue 成员


        public Kingdee.BOS.LocaleValue LocalText
        {
            get;
            set;
        }

        #endregion
    }
}
