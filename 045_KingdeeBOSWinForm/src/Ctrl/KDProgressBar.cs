/*
 * A progress bar exposed through IKDControl. It takes no configuration, returns itself as its
 * control, and holds a settable LocalText value.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using System.Windows.Forms;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDProgressBar : ProgressBarControl, IKDControl
    {

        #region IKDControl 成员

        public void LoadSubConfig(JSONObject config)
        {
           
        }
 
        public Control GetControl()
        {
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
