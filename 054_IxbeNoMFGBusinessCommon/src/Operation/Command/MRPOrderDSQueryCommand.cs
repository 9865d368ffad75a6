/*
 * Opens the demand-trace query form PLN_MRPOrderDSQuery for the current bill or list selection. It
 * first checks a function permission on that form and stops with a notice if the check is denied.
 * A list view yields one (header id, entry id) pair per selected row. A bill view yields one pair
 * per entry row of the open bill, or a single pair with entry id 0 when the bill has no such
 * entity. The pairs and the bill's form id are passed as custom parameters, and the form opens in
 * a new main tab.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.Operation.Command
{
    /// <summary>
    /// 需求追溯查询
    /// </summary>
    public class MRPOrderDSQueryCommand : AbstractOperationCommand
    {
        public override IOperationCommand GetNewInstance()
        {
            return new MRPOrderDSQueryCommand
            {
            };
        }

        /// <summary>
        /// 点击当前按钮
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            bool isRun = true;

            #region 查看权限校验
            var businessObjectForView = new BusinessObject { Id = "PLN_MRPOrderDSQuery" };
            // The second argument is the permission item being checked; the denial message calls
            // it the "view" permission.
            var hasViewRights = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, businessObjectForView, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (hasViewRights.Passed == false)
            {
                //弹窗提示，然后中止操作
                string formName = MetaDataServiceHelper.GetFormMetaData(this.View.Context, "PLN_MRPOrderDSQuery").BusinessInfo.GetForm().Name.ToString();
                this.View.ShowMessage(
                    String.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "0151515153565000013040", SubSystemType.MFG), formName)
                    , MessageBoxType.Notice);

                // Returns before any view-type branching, so no query form is opened.
                return false;
            }
            #endregion
            // A view that is neither a list nor a bill does nothing and still returns true.
            if (this.View is IListView)
            {
                MRPOrderDSQueryList(ref isRun);
            }
            else if (this.View is IBillView)
            {
                MRPOrderDSQueryEdit(ref isRun);
            }
            return isRun;
        }

        /// <summary>
        /// 列表快捷操作批量打开需求追溯查询
        /// </summary>
        /// <param name="isRun"></param>
        private void MRPOrderDSQueryList(ref bool isRun)
        {
            IListView listView = this.View as IListView;
            #region 数据校验
            var eIds = listView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
            // Rejects an empty selection, or any selected row without an entry key, which happens
            // when the list shows only header rows.
            if (ListUtils.IsEmpty(listView.SelectedRowsInfo) ||
                eIds.Any(w => ObjectUtils.IsNullOrEmptyOrWhiteSpace(w))
                )
            {
                View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775", SubSystemType.MFG));
                isRun = false;
                return;
            }
            #endregion

            #region 获取主表单据内码和分录内码
            List<Tuple<long, long>> bizIds = new List<Tuple<long, long>>();

            long iId, eId;
            foreach (ListSelectedRow row in listView.SelectedRowsInfo)
            {
                iId = 0;
                eId = 0;
                // Rows whose header key is not numeric are skipped. A non-numeric entry key is
                // kept as 0, so header "100" with entry "5" gives (100, 5), and header "100" with
                // entry "x" gives (100, 0).
                if (Int64.TryParse(row.PrimaryKeyValue, out iId))
                {
                    Int64.TryParse(row.EntryPrimaryKeyValue, out eId);
                    bizIds.Add(new Tuple<long, long>(iId, eId));
                }
            }
            #endregion

            #region 打开需求追溯视图
            ShowMRPOrderDSQueryForm(bizIds);
            #endregion
        }

        /// <summary>
        ///单据快捷操作批量打开需求追溯查询
        /// </summary>
        /// <param name="isRun"></param>
        private void MRPOrderDSQueryEdit(ref bool isRun)
        {
            IBillView billView = this.View as IBillView;
            object iId = billView.Model.GetPKValue();//主表主键
            long i_id = 0;
            // A new, unsaved bill has no key or a key of 0, so the run stops without a message.
            if (!Int64.TryParse(Convert.ToString(iId), out i_id) ||
                i_id <= 0)//必须是有内码的单据，如是新建的单据，则不可查询
            {
                isRun = false;
                return;
            }
            List<Tuple<long, long>> bizIds = new List<Tuple<long, long>>();

            string BillFormId = this.View.BillBusinessInfo.GetForm().Id;
            // Bills default to the FEntity entry. Sales orders, matched case-insensitively, use
            // FSaleOrderEntry instead.
            string EntryKey = "FEntity";
            if (string.Equals(BillFormId, "SAL_SaleOrder", StringComparison.CurrentCultureIgnoreCase))
            {
                EntryKey = "FSaleOrderEntry";
            }
            Entity entity = billView.BusinessInfo.GetEntity(EntryKey);
            // When the bill has no entity with that key, one pair (id, 0) stands for the whole
            // bill.
            if (!ObjectUtils.IsNullOrEmpty(entity))
            {
                DynamicObjectCollection entryData = billView.Model.GetEntityDataObject(entity);
                #region 获取表体分录
                long e_id = 0;
                foreach (var item in entryData)
                {
                    // An entry row without an Id becomes 0.
                    e_id = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(item, "Id", 0);
                    bizIds.Add(new Tuple<long, long>(i_id, e_id));
                }
                #endregion
            }
            else
            {
                bizIds.Add(new Tuple<long, long>(i_id, 0));
            }
            //打开查询
            ShowMRPOrderDSQueryForm(bizIds);

        }

        /// <summary>
        /// 打开需求追溯视图
        /// </summary>
        /// <param name="bizIds"></param>
        private void ShowMRPOrderDSQueryForm(List<Tuple<long, long>> bizIds)
        {
            // Catches a list whose selected rows all had non-numeric keys, and a bill whose entry
            // entity has no rows. The message is shown, but the caller's isRun stays true.
            if (ListUtils.IsEmpty(bizIds)
               )
            {
                View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775", SubSystemType.MFG));
                return;
            }
            // The query form receives the bill's form id and the pairs as custom complex
            // parameters under these two keys.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "PLN_MRPOrderDSQuery";
            //入参
            param.CustomComplexParams.Add("BizFormIdForMRPOrderDSQuery", this.View.BillBusinessInfo.GetForm().Id);//单据实体对应的FormId
            param.CustomComplexParams.Add("BizIdsForMRPOrderDSQuery", bizIds);//单据内码&分录内码集合
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(param);
        }
    }

}
