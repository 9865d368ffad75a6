/*
 * A list plugin for order cascade adjustments. When the FAdjBillInfo button cell is clicked, it
 * reads that row's adjustment entry id, queries the change form id and bill id stored on that
 * entry, and opens that bill read-only in a new main tab. Before an audit operation it also passes
 * the view and event args to MFGBillUtil.IsViewOnlyUser.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// 订单级联调整列表插件
    /// </summary>
    [Description("订单级联调整列表插件")]
    public class CascasdeAdjustList : AbstractMFGListPlugIn
    {
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Clicks on any other button field fall through with only the base handling.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAdjBillInfo"))
            {
                // The code treats e.Row as one greater than the index into the current page's
                // rows, so e.Row 3 reads CurrentPageRowsInfo[2].
                int rowIndex = e.Row - 1;
                var selectRow = this.ListView.CurrentPageRowsInfo[rowIndex];
                var rowDataEntity = (selectRow.DataRow as DynamicObjectDataRow).DynamicObject;
                string refInfo = Convert.ToString(rowDataEntity["FAdjBillInfo".ToUpper()]);
                // Empty or whitespace text means there is no linked bill, so the click does
                // nothing.
                if (!string.IsNullOrWhiteSpace(refInfo))
                {
                    Entity subEntity = this.View.BillBusinessInfo.GetEntity("FAdjEntity");
                    // 明细内码
                    string primaryKeyName = $"{subEntity.TableAlias}_FENTRYID";
                    long fEntryId = Convert.ToInt64(rowDataEntity[primaryKeyName]);
                    // The filter is written against the query builder's key form
                    // FAdjEntity_FEntryID, so it differs from the alias-based column read above.
                    string innerName = $"{"FAdjEntity"}_FEntryID";
                    QueryBuilderParemeter para = new QueryBuilderParemeter();
                    para.BusinessInfo = this.View.BillBusinessInfo;
                    para.SelectItems = SelectorItemInfo.CreateItems("FChangeFormId", "FChangeBillId");
                    para.FilterClauseWihtKey = $" {innerName} = @FENTRYID ";
                    List<SqlParam> paras = new List<SqlParam>()
                {
                    new SqlParam("@FENTRYID",KDDbType.Int64,fEntryId)
                };
                    var dyRefBillColl = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, para, paras);
                    // If no entry matches, no bill is opened. If several match, only the first is
                    // used.
                    if (!ListUtils.IsEmpty(dyRefBillColl))
                    {
                        var dyRefBill = dyRefBillColl.FirstOrDefault();
                        string refFormId = Convert.ToString(dyRefBill["FChangeFormId"]);
                        string refBillId = Convert.ToString(dyRefBill["FChangeBillId"]);
                        //打开单据
                        this.ShowBizBill(refFormId, refBillId);
                    }
                }
            }
        }

        /// <summary>
        /// 根据单据内码打开单据详情界面(采用连贯表单的模式打开)
        /// </summary>
        protected void ShowBizBill(string formId, object pkValue, Action<FormResult> action = null)
        {
            BillShowParameter parameter = new BillShowParameter();
            parameter.FormId = formId;
            // The bill opens in view status as a child of this list page. pkValue must be non-null
            // because ToString is called on it.
            parameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            parameter.Status = OperationStatus.VIEW;
            parameter.ParentPageId = this.View.PageId;
            parameter.PKey = pkValue.ToString();
            this.View.ShowForm(parameter, action);
        }



        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Only AUDIT is handled here. Other operations get only the base behavior.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "AUDIT":
                    // The return value of MFGBillUtil.IsViewOnlyUser is ignored, so any effect on
                    // the audit must come through e.
                    MFGBillUtil.IsViewOnlyUser(this.View, e);
                    break;          
            }
        }
    }
}
