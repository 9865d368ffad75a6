/*
 * Opens the SFC_MobielTechDocs mobile form when the operation runs with a UIParamTransInfo option
 * value. Otherwise it shows a message and returns false.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Mobile;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
	public class OptRptTechDocOperation : AbstractBillOperation
	{
        public override IFormOperation GetNewInstance()
        {
            return new OptRptTechDocOperation();
        }

        protected override bool ExecuteOperation()
        {
            // The value is forwarded unchanged as a complex parameter to a mobile form opened as a
            // child of the current page, and its close callback does nothing.
            var uIParamTransInfo = this.Option.GetVariableValue<object>("UIParamTransInfo", null);
            if(uIParamTransInfo != null)
            {
                MobileShowParameter mobileShow = new MobileShowParameter();
                mobileShow.OpenStyle.ShowType = ShowType.Default;
                mobileShow.FormId = "SFC_MobielTechDocs";
                mobileShow.ParentPageId = this.View.PageId;
                mobileShow.CustomComplexParams.Add("UIParamTransInfo", uIParamTransInfo);
                this.View.ShowForm(mobileShow, delegate (FormResult result)
                {
                    
                });
                return true;
            }

            this.View.ShowMessage(ResManager.LoadKDString("请在新柔性产线相关界面定义该操作！", "015065000019069", SubSystemType.MFG));
            // Reached only when UIParamTransInfo is absent, after the message is shown.
            return false;
        }
    }
}
