/*
 * Stores this form's data as a user parameter under the key "AcctgPlugInEdit_SYS", with user id 0.
 * Before binding, the loaded object replaces the model data when it is not null. Any exception
 * while loading is swallowed, so the form opens with its default data. Clicking tbSave writes the
 * current data back and shows a notice only when Save returns true.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    [Description("核算插件配置")]
    public class AcctgPlugInEdit : AbstractDynamicFormPlugIn
    {
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            try
            {
                var data = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(View.Context, View.BusinessInfo, 0, View.BusinessInfo.GetForm().Id, "AcctgPlugInEdit_SYS");
                if (data != null)
                {
                    View.Model.DataObject = data;
                }
            }
            catch (Exception)
            {

            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The key comparison is case-sensitive, so only "tbSave" triggers the save.
            if (e.BarItemKey.Equals("tbSave"))
            {
                if (Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Save(View.Context, View.BusinessInfo, View.Model.DataObject, View.BusinessInfo.GetForm().Id, 0, "AcctgPlugInEdit_SYS"))
                {
                    View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("保存成功！", "003043000000697", Kingdee.BOS.Resource.SubSystemType.FINHSC), MessageBoxType.Notice);
                }
                return;
            }
        }
    }
}
