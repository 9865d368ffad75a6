/*
 * DevExpress rich text editor behind the IKDControl contract; LoadSubConfig is empty, so JSON
 * configuration leaves it untouched.
 */
using System.Windows.Forms;

using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

using Kingdee.BOS.JSON;
	
namespace Kingdee.BOS.WinForm.Ctrl{
	public class KDRichEdit : RichEditControl, IKDControl{

        public void LoadSubConfig(JSONObject config)
        {
        }

		public Control GetControl(){return this;}
		
		public LocaleValue LocalText { get; set; }
	}
	
}
