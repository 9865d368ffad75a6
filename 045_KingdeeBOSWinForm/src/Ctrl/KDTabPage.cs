/*
 * DevExpress tab page behind IKDControl, with no configuration of its own.
 */
using System.Windows.Forms;
using DevExpress.XtraTab;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl{
	public class KDTabPage : XtraTabPage, IKDControl{

        public void LoadSubConfig(JSONObject config)
        {
        }

		public Control GetControl(){return this;}
		
		public LocaleValue LocalText { get; set; }
	}
}
