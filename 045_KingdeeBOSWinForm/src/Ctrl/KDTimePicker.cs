/*
 * DevExpress time editor behind IKDControl; its LoadSubConfig is empty, so JSON configuration sets
 * none of its properties.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.KDRepositoryItem;

namespace Kingdee.BOS.WinForm.Ctrl{
	public class KDTimePicker : TimeEdit, IKDControl{

        public void LoadSubConfig(JSONObject config)
        {
        }
		public Control GetControl(){return this;}
		
		public LocaleValue LocalText { get; set; }
	}
	
}
