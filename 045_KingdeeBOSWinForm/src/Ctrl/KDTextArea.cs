/*
 * Multi-line DevExpress memo editor behind IKDControl; loading configuration changes nothing.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl{
	public class KDTextArea : MemoEdit, IKDControl{

        public void LoadSubConfig(JSONObject config)
        {
        }
		public Control GetControl(){return this;}
		
		public LocaleValue LocalText { get; set; }
	}
}
