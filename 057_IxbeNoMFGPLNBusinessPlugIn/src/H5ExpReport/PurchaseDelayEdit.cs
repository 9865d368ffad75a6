/*
 * Fills the FEntity grid of a purchase delay form with late or at-risk purchase rows. The header
 * filters are read from the model: days of delay, the comma-separated execution states, the key
 * item flag, the planner and the selected suppliers. They are passed to
 * PlanPlatForgaldeRoHelper.GetPurchaseDelayInfo, and the grid is rebuilt from its result. The grid
 * loads after data binding and again on each validated FREFRESH click. A bill number cell opens
 * the PUR_PurchaseOrder document read-only after a permission check, and changing FExecState
 * toggles the lock on FDaysToDelay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.H5ExpReport
{
    [Description("采购拖期")]
    public class PurchaseDelayEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// FREFRESH is matched after upper-casing the key. An invalid filter shows the joined
        /// messages and cancels the click without touching the grid.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            string key;
            if ((key = e.Key.ToUpperInvariant()) != null &&
                key == "FREFRESH")
            {
                var result = string.Empty;
                if (!this.OKVeryfy(out result))
                {
                    // 验证失败
                    View.ShowErrMessage(result, "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }

                this.BuildEntryData();
            }
        }

        /// <summary>
        /// <para>在界面数据绑定完成后</para>
        /// <para>[Service]</para>
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // No validation runs on this first load, so a blank FExecState is sent to the helper
            // as an empty list.
            this.BuildEntryData();
        }

        /// <summary>
        /// 检验设置数据
        /// </summary>
        private bool OKVeryfy(out string errorMsg)
        {
            // All checks are evaluated independently and their messages accumulate line by line;
            // the return value is false if any single check failed.
            bool result = true;
            errorMsg = "";
            var errorStr = new StringBuilder();

            // 拖期天数校验
            int daysToDelay = this.View.Model.GetValue<int>("FDaysToDelay", -1);
            if (daysToDelay < 0)
            {
                errorStr.AppendLine("拖期天数不可设置为负数");
                result = false;
            }

            // The days from the system date to DateTime.MaxValue form the largest delay accepted,
            // so a date offset from today by this many days stays representable.
            int dateLength = (DateTime.MaxValue - MFGServiceHelper.GetSysDate(this.Context)).Days;
            if (daysToDelay > dateLength)
            {
                errorStr.AppendLine("拖期天数超过最大时间范围");
                result = false;
            }

            string execState = this.View.Model.GetValue<string>("FExecState", -1);
            // This checks only for presence; parsing of the selected values happens in
            // BuildEntryData.
            if (string.IsNullOrWhiteSpace(execState))
            {
                errorStr.AppendLine("请选择执行状况");
                result = false;
            }

            errorMsg = errorStr.ToString();
            return result;
        }

        /// <summary>
        /// 构建分录数据
        /// </summary>
        private void BuildEntryData()
        {
            // 拖期天数
            int daysToDelay = this.View.Model.GetValue<int>("FDaysToDelay", -1);

            // 执行状况
            List<long> execStateIds = new List<long>();
            var execState = this.View.Model.GetValue<string>("FExecState", -1);
            // Commas are trimmed from the ends only: "3," becomes "3" and yields the single id 3,
            // while an item that is not numeric makes Convert.ToInt64 throw.
            execState = (execState ?? string.Empty).Trim(',');
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(execState))
            {
                var execStateArr = execState.Split(',').ToList();
                execStateIds = execStateArr.Select(i => Convert.ToInt64(i)).ToList();
            }

            // 是否关键件
            string isKeyItem = this.View.Model.GetValue<string>("FIsKeyItem", -1);

            // 计划员
            string planer = this.View.Model.GetValue<string>("FPlaner", -1);

            // 供应商
            var multiWorkshop = this.View.Model.GetValue<DynamicObjectCollection>("FMulSupplierIds", -1);
            // Each supplier row yields its MulSupplierIds_Id, and with no suppliers chosen the
            // list is empty.
            var supplierIds = multiWorkshop.Select(x => x.GetDynamicValue<Int64>("MulSupplierIds_Id")).ToList();

            // A null or empty result falls to the else branch, which empties the grid.
            var purchaseDelayInfo = PlanPlatForgaldeRoHelper.GetPurchaseDelayInfo(this.Context, execStateIds, daysToDelay, isKeyItem, planer, supplierIds);
            if (purchaseDelayInfo != null && !purchaseDelayInfo.IsEmpty())
            {
                int index = 1;
                var entity = this.View.BusinessInfo.GetEntity("FEntity");
                var entityRows = this.View.Model.GetEntityDataObject(entity);
                // The grid is emptied before filling, so repeated refreshes never duplicate rows.
                entityRows.Clear();
                this.Model.BeginIniti();

                // One system date is taken for the whole loop, so all rows share the same cutoff.
                System.DateTime today = MFGServiceHelper.GetSysDate(this.Context);

                foreach (var row in purchaseDelayInfo)
                {
                    var entryRow = new DynamicObject(entityRows.DynamicCollectionItemPropertyType);
                    // The query row's properties are copied in full into a row of the grid's own
                    // type; Seq, BillNo and ExecStates are then overwritten.
                    entryRow.CopyAllPropertyValues(row);

                    entryRow.SetDynamicObjectItemValue("Seq", index++);

                    // Bill number and line number are joined with a slash, e.g. "PO0005" and "1"
                    // become "PO0005/1".
                    entryRow.SetDynamicObjectItemValue("BillNo", string.Format("{0}/{1}", row.GetDynamicValue<string>("BillNo"), row.GetDynamicValue<string>("FSeq")));

                    System.DateTime deliveryDate = row.GetDynamicValue<System.DateTime>("DeliveryDate");

                    // A delivery date earlier than the system date marks the row "2"; on or after
                    // it marks "3".
                    if (deliveryDate < today)
                    {
                        entryRow.SetDynamicObjectItemValue("ExecStates", "2");  //紧急
                    }
                    else
                    {
                        entryRow.SetDynamicObjectItemValue("ExecStates", "3");  //警戒
                    }

                    entityRows.Add(entryRow);

                }
                this.Model.EndIniti();

                // Referenced base-data objects are loaded for the finished rows so that linked
                // fields show their data when the grid is redrawn.
                DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entity.DynamicObjectType, false);
                // 更新界面
                this.View.UpdateView("FEntity");
            }
            else
            {
                // 没有数据则清空
                var entity = this.View.BusinessInfo.GetEntity("FEntity");
                // Even with nothing returned, the previous rows are cleared so that no stale data
                // remains.
                var entityRows = this.View.Model.GetEntityDataObject(entity);
                entityRows.Clear();
                this.View.UpdateView("FEntity");
            }
        }

        /// <summary>
        /// 分录按钮单元格点击
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Clicks on any column other than FBillNo, or with a negative row index, do nothing.
            if (!StringUtils.EqualsIgnoreCase(e.FieldKey, "FBillNo"))
            {
                return;
            }

            if (e.Row < 0)
            {
                return;
            }


            var result = true;
            // Opening the purchase order requires the current user's right on PUR_PurchaseOrder
            // for the given permission item.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PUR_PurchaseOrder", "6e44119a58cb4a8e86f6c385e14a17ad");

            if (!result)
            {
                this.View.ShowMessage("当前用户没有采购订单的查看权限！", MessageBoxType.Notice);
                return;
            }

            string targetFormId = "PUR_PurchaseOrder";
            var targetFormMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, targetFormId, true);

            // FPurId on the clicked row supplies the primary key, and the order opens in view
            // status.
            var keyValue = Model.GetValue("FPurId", e.Row);

            var formParam = new BillShowParameter
            {
                FormId = targetFormId,
                PKey = keyValue.ToString(),
                Status = OperationStatus.VIEW
            };

            this.View.ShowForm(formParam);
        }

        /// <summary>
        /// 监听数据变化
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FExecState"))
            {
                // 如果选择了紧急，则将“拖期天数”字段设置为不可编辑；
                var execState = this.View.Model.GetValue<string>("FExecState", -1);
                // After commas are trimmed, only the exact value "2" (urgent) passes false; "2,3",
                // other values and null pass true.
                if (execState != null && execState.Trim(',') == "2")
                {
                    this.View.LockField("FDaysToDelay", false);
                }
                else
                {
                    this.View.LockField("FDaysToDelay", true);
                }
            }

        }


    }
}
