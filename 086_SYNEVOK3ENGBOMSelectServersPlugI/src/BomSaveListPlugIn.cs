/*
 * Handles toolbar clicks on the list: three button keys each store a different fixed string in
 * BOMSavePlugIn.type, which is accessed through the class name and not an instance.
 */
using Kingdee.BOS.App;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace SYNEVO.K3.ENG.BOMSelect.ServersPlugIn
{
    [Description("列表插件"), HotUpdate]
    public class BomSaveListPlugIn : AbstractListPlugIn
    {

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            string Key = e.BarItemKey.ToString();

            // Any other key leaves type unchanged. Because the field belongs to the class rather
            // than to a list instance, the last value set stays visible to every later reader in
            // the process.
            switch (Key)
            {
                case "SYNEVO_tbOld":
                    BOMSavePlugIn.type = "原材料";
                    break;

                case "SYNEVO_tbBan":

                    BOMSavePlugIn.type = "半成品";

                    break;
                case "SYNEVO_tbNew":
                    BOMSavePlugIn.type = "成品";
                    break;
                default:
                    break;
            }

        }


    }
}
