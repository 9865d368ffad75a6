/*
 * Drives the delivery-delay list: the header fields (delay days, execution states, key-item flag,
 * planner, customers) feed a query whose rows are copied into the FEntity grid, with sequence, a
 * combined order/row number, a state and a delay-day count computed here. The grid is rebuilt once
 * when the form binds its data and again on each valid FREFRESH click; the refresh is validated
 * first, but the bind-time build is not. Grid clicks use the row's FSaleId, FSaleEntryId, FBillNo
 * and FSaleOrg values to open either the sales order or the order schedule tracking form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.H5ExpReport
{
    [Description("交货拖期")]
    public class DeliveryDelayEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Only the FREFRESH key is handled; any other button falls through to the default
            // branch and returns after the base handler.
            base.ButtonClick(e);

            string a;

            switch (e.Key.ToUpperInvariant())
            {
                case "FREFRESH":
                    a = string.Empty;
                    // When validation fails, every collected message is shown in one notice and
                    // the click is cancelled, so the grid keeps its previous rows.
                    if (!this.OKVeryfy(out a))
                    {
                        base.View.ShowErrMessage(a, "", MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        this.BuildEntryData();
                        return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// 界面加载数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The grid is filled here without calling OKVeryfy, so the first build uses whatever
            // header values the form starts with.
            View.AddAction("setFocus", "");
            // 刷新逻辑
            this.BuildEntryData();
        }

        /// <summary>
        /// 输入校验（B承诺交货日期 - 当日的距离最大值 范围内）
        /// </summary>
        /// <returns>正确返回true 错误返回false</returns>
        private bool OKVeryfy(out string errorMsg)
        {
            // Every check runs even after one fails, and each failure adds its own line, so the
            // user sees all problems together.
            bool result = true;
            errorMsg = "";
            StringBuilder sbMsg = new StringBuilder();
            // 拖期天数不能为负数
            int daysDelay = MFGBillUtil.GetValue<int>(base.View.Model, "FDaysToDelay");
            if (daysDelay < 0)
            {
                sbMsg.AppendLine("拖期天数不可设置为负数");
                result = false;

            }
            // 拖期天数范围限制
            int diff = (DateTime.MaxValue - MFGServiceHelper.GetSysDate(this.Context)).Days;
            if (daysDelay > diff)
            {
                sbMsg.AppendLine("拖期天数超过最大时间范围");
                result = false;

            }
            string state = MFGBillUtil.GetValue<string>(base.View.Model, "FExecState");
            // FExecState is the only required field here; an empty or blank value fails.
            if (string.IsNullOrWhiteSpace(state))
            {
                sbMsg.AppendLine("请选择执行状况");
                result = false;
            }
            errorMsg =sbMsg.ToString();
            return result;
        }

        private void BuildEntryData()
        {
            // 指定天数
            int days = MFGBillUtil.GetValue<int>(base.View.Model, "FDaysToDelay");
            List<long> lstIds = new List<long>();

            // 执行状态
            string state = MFGBillUtil.GetValue<string>(base.View.Model, "FExecState");
            // Stray leading or trailing commas are removed before splitting, so ",2,3," becomes
            // "2,3" and then the ids 2 and 3. An empty state leaves lstIds empty.
            state = (state ?? string.Empty).Trim(',');
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(state))
            {
                List<string> lstIdStrs = state.Split(',').ToList();
                // Each part must be numeric: an empty part, as in "2,,3", or any other non-number
                // makes Convert.ToInt64 throw.
                lstIds = lstIdStrs.Select(i => Convert.ToInt64(i)).ToList();
            }

            // 是否关键物料
            var isKey = MFGBillUtil.GetValue<string>(base.View.Model, "FIsKeyItem");
            // 计划员
            var panner = MFGBillUtil.GetValue<string>(base.View.Model, "FPlaner");
            // 客户
            var lstCustomer = MFGBillUtil.GetValue<DynamicObjectCollection>(base.View.Model, "FMulCustomer");
            // Each selected customer gives its MulCustomer_Id, with 0 used when the value is
            // missing.
            var customerIds = lstCustomer.Select(x => x.GetDynamicValue<long>("MulCustomer_Id", 0)).ToList();
            // 获取数据
            DynamicObjectCollection lstData = PlanPlatForgaldeRoHelper.GetDeliveryDelayInfo(Context, lstIds, days, isKey, panner, customerIds);


            // A null or empty result goes to the else branch, which still clears the grid, so old
            // rows never stay behind after a refresh that finds nothing.
            if (lstData != null && !ListUtils.IsEmpty(lstData))
            {
                // 排序号
                int seq = 1;

                Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
                // The model's own entry collection is edited in place, so clearing and adding to
                // it changes the grid data directly.
                DynamicObjectCollection entryData = Model.GetEntityDataObject(entity);

                // 清空
                entryData.Clear();

                //强制通知控件数据初始化。回避动态控件数据扩展属性次序的问题
                Model.BeginIniti();
                // The same system-date snapshot is used for every row, so all rows' state and
                // delay days are measured against one moment.
                DateTime now = MFGServiceHelper.GetSysDate(this.Context);
                foreach (var item in lstData)
                {

                    DynamicObject dyEntry = new DynamicObject(entryData.DynamicCollectionItemPropertyType);
                    // The query row's values are copied first; the fields set after this overwrite
                    // the copied ones.
                    dyEntry.CopyAllPropertyValues(item);


                    // Sequence numbers start at 1 and go up by one for each row, in the order the
                    // query returned them.
                    dyEntry.SetDynamicObjectItemValue("Seq", seq++);
                    // 销售订单 = 单据编码 + “/” + 行号
                    dyEntry.SetDynamicObjectItemValue("BillNo", string.Format("{0}/{1}", item.GetDynamicValue<string>("BillNo"), item.GetDynamicValue<string>("FSeq")));

                    // 执行状况
                    DateTime deliveryDate = item.GetDynamicValue<DateTime>("DeliveryDate");
                    // A delivery date earlier than now marks the row as state "2"; a date equal to
                    // or after now gives state "3".
                    if (deliveryDate < now)
                    {
                        dyEntry.SetDynamicObjectItemValue("ExecStates", "2"); //已拖期
                    }
                    else
                    {
                        dyEntry.SetDynamicObjectItemValue("ExecStates", "3"); //正常
                    }

                    // 拖期天数
                    double diff = (now - deliveryDate).TotalDays;
                    // Part days round up: a delivery 1.25 days in the past gives 2, while a date
                    // now or in the future gives 0.
                    dyEntry.SetDynamicObjectItemValue("DelayDays", diff > 0 ? Math.Ceiling(diff) : 0);
                    // link
                    dyEntry.SetDynamicObjectItemValue("OrderScheduleTrack", ResManager.LoadKDString("去跟进", "0151515153521000030092", SubSystemType.MFG));
                    entryData.Add(dyEntry);
                }

                // Closes the initialisation begun before the loop; reference loading and the view
                // update run only after it.
                Model.EndIniti();

                // 加载参考字段(参考属性、基础资料特殊属性)
                DBServiceHelper.LoadReferenceObject(Context, entryData.ToArray(), entity.DynamicObjectType);

                // Without this refresh the client would not show the rebuilt rows.
                base.View.UpdateView("FEntity");
                return;
            }
            else
            {
                // 清空
                Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection entryData = Model.GetEntityDataObject(entity);
                entryData.Clear();
                base.View.UpdateView("FEntity");
            }
        }

        /// <summary>
        /// Opens the schedule tracking form when the tracking column is double-clicked, passing the
        /// row's entry id, bill number and sales org. Unlike EntryButtonCellClick, it passes
        /// FBillNo unchanged, including its "/row" suffix.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            if (StringUtils.EqualsIgnoreCase(e.ColKey, "FOrderScheduleTrack"))
            {
                DynamicFormShowParameter paramMutil = new DynamicFormShowParameter();
                paramMutil.FormId = "PRD_PROSCHEDULETRACK";
                paramMutil.ParentPageId = View.PageId;
                // The tracking form opens in a new main tab, with this form as its parent page.
                paramMutil.OpenStyle.ShowType = ShowType.MainNewTabPage;

                //用自定义参数传递行号的主键给跟踪表,并且注意是主键而非行内码
                long saleEntryId = MFGBillUtil.GetValue<long>(base.View.Model, "FSaleEntryId", e.Row);
                paramMutil.CustomComplexParams.Add("SaleEntryId", saleEntryId);
                string saleOrderNo = MFGBillUtil.GetValue<string>(base.View.Model, "FBillNo", e.Row);
                paramMutil.CustomComplexParams.Add("SaleOrderNo", saleOrderNo);
                long saleOrg = MFGBillUtil.GetValue<long>(base.View.Model, "FSaleOrg", e.Row);
                paramMutil.CustomComplexParams.Add("SaleOrg", saleOrg);
                View.ShowForm(paramMutil);
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            // 按钮超链接-跳转至销售订单执行跟踪表
            if (!StringUtils.EqualsIgnoreCase(e.FieldKey, "FBillNo") && !StringUtils.EqualsIgnoreCase(e.FieldKey, "FOrderScheduleTrack"))
                return;

            // A negative row index means no grid row was hit, so nothing opens.
            if (e.Row < 0)
                return;

            //如果是销售订单编号超链接
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FBillNo")) // 销售订单
            {

                bool auth = true;

                // The user must have this permission on SAL_SaleOrder before the order opens;
                // otherwise a notice is shown and the method returns.
                auth = MFGCommonUtil.AuthPermissionBeforeShowF7Form(base.View, "SAL_SaleOrder", "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!auth)
                {
                    base.View.ShowMessage("当前用户没有销售订单的查看权限！", MessageBoxType.Notice);
                    return;
                }

                string FormId = "SAL_SaleOrder";
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, FormId);
                // FSaleId from the clicked row becomes the primary key of the sales order, which
                // opens in view mode.
                object funOrDataObjID = base.Model.GetValue("FSaleId", e.Row);
                BillShowParameter billShowParameter = new BillShowParameter
                {
                    FormId = FormId,
                    PKey = funOrDataObjID.ToString(),
                    Status = OperationStatus.VIEW
                };
                base.View.ShowForm(billShowParameter);
            }

            //如果是订单执行跟踪表超链接
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FOrderScheduleTrack"))
            {
                DynamicFormShowParameter paramMutil = new DynamicFormShowParameter();
                paramMutil.FormId = "PRD_PROSCHEDULETRACK";
                paramMutil.ParentPageId = View.PageId;
                paramMutil.OpenStyle.ShowType = ShowType.MainNewTabPage;

                //用自定义参数传递行号的主键给跟踪表,并且注意是主键而非行内码
                long saleEntryId = MFGBillUtil.GetValue<long>(base.View.Model, "FSaleEntryId", e.Row);
                paramMutil.CustomComplexParams.Add("SaleEntryId", saleEntryId);
                string saleOrderNo = MFGBillUtil.GetValue<string>(base.View.Model, "FBillNo", e.Row);
                // Undoes the "bill/row" format built in BuildEntryData: "SO001/3" yields "SO001".
                // A value with no "/" is passed on whole.
                string[] saleOrderNos = saleOrderNo.Split(Convert.ToChar("/"));
                if (!ListUtils.IsEmpty(saleOrderNos))
                    saleOrderNo = saleOrderNos.FirstOrDefault();
                paramMutil.CustomComplexParams.Add("SaleOrderNo", saleOrderNo);
                long saleOrg = MFGBillUtil.GetValue<long>(base.View.Model, "FSaleOrg", e.Row);
                paramMutil.CustomComplexParams.Add("SaleOrg", saleOrg);
                View.ShowForm(paramMutil);
            }

        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            //执行状态
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FExecState"))
            {
                // The state is read again from the model, not from the event arguments, so the
                // check uses the value now stored there.
                string state = MFGBillUtil.GetValue<string>(base.View.Model, "FExecState");
                // Only state "2" (已拖期), whatever commas enclose it, unlocks the delay-day field;
                // any other value, including a multi-id list such as "2,3", locks it.
                if (state != null && state.Trim(',') == "2") // 已拖期
                {
                    // 锁定 可延长拖期天数
                    View.LockField("FDaysToDelay", false);
                }
                else
                {
                    // 解锁
                    View.LockField("FDaysToDelay", true);
                }
            }
        }

    }
}
