/*
 * Fills the FEntity grid of a production delay form with late or at-risk production order rows.
 * The header filters are read from the model: days of delay, the comma-separated execution states,
 * the key item flag, the planner and the selected workshops. They are passed to
 * PlanPlatForgaldeRoHelper.GetProduceDelayInfo, and the grid is rebuilt from the rows it returns.
 * The grid loads once after data binding and again on each validated FREFRESH click. Clicking a
 * bill number cell opens the matching PRD_MO order read-only after a permission check. Changing
 * FExecState locks or unlocks FDaysToDelay.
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
    [Description("生产拖期")]
    public class ProduceDelayEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Only the FREFRESH key is handled, matched case-insensitively through the upper-cased
        /// key; other buttons reach the base only. Validation runs before any query, and on failure
        /// e.Cancel is set so the grid keeps its current rows.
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
            // The first load skips OKVeryfy, so an empty FExecState here reaches the query as an
            // empty state list.
            this.BuildEntryData();
        }

        /// <summary>
        /// 检验设置数据
        /// </summary>
        private bool OKVeryfy(out string errorMsg)
        {
            // Every check runs even after one fails, so several messages can come back together,
            // each on its own line; errorMsg is empty exactly when true is returned.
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

            // The upper bound is the number of whole days left between the system date and
            // DateTime.MaxValue, which keeps a delay counted from today inside the range DateTime
            // can hold.
            int dateLength = (DateTime.MaxValue - MFGServiceHelper.GetSysDate(this.Context)).Days;
            if (daysToDelay > dateLength)
            {
                errorStr.AppendLine("拖期天数超过最大时间范围");
                result = false;
            }

            string execState = this.View.Model.GetValue<string>("FExecState", -1);
            // This only requires that some state is selected; the values are parsed later in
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
            // Only leading and trailing commas are removed, so ",2,3," becomes "2,3" and splits
            // into 2 and 3; each remaining item must parse as Int64 or Convert.ToInt64 throws.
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

            // 加工车间
            var multiWorkshop = this.View.Model.GetValue<DynamicObjectCollection>("FMulWorkshopId", -1);
            // Each selected workshop row contributes its MulWorkshopId_Id, and no selection gives
            // an empty list.
            var workshopIds = multiWorkshop.Select(x => x.GetDynamicValue<Int64>("MulWorkshopId_Id")).ToList();

            var produceIssueLackInfo = PlanPlatForgaldeRoHelper.GetProduceDelayInfo(this.Context, execStateIds, daysToDelay, isKeyItem, planer, workshopIds);
            if (produceIssueLackInfo != null && !produceIssueLackInfo.IsEmpty())
            {
                int index = 1;
                var entity = this.View.BusinessInfo.GetEntity("FEntity");
                var entityRows = this.View.Model.GetEntityDataObject(entity);
                // Old rows are removed first so that a refresh replaces the grid instead of
                // appending to it.
                entityRows.Clear();
                this.Model.BeginIniti();
                // The system date is read once, so every row is classified against the same
                // moment.
                System.DateTime today = MFGServiceHelper.GetSysDate(this.Context);
                foreach (var row in produceIssueLackInfo)
                {
                    var entryRow = new DynamicObject(entityRows.DynamicCollectionItemPropertyType);
                    // The new row takes the grid's item type and copies every property of the
                    // query row; the fields set below then overwrite the copied values.
                    entryRow.CopyAllPropertyValues(row);

                    // Seq runs 1, 2, 3 in the order the helper returned the rows.
                    entryRow.SetDynamicObjectItemValue("Seq", index++);

                    // For example, BillNo "MO0001" with FSeq "2" is shown as "MO0001/2".
                    entryRow.SetDynamicObjectItemValue("BillNo", string.Format("{0}/{1}", row.GetDynamicValue<string>("BillNo"), row.GetDynamicValue<string>("FSeq")));

                    System.DateTime planFinishDate = row.GetDynamicValue<System.DateTime>("PlanFinishDate");

                    // This is a full DateTime comparison: a planned finish before today gives "2",
                    // and anything on or after today gives "3", so no other state is written.
                    if (planFinishDate < today)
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

                // Once all rows are added, their referenced base-data objects are loaded so that
                // linked fields can be displayed before the grid is redrawn.
                DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entity.DynamicObjectType, false);
                // 更新界面
                this.View.UpdateView("FEntity");
            }
            else
            {
                // 没有数据则清空
                var entity = this.View.BusinessInfo.GetEntity("FEntity");
                // An empty or null result still clears any rows left from an earlier query.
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
            // Only the FBillNo column opens a document; the Row check below also ignores clicks
            // that are not on a data row.
            if (!StringUtils.EqualsIgnoreCase(e.FieldKey, "FBillNo"))
            {
                return;
            }

            if (e.Row < 0)
            {
                return;
            }

            var result = true;
            // The user's right on PRD_MO is checked for the given permission item before anything
            // opens.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");

            if (!result)
            {
                this.View.ShowMessage("当前用户没有生产订单的查看权限！", MessageBoxType.Notice);
                return;
            }

            string targetFormId = "PRD_MO";
            var targetFormMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, targetFormId, true);

            // FMoId of the clicked row is the primary key of the order, which opens in view
            // status.
            var keyValue = Model.GetValue("FMoId", e.Row);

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

            // Reacts only to changes in the execution state field. The lock state of FDaysToDelay
            // is set only for the single value "2", whatever commas enclose it.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FExecState"))
            {
                // 如果选择了紧急，则将“拖期天数”字段设置为不可编辑；
                var execState = this.View.Model.GetValue<string>("FExecState", -1);
                if (execState != null && execState.Trim(',') == "2")
                {
                    this.View.LockField("FDaysToDelay", false);
                }
                else
                {
                    // Any other value, including null or several states such as "2,3", passes
                    // true.
                    this.View.LockField("FDaysToDelay", true);
                }
            }

        }


    }
}
