/*
 * DevExpress split container whose panel names, splitter position and orientation come from JSON.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{    
    public class KDSplitContainer : SplitContainerControl, IKDControl
    {

        public void LoadSubConfig(JSONObject config)
        {
            // The id "split1" gives panel names "split1~Panel1" and "split1~Panel2".
            Panel1.Name = config["id"] + "~" + "Panel1";
            Panel2.Name = config["id"] + "~" + "Panel2";

            SplitterPosition = config.GetInt("splitposition");

            // An orientstyle of 0 gives a horizontal split; any other value gives a vertical one.
            int orientstyle = config.GetInt("orientstyle");
            Horizontal = orientstyle == 0;
        }

        public Control GetControl() { return this; }
        public LocaleValue LocalText { get; set; }
    }
}
