/*
 * Workbench card that shows the exception messages of MRP calculation bills. It keeps a cursor on
 * the current bill (number, date, creator and compute id). SetBillNo moves the cursor to a bill
 * found by number, or to one found by a direction code relative to the current bill. It then
 * copies the bill's header values into the form and rebuilds the FEntity rows from the exception
 * data. The buttons search by number, step to the previous or next bill, or open the adjustment
 * form for the current bill. The number field's lookup is replaced by a list of recent calculation
 * bills.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    [Description("计划工作台-待检查的例外信息-表单插件")]
    public class PlanWorkBenchH5_Exception : PlanWorkBenchH5_Base
    {
        /// <summary>
        /// Cursor state sent back to the helper when stepping between bills. Before the first
        /// successful load these hold their defaults (a default DateTime and null strings).
        /// </summary>
        private DateTime currentBillDate;
        private string currentBillNo;
        private string currentBillComputeId;
        private string currentBillUserName;

        /// <summary>
        /// Keys of the header fields that show the current bill.
        /// </summary>
        private string fMRPBillNo = "FMrpBillNo";
        private string fMRPBillExecuteDate = "FMrpBillExecuteDate";
        private string fMRPBillCreateUserName = "FMrpBillCreateUser";

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
        }
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Sends a setFocus action to the client after binding.
            this.View.AddAction("setFocus", "");
            // First load: direction 0 and no number, so the cursor is resolved from its current
            // (still default) values.
            this.SetBillNo();

            // These style settings come after binding and add to the inline styles set in
            // OnInitialize.
            this.View.GetControl("FPREBILLNO").InvokeControlMethod("SetContentCenter", 3);
            this.View.GetControl("FNEXTBILLNO").InvokeControlMethod("SetContentCenter", 3);
            this.View.GetControl("FNEXTBILLNO").SetCustomPropertyValue("style", 0x03);
            this.View.GetControl("FPREBILLNO").SetCustomPropertyValue("style", 0x03);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.View.GetControl("FPREBILLNO").InvokeControlMethod("setInlineStyleValue","font-size:18px;font-family:Microsoft YaHei;text-align:center;");
            this.View.GetControl("FNEXTBILLNO").InvokeControlMethod("setInlineStyleValue", "font-size:18px;font-family:Microsoft YaHei;text-align:center;");
            this.View.GetControl("FLabel").InvokeControlMethod("setInlineStyleValue", "color:#515967;font-family:Microsoft YaHei;text-align:center;");
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The key is compared case-sensitively here, unlike in ButtonClick, so only the exact
            // FMrpBillNo key matches.
            switch (e.FieldKey)
            {
                case "FMrpBillNo":
                    // Cancelling stops the standard lookup; the custom bill list is shown instead.
                    e.Cancel = true;
                    ShowMrpBilllist();
                    break;
            }
            
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNSEARCH":
                    // If the number field is blank, SetBillNo gets an empty number and takes the
                    // direction path with code 0, not the by-number path.
                    string billNo = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<string>(this.Model.GetValue(this.fMRPBillNo, 0), null);
                    this.SetBillNo(0, billNo);
                    break;
                case "FPREBILLNO":
                    //获取上一张单据
                    this.SetBillNo(1);
                    break;
                case "FNEXTBILLNO":
                    //获取下一张单据
                    this.SetBillNo(2);
                    break;
                case "FBTNHANDLE":
                    //处理例外信息
                    bool hasAuth = this.ValidatePermission("6e44119a58cb4a8e86f6c385e14a17ad", "PLN_ExpMsgAdjust");
                    if (hasAuth == false)
                    {
                        return;
                    }
                    // The adjustment form gets the current bill number and compute id. Both are
                    // null if no bill has been loaded yet.
                    this.ShowDynamicForm("PLN_ExpMsgAdjust", new JSONObject
                    {
                        //需要单据内码、单据编码、计划模式传到调整页面中
                        {
                            "WS_MRPBillNo",
                            this.currentBillNo
                        },
                        {
                            "WS_ComputeId",
                            this.currentBillComputeId
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// 获取最新的运算单，更改单据的标题
        /// </summary>
        private void SetBillNo(int directionType = 0, string billNo = "")
        {
            // Without this permission nothing is loaded, and the cursor, header and rows stay as
            // they were.
            bool hasAuth = this.ValidatePermission("6e44119a58cb4a8e86f6c385e14a17ad", "PLN_ExpMsgAdjust");
            if (hasAuth == false)
            {
                return;
            }
            JSONObject jsonObject;
            // In the by-number path, rows are cleared before the lookup. So if the number finds no
            // bill, the grid ends up empty while the header still shows the previous bill.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNo))
            {
                base.ClearEntityData("FEntity");
                jsonObject = PlanPlatForgaldeRoHelper.GetBillNo(this.View.Context, billNo);
            }
            else
            {
                // In the direction path, rows are cleared only when a bill is found. Stepping past
                // the first or last bill therefore keeps the current rows and header.
                jsonObject = PlanPlatForgaldeRoHelper.GetBillNo(this.View.Context, this.currentBillDate, this.currentBillNo, directionType);
                if (jsonObject.Count > 0)
                {
                    base.ClearEntityData("FEntity");
                }
            }
            if (jsonObject.Count > 0)
            {
                // The helper result is expected to hold BillNo, BillDate, UserName and FID; FID
                // becomes the compute id passed on to the adjustment form.
                this.currentBillNo = jsonObject["BillNo"].ToString();
                // If BillDate can't be converted, the cursor date falls back to the default
                // DateTime.
                this.currentBillDate = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DateTime>(jsonObject["BillDate"], default(DateTime));
                this.currentBillUserName = jsonObject["UserName"].ToString();
                this.currentBillComputeId = jsonObject["FID"].ToString();
                this.Model.SetValue(this.fMRPBillNo, this.currentBillNo);
                this.Model.SetValue(this.fMRPBillExecuteDate, this.currentBillDate);
                this.Model.SetValue(this.fMRPBillCreateUserName, this.currentBillUserName);
                // Each field is refreshed on its own after SetValue, so the client shows the new
                // header.
                this.View.UpdateView(this.fMRPBillExecuteDate);
                this.View.UpdateView(this.fMRPBillNo);
                this.View.UpdateView(this.fMRPBillCreateUserName);
                // This must come after the cursor fields are set, because SetEntryData reads
                // currentBillNo and currentBillComputeId.
                this.SetEntryData();
            }
        }

        /// <summary>
        /// 设置分录行数据
        /// </summary>
        private void SetEntryData()
        {
            List<DynamicObject> adjustExpDatasByBillNo = this.GetAdjustExpDatasByBillNo(this.currentBillNo, this.currentBillComputeId);
            this.FillData2Entity(adjustExpDatasByBillNo);
        }

        /// <summary>
        /// 根据编码获取调整例外信息的列表
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        private List<DynamicObject> GetAdjustExpDatasByBillNo(string billNo, string computeId)
        {
            // A blank number returns null, which FillData2Entity treats as no data and skips.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNo))
            {
                return null;
            }
            return PlanPlatForgaldeRoHelper.GetExpMsgAdjustDatasFillMsg(this.Context, billNo, computeId);
        }

        /// <summary>
        /// 填充数据到分录行
        /// </summary>
        /// <param name="datas"></param>
        private void FillData2Entity(List<DynamicObject> datas)
        {
            if (ListUtils.IsEmpty(datas))
            {
                return;
            }
            // Rows are appended to the existing Entity collection and not cleared here. Callers
            // rely on SetBillNo having emptied FEntity first, or rows from two bills would mix.
            DynamicObjectCollection dynamicValue = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(base.View.Model.DataObject, "Entity", null);
            foreach (DynamicObject item in datas)
            {
                dynamicValue.Add(item);
            }
            base.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 显示运算单列表
        /// </summary>
        private void ShowMrpBilllist()
        {
            // Limits the list to bills with status '3', a plan schema id above zero, no simulation
            // flag, and a compute date within the last seven days of the database server's clock.
            string filterAppend = "" + " AND FIsSimCal='0' ";
            string filter = string.Format(" FStatus='3' AND FPlanSchemaId>0 {0} AND FCOMPUTEDATE>=(GETDATE()-7) ", filterAppend);

            var showParam = new ListShowParameter();
            showParam.FormId = "PLN_MRPCALCBILL";

            if (!string.IsNullOrWhiteSpace(filter))
            {
                showParam.ListFilterParameter.Filter = filter;
            }
            showParam.ListType = 3;
            showParam.IsShowApproved = false;
            showParam.IsShowUsed = false;
            showParam.MultiSelect = false;
            // A single-select lookup, so the callback gets back a collection of selected rows.
            showParam.IsLookUp = true;
            showParam.IsIsolationOrg = false;
            showParam.IsShowQuickFilter = true;
            showParam.IsShowFilter = false;
            showParam.ParentPageId = this.View.PageId;
            // Picking a row loads that bill by its number, so the cursor, compute id and
            // exception rows all belong to the picked bill.
            this.View.ShowForm(showParam, (formResult) =>
            {
                object data = formResult.ReturnData;
                if (data is ListSelectedRowCollection) // 列表的选择行
                {
                    var rowCollection = data as ListSelectedRowCollection;
                    // Only the first selected row is used.
                    var selectedRow = rowCollection.FirstOrDefault();//暂时支持单选

                    if (selectedRow != null)
                    {
                        this.SetBillNo(0, selectedRow.BillNo);
                        // The number field is set to the picked number even when SetBillNo found
                        // no bill or returned because permission was denied.
                        this.Model.SetValue(this.fMRPBillNo, selectedRow.BillNo);
                    }
                }
            });
        }
    }
}
