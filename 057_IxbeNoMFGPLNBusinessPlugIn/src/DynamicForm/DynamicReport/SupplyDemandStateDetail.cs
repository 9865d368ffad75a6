/*
 * Shows a supply-demand detail grid and opens the source bill of a row. The rows and a target row
 * id arrive through the view session or, if absent there, through the form's custom parameters.
 * BeforeBindData picks them up and BindEntitys loads them into the FDetail grid. With no row id
 * the grid is exported at once; otherwise the matching row is focused and shaded. The oldRow and
 * isChangeColor fields are shared between BindEntitys and EntityRowClick so a click can restore
 * that shading. Double-clicking a row checks the user's view permission, plus a
 * customer-salesperson filter for sales orders, before the bill opens in a new tab.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System.ComponentModel;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport
{
    /// <summary>
    /// 供需状态表详细客户端插件
    /// </summary>
    [Description("供需状态表详细客户端插件")]
    public class SupplyDemandStateDetail : BaseControlRpt
    {
        /// <summary>
        /// 自定义参数
        /// </summary>
        private Dictionary<string, object> CustomerParams = new Dictionary<string, object>();
        /// <summary>
        /// Zero-based index of the row BindEntitys last shaded; -1 means no row is shaded, and
        /// EntityRowClick resets that row's color only while this is above -1.
        /// </summary>
        private int oldRow = -1;    //老的行索引
        /// <summary>            
        /// 是否改变颜色             
        /// </summary>      
        private bool isChangeColor = true;

        #region 重载基类

        #region 生命周期

        /// <summary>
        /// 初始化时获取前端传入的自定义参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The custom parameters are kept so BeforeBindData can fall back to them when the
            // session holds no detail data.
            base.OnInitialize(e);
            //获取自定义参数
            CustomerParams = e.Paramter.GetCustomParameters();
        }

        /// <summary>
        /// 重载绑定数据构建自控件时，绑定定制明细数据
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            object entityData = null;
            object rowId;
            List<DynamicObject> entryData = new List<DynamicObject>();
            string rowIdv = string.Empty;
            // A session value takes priority over the custom parameter and is removed once read,
            // so a later bind does not reuse it and falls back to the custom parameters instead.
            if (!View.Session.TryGetValue("SendToDetailInfo", out entityData))
            {
                //从平台属性取
                CustomerParams.TryGetValue("SendToDetailInfo", out entityData);
            }
            else
            {
                View.Session.Remove("SendToDetailInfo");
            }
            if (!View.Session.TryGetValue("SendToDetailRowId", out rowId))
            {
                //从平台属性取
                CustomerParams.TryGetValue("SendToDetailRowId", out rowId);
            }
            else
            {
                View.Session.Remove("SendToDetailRowId");
            }
            // Missing data leaves an empty list, and a missing row id leaves an empty string,
            // which makes BindEntitys export instead of highlighting.
            if (entityData != null)
            {
                entryData = entityData as List<DynamicObject>;
            }
            if (rowId != null)
            {
                rowIdv = (string)rowId;
            }
            //绑定明细
            BindEntitys(entryData, rowIdv);
        }

        /// <summary>
        /// 绑定数据完成时
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }

        /// <summary>
        /// 表格双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Double-clicking any row opens the bill that row refers to.
            ShowFormBill(e.Row);
        }

        /// <summary>
        /// 打开对应的订单
        /// </summary>
        /// <param name="row"></param>
        private void ShowFormBill(int row)
        {
            // The bill form id, owning organization and bill internal id are all read from the
            // clicked grid row.
            string formId = MFGBillUtil.GetValue<string>(this.View.Model, "FBillFormId", row);
            //判断是否有权限查看单据
            BusinessObject businessObj = new BusinessObject()
            {
                Id = formId
            };
            long org = MFGBillUtil.GetValue<long>(this.View.Model, "FBillOrgId", row);
            string interId = MFGBillUtil.GetValue<string>(this.View.Model, "FInterId", row);
            List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(this.View.Context, businessObj, "6e44119a58cb4a8e86f6c385e14a17ad");
            // An empty permitted-organization list always blocks. Otherwise only a positive org is
            // checked: with permitted orgs {100, 200}, org 300 is refused, while org 0 skips the
            // check and proceeds.
            if (orgIds.IsEmpty() || (org > 0 && !orgIds.Contains(org)))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG, new object[0]));
                return;
            }
            if (StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
            {
                //可销控制-客户销售员
                string saleControlFilter = SCGaldeRoHelperForBD.GetSaleControlFilter(this.Context, string.Empty, "1", "FCustId");
                // An empty filter means no sales control applies, so the order opens without the
                // extra query.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(saleControlFilter))
                {
                    long billId;
                    // A non-numeric interId leaves billId at 0, so the query looks for FID=0.
                    long.TryParse(interId, out billId);
                    QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
                    {
                        FormId = formId,
                        SelectItems = SelectorItemInfo.CreateItems(new string[] { "FID" }),
                        FilterClauseWihtKey = StringUtils.JoinFilterString(saleControlFilter, string.Format(" FID={0} ", billId), "AND")
                    };
                    DynamicObjectCollection billRows = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam, null);
                    // No matching row means the order is outside the user's allowed customers or
                    // salespersons, so a warning is shown and nothing opens.
                    if (ListUtils.IsEmpty(billRows))
                    {
                        string controlName = ResManager.LoadKDString("可销控制-客户销售员", "005130030003226", SubSystemType.SCM, new object[0]);
                        string message = string.Format("不满足【{0}】设置，无法打开目标单！", controlName);
                        this.View.ShowWarnningMessage(message);
                        return;
                    }
                }
            }
            BillShowParameter para = new BillShowParameter();
            para.FormId = formId;  //需要订单的业务对象标识
            para.PKey = interId;  //单据内码
            para.ParentPageId = this.View.PageId;
            // A fresh sequential GUID gives each opened bill its own page, so repeated
            // double-clicks open separate tabs rather than reusing one.
            para.PageId = SequentialGuid.NewGuid().ToString();
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            para.Status = OperationStatus.VIEW;
            para.CustomParams.Add("showbeforesave", "1");
            this.View.ShowForm(para);
        }

        /// <summary>
        /// 绑定明细
        /// </summary>
        /// <param name="entryData"></param>
        /// <param name="rowId"></param>
        protected virtual void BindEntitys(List<DynamicObject> entryData, string rowId)
        {
            // The grid is rebuilt from scratch. Each row gets Seq 1, 2, 3… in list order, and the
            // first row whose RowId matches rowId sets index to Seq - 1; for example, a match on
            // the third row gives index 2.
            Entity entity = this.View.BusinessInfo.GetEntity("FDetail");
            DynamicObjectCollection entitysObj = View.Model.GetEntityDataObject(entity);
            //先清空表
            entitysObj.Clear();
            // Rows are added between BeginIniti and EndIniti, and UpdateView afterwards pushes the
            // whole rebuilt entity to the grid in one refresh.
            Model.BeginIniti();
            int index = -1;
            int seq = 1;
            foreach (DynamicObject entryRow in entryData)
            {
                entryRow.SetDynamicObjectItemValue("Seq", seq++);
                entitysObj.Add(entryRow);
                string rowIdv = entryRow.GetDynamicValue<string>("RowId", null);
                // The index == -1 check keeps the first match only, so later rows with the same
                // RowId are ignored.
                if (rowIdv.EqualsIgnoreCase(rowId) && index == -1)
                {
                    //定位到指定单据
                    index = entryRow.GetDynamicValue<int>("Seq", 0) - 1;
                }
            }
            View.Model.EndIniti();
            View.UpdateView("FDetail");
            // With no target row id the caller only wants the rows exported, so the export
            // operation runs and no focus or shading is applied.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowId))
            {
                //----如果没有传行索引进来，直接导出
                View.InvokeFormOperation("EntityExport");
                return;
            }
            //----设置出单据行的颜色变化
            if (index <= 0)
            {
                // Reached when no row matched (index -1) or the match is the first row (index 0);
                // focus and shading are then left as they are.
                return;
            }
            EntryGrid entryGrid = (this.View.GetControl("FDetail") as EntryGrid);
            entryGrid.SetFocusRowIndex(index);
            // Clearing the flag makes the next EntityRowClick skip restoring the shaded row once;
            // that handler then sets the flag back to true.
            isChangeColor = false;
            // When the target moves to a different row, the previously shaded row is reset to the
            // plain color before the new one is shaded.
            if (oldRow > -1 && oldRow != index)
            {
                var bgcoloroldRowKeyValue = new List<KeyValuePair<int, string>>();
                bgcoloroldRowKeyValue.Add(new KeyValuePair<int, string>(oldRow, "#EEEEEE"));
                entryGrid.SetRowBackcolor(bgcoloroldRowKeyValue);
            }
            oldRow = index;
            var bgcolorRowKeyValue = new List<KeyValuePair<int, string>>();
            bgcolorRowKeyValue.Add(new KeyValuePair<int, string>(index, "#A9A9A9"));
            entryGrid.SetRowBackcolor(bgcolorRowKeyValue);
        }

        /// <summary>
        /// 表格获取焦点时，如果不是当前行，则表格背景色恢复成默认色，要求低版本目前不激活表格时，背景色会变灰色
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            EntryGrid entryGrid = (this.View.GetControl("FDetail") as EntryGrid);
            // On a click after a bind, the shaded row returns to the plain color. oldRow is not
            // reset, so later clicks repaint the same row.
            if (oldRow > -1 && isChangeColor)
            {
                var bgcoloroldRowKeyValue = new List<KeyValuePair<int, string>>();
                bgcoloroldRowKeyValue.Add(new KeyValuePair<int, string>(oldRow, "#EEEEEE"));
                entryGrid.SetRowBackcolor(bgcoloroldRowKeyValue);
            }
            isChangeColor = true;

            // The selection summary is refreshed on every click, after the color handling.
            DetailSelectRowsTips(e.Key, e.Row);
        }
        /// <summary>
        /// 明细供需量汇总
        /// </summary>
        /// <param name="row"></param>
        private void DetailSelectRowsTips(string entityKey, int row)
        {
            // Only clicks in the FDetail grid produce a summary.
            if (!"FDetail".EqualsIgnoreCase(entityKey))
            {
                return;
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FDetail");
            DynamicObjectCollection entitys = View.Model.GetEntityDataObject(entity);
            int[] selectedIndexs = View.GetControl<EntryGrid>("FDetail").GetSelectedRows();
            // If nothing is selected, or any selected index falls outside the loaded rows, no
            // summary is built at all.
            if (ListUtils.IsEmpty(selectedIndexs) || selectedIndexs.Any(w => w < 0 || w >= entitys.Count))
            {
                return;
            }
            JSONArray showValue = new JSONArray();
            // 文本提示信息
            decimal totalBusinessQty = new decimal(0);
            // Sums BusinessQty over the selected rows; for example, rows holding 5 and 2.5 give
            // 7.5.
            foreach (int index in selectedIndexs)
            {
                var entity1 = entitys[index];
                var businessQty = entity1.GetDynamicValue<decimal>("BusinessQty", 0);
                totalBusinessQty += businessQty;
            }
            // A total of zero or less adds no entry, which leaves showValue empty, so no tip is
            // sent to the grid.
            if (totalBusinessQty > 0)
            {
                // 合计-供需量
                Field requestingQTYField = View.BusinessInfo.GetField("FBusinessQty");
                JSONObject requestingQTY = new JSONObject();
                // The caption uses the FBusinessQty field's name in the user's locale. The
                // "0.##########" format keeps up to ten decimals and drops trailing zeros, so
                // 7.5000 shows as "7.5".
                requestingQTY.Put("Caption", string.Format("{0}: ", requestingQTYField.Name[Context.UserLocale.LCID]));
                requestingQTY.Put("Value", totalBusinessQty.ToString("0.##########"));
                showValue.Add(requestingQTY);
            }
            if (!ListUtils.IsEmpty(showValue))
            {
                (this.View.GetControl("FDetail") as EntryGrid).SetSelectRowsTips(showValue);
            }
        }
        #endregion
        #endregion
    }
}
