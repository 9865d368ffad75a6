/*
 * Helpers for the multi-line order scheduling form. GetMoFilter builds the SQL filter that picks
 * production order entries still open for scheduling, using the form's organization, its workshop
 * filter and the rows already loaded. ReBuildFields adds one text column per day to the line grid,
 * starting at currentDate, and records each day's column key in fieldNameOfDate. The rest covers
 * moving grid rows, recalculating finish dates by work calendar, checking a date against a
 * workshop or organization calendar, committing entries of networkCtrlResults, and permission and
 * organization checks that show a message and return false on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        private int colCount = 14;
        /// <summary>
        /// 当前日期
        /// </summary>
        private DateTime currentDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
        /// <summary>
        /// 日期对应的字段名
        /// </summary>
        private Dictionary<DateTime, string> fieldNameOfDate = new Dictionary<DateTime, string>();
        /// <summary>
        /// 关联的全部产线id
        /// </summary>
        List<long> allRelationLineIds = new List<long>();
        #region 基础方法
        /// <summary>
        /// 获取生产下达单选择条件
        /// </summary>
        /// <returns></returns>
        private string GetMoFilter()
        {
            // The organization id goes straight into the filter text, so a missing organization
            // (0) yields a filter that matches no organization.
            long prdOrgId = this.View.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id");
            // Null when the workshop filter is empty, which the IsEmpty check below treats as "no
            // workshop restriction".
            List<long> wrokshopIds = this.SplitBaseFilter("FWorkShopID");

            StringBuilder filter = new StringBuilder();
            filter.AppendLine($" FProductType='1' AND FISENABLESCHEDULE='1' AND FDocumentStatus = 'C' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus in ('2','4','3')   AND FPRDORGID = {prdOrgId} ");
            if (!ListUtils.IsEmpty(wrokshopIds))
            {
                filter.AppendLine($" AND FWorkShopID in ('{string.Join("','", wrokshopIds)}') ");
            }
            else
            {
                // With no workshops chosen, every entry that has any workshop qualifies.
                filter.AppendLine($" AND FWorkShopID > 0 ");
            }
            //过滤掉已排完的分录
            filter.AppendLine($" AND FTreeEntity_FEntryId NOT IN ");
            // Keeps an entry only while its base quantity is above its summed scheduled quantity;
            // ISNULL turns a missing sum into 0, so an entry with no schedule yet and a positive
            // quantity still qualifies.
            filter.AppendLine($" (SELECT TMOE.FENTRYID FROM T_PRD_MOENTRY TMOE  ");
            filter.AppendLine($" INNER JOIN   T_PRD_MOENTRY_Q TMOEQ ON TMOE.FENTRYID=TMOEQ.FENTRYID   ");
            filter.AppendLine($"    WHERE TMOE.FBASEUNITQTY<= ISNULL(TMOEQ.FBASESCHEDULEDQTYSUM,0))  ");

            DynamicObjectCollection datas = this.View.Model.DataObject["MoSchedulingEntity"] as DynamicObjectCollection;
            List<long> moEntryIds = new List<long>();
            List<long> moIdsTem = new List<long>();
            if (!ListUtils.IsEmpty(datas))
            {
                // Ids of orders already on the scheduling grid; they are used below so those
                // orders are not hidden by their own network lock.
                moIdsTem = datas.Where(x => x.GetDynamicObjectItemValue<long>("MoId") > 0).Select(x => x.GetDynamicObjectItemValue<long>("MoId")).ToList();
                moEntryIds = datas.Where(x => x.GetDynamicObjectItemValue<long>("MoEntryId") > 0).Select(x => x.GetDynamicObjectItemValue<long>("MoEntryId")).ToList();
            }

            if (!ListUtils.IsEmpty(moEntryIds))
            {
                // Entries already on the grid are excluded so the same entry is not added twice.
                filter.AppendLine($" AND FTreeEntity_FEntryId NOT IN ({string.Join(",", moEntryIds) })");
            }

            // 检查生产订单网控
            List<string> moIds = MoBillSplitServiceHelper.GetMoNetworkCtrl(this.Context, "00505691-4363-a96d-11ea-1a3442bd7171");
            if (!ListUtils.IsEmpty(moIds))
            {
                if (!ListUtils.IsEmpty(moIdsTem))
                {
                    // Orders already loaded on the grid are dropped from the locked list before
                    // the NOT IN clause is built, so only orders locked and not on this grid are
                    // excluded.
                    moIdsTem.ForEach(x => moIds.Remove(x.ConvertTo<string>()));
                }
                if (!ListUtils.IsEmpty(moIds))
                {
                    // Added only when locked ids remain after that removal; otherwise the clause
                    // would read NOT IN ().
                    filter.AppendLine($" AND FID NOT IN ({string.Join(",", moIds)})");
                }
            }

            return filter.ToString();
        }
        /// <summary>
        /// 从基本信息页面中获取对应筛选条件的值
        /// </summary>
        /// <param name="filedKey"></param>
        /// <returns></returns>
        private List<long> SplitBaseFilter(string filedKey)
        {
            var workShopIds = new List<long>();
            var baseFilter = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, filedKey);
            if (ListUtils.IsEmpty(baseFilter))
            {
                // Returns null rather than an empty list, so callers must allow for null.
                return null;
            }
            // Each row's WorkShopID_Id value is read, whatever key was passed in.
            workShopIds.AddRange(baseFilter.Select(s => s.GetDynamicObjectItemValue<long>("WorkShopID_Id")));
            return workShopIds;
        }
        /// <summary>
        /// 是否有权执行接口
        /// </summary>
        private bool ValidatePermission()
        {
            bool validatePermission = true;
            // Checks the fixed permission item against the production order form, not against this
            // form.
            validatePermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!validatePermission)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG));
                validatePermission = false;
            }
            return validatePermission;
        }
        /// <summary>
        /// 清除网控接口
        /// </summary>
        /// <param name="needlearControlIds"></param>
        private void ClearNetWorkControl(List<string> needlearControlIds)
        {
            // Nothing to commit when either list is empty.
            if (ListUtils.IsEmpty(this.networkCtrlResults) || ListUtils.IsEmpty(needlearControlIds))
            {
                return;
            }
            // Only the stored network control results whose InterID is in the requested ids are
            // committed.
            var needClearControl = this.networkCtrlResults.Where(x => needlearControlIds.Contains(x.InterID)).ToList();

            MFGCommonUtil.DoCommitNetworkCtrl(this.View.Context, needClearControl);
            // 移除后面失败的网控 避免重复处理
            this.networkCtrlResults.RemoveAll(x => needClearControl.Contains(x));
        }
        /// <summary>
        /// 放单校验，生产组织必须有值
        /// </summary>
        /// <returns></returns>
        private bool ValidatePush()
        {
            // A value of 0 or less means no organization has been entered.
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            if (prdOrgId <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重建排产视图中的日期字段
        /// </summary>
        /// <param name="fieldCount"></param>
        private void ReBuildFields(int fieldCount)
        {
            // 按天插入日期列
            Entity entry = _currInfo.GetEntity("FLineEntity");
            //根据当前实体构造实体外观对象
            EntityAppearance entityAppearance = _currLayout.GetEntityAppearance("FLineEntity");
            // New columns are numbered after the entity's current field count, so tab order
            // follows the existing fields.
            int tabIndex = entry.Fields.Count;
            //确定需要显示计划时间段的开始时间
            DateTime tempCurrentDate = this.currentDate;
            Dictionary<int, string> dayOfWeekConvert = DayOfWeekConvert();
            // Cleared first because Dictionary.Add throws on a key that a previous rebuild already
            // added.
            this.fieldNameOfDate.Clear();
            for (int i = 1; i <= fieldCount; i++)
            {
                TextField fld = new TextField();
                fld.Key = string.Format("FDate{0}", i);
                // The caption is month/day with no year, so a range that crosses a month end
                // continues with the next month and day 1 on the following column.
                string dateStr = $"{tempCurrentDate.Month}/{tempCurrentDate.Day}";
                fld.Name = new LocaleValue(dateStr);
                fld.PropertyName = fld.Key;
                //动态字段的EntityKey与FieldKey必须与节点EntityKey、FieldKey一致
                fld.EntityKey = "FLineEntity";
                fld.Entity = entry;
                _currInfo.Add(fld);

                TextFieldAppearance fldap = new TextFieldAppearance();
                fldap.Key = fld.Key;
                fldap.Caption = fld.Name;
                fldap.EntityKey = fld.EntityKey;
                fldap.Width = new LocaleValue("100");
                fldap.LabelWidth = new LocaleValue("100");
                fldap.Tabindex = tabIndex + i;
                fldap.Field = fld;
                fldap.Locked = 3;
                _currLayout.Add(fldap);

                // Column FDate{i} holds the day currentDate plus (i - 1) days; for fieldCount 3
                // this maps currentDate, the next day and the day after to FDate1, FDate2 and
                // FDate3.
                fieldNameOfDate.Add(tempCurrentDate, string.Format("FDate{0}", i));
                tempCurrentDate = tempCurrentDate.AddDays(1);
            }
            EntryGrid entryGridCtrl = this.View.GetControl<EntryGrid>("FLineEntity");
            entryGridCtrl.SetAllowLayoutSetting(false);
            //得到实体分录对象
            EntityAppearance eityApp = _currLayout.GetEntityAppearance("FLineEntity");
            // The grid is rebuilt from the layout only after every date field has been added to
            // _currInfo and _currLayout.
            entryGridCtrl.CreateDyanmicList(eityApp);
        }
        /// <summary>
        /// 中英文星期对照 星期天是 0
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, string> DayOfWeekConvert()
        {
            return new Dictionary<int, string>
            {
                {0,ResManager.LoadKDString("日","0151515153530000013110",SubSystemType.MFG)},
                {1,ResManager.LoadKDString("一","0151515153530000013111",SubSystemType.MFG)},
                {2,ResManager.LoadKDString("二","0151515153530000013112",SubSystemType.MFG)},
                {3,ResManager.LoadKDString("三","0151515153530000013113",SubSystemType.MFG)},
                {4,ResManager.LoadKDString("四","0151515153530000013114",SubSystemType.MFG)},
                {5,ResManager.LoadKDString("五","0151515153530000013115",SubSystemType.MFG)},
                {6,ResManager.LoadKDString("六","0151515153530000013116",SubSystemType.MFG)}
            };
        }
        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="rowIndex"></param>
        private void MoveUp(string entityKey, int rowIndex)
        {
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity(entityKey);
            // 当前数据集
            DynamicObjectCollection rowData = this.View.Model.GetEntityDataObject(entity);

            if (rowIndex < 0 || rowIndex >= rowData.Count)
            {
                return;
            }
            // 当前行是第一行!不处理
            if (rowIndex == 0)
            {
                return;
            }
            DynamicObject currentRowData = rowData[rowIndex];
            this.View.Model.DeleteEntryRow(entityKey, rowIndex);
            // The row is deleted first and its data reinserted one place higher, which moves it
            // above the row that was previously at rowIndex - 1.
            this.View.Model.CreateNewEntryRow(entity, rowIndex - 1, currentRowData);

            // 设置序号，把 rowIndex 和 rowIndex-1 的序号值进行互换

            if (entity.SeqDynamicProperty != null)
            {
                // Sequence values are 1-based: for rowIndex 2 the moved row, now at index 1, gets
                // 2 and the row pushed down to index 2 gets 3.
                entity.SeqDynamicProperty.SetValue(rowData[rowIndex - 1], rowIndex);
                entity.SeqDynamicProperty.SetValue(rowData[rowIndex], rowIndex + 1);
            }
            this.View.UpdateView("FSeq", rowIndex);
            this.View.SetEntityFocusRow(entityKey, rowIndex - 1);
        }
        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="rowIndex"></param>
        private void MoveDown(string entityKey, int rowIndex)
        {
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity(entityKey);
            // 当前数据集
            DynamicObjectCollection rowData = this.View.Model.GetEntityDataObject(entity);

            if (rowIndex < 0 || rowIndex >= rowData.Count)
            {
                return;
            }
            //当前行是最后一行,不处理
            if (rowIndex == rowData.Count - 1)
            {
                return;
            }
            DynamicObject currentRowData = rowData[rowIndex];
            this.View.Model.DeleteEntryRow(entityKey, rowIndex);
            // The row is removed and reinserted one place lower, after the row that followed it.
            this.View.Model.CreateNewEntryRow(entity, rowIndex + 1, currentRowData);

            // 设置序号，把 rowIndex 和 rowIndex+1 的序号值进行互换

            if (entity.SeqDynamicProperty != null)
            {
                // For rowIndex 2 the row pushed up into index 2 gets sequence 3 and the moved row
                // at index 3 gets 4.
                entity.SeqDynamicProperty.SetValue(rowData[rowIndex], rowIndex + 1);
                entity.SeqDynamicProperty.SetValue(rowData[rowIndex + 1], rowIndex + 2);
            }
            this.View.UpdateView("FSeq", rowIndex);
            this.View.SetEntityFocusRow(entityKey, rowIndex + 1);
        }
        /// <summary>
        /// 重新计算排产日期(根据工作日历)
        /// </summary>
        /// <param name="ruleContext"></param>
        private void CalcDateWithCalendar(BOSActionExecuteContext ruleContext)
        {
            // The finish date is calculated forward from the new start date on the workshop's
            // department calendar, using organization, material and base plan quantity.
            FormBusinessService calcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context, new DateCalcByCalendarExpr()
            {
                DstDateFieldKey = "FPlanFinishDateNew",
                SrcDateFieldKey = "FPlanStartDatenew",
                IsForwardCalc = true,
                CalRefIdFieldKey = "FWorkShopID1",
                CalRefIdFieldType = Enu_CalendarOwnerLayerType.KdDepart,
                MainOrgFieldKey = "FPrdOrgId",
                MaterialFieldKey = "FMaterialId",
                BaseQtyFieldKey = "FBasePlanQty"
            });
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FMoSchedulingEntity");
            DynamicProperty seqDynamicProperty = entity.SeqDynamicProperty;
            foreach (var item in ruleContext.DataEntities)
            {
                if (item is DynamicObject)
                {
                    DynamicObject dynamicObject = item as DynamicObject;
                    int entryRowIndex = -1;
                    if (seqDynamicProperty != null)
                    {
                        // Sequence values are 1-based, so sequence 1 becomes row index 0; with no
                        // sequence property the index stays -1.
                        entryRowIndex = seqDynamicProperty.GetValue<int>(dynamicObject) - 1;
                    }
                    // Each row is calculated on its own; items that are not DynamicObject are
                    // skipped.
                    FormBusinessServiceUtil.InvokeService(ruleContext.View, ruleContext.RaiseEventSources, calcService, "FMoSchedulingEntity", item as DynamicObject, entryRowIndex);
                }

            }
        }
        #endregion


        #region 行为校验
        /// <summary>
        /// 直接安排生产日是否是工作日
        /// </summary>
        /// <param name="curDate"></param>
        /// <param name="sb"></param>
        /// <param name="workShopId"></param>
        /// <returns></returns>
        private bool IsWorkDay(DateTime curDate, out StringBuilder sb, long workShopId)
        {
            // A new builder is created on every call, so the caller only reads messages from this
            // check.
            sb = new StringBuilder();
            var calendar = CalendarServiceHelper.GetWorkCalendarData(this.Context, workShopId, Enu_CalendarOwnerLayerType.KdDepart);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(calendar))
            {
                // Falls back to the production organization's calendar when the workshop has none.
                var orgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id");
                if (orgId <= 0)
                {
                    // The message is added, but the organization lookup still runs with that id
                    // before the second empty check decides the result.
                    sb.AppendLine(ResManager.LoadKDString("车间工作日历为空并且获取不到组织！", "0151515153530000013083", SubSystemType.MFG));
                }
                calendar = CalendarServiceHelper.GetWorkCalendarData(this.Context, orgId, Enu_CalendarOwnerLayerType.KdOrgan);
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(calendar))
            {
                sb.AppendLine(ResManager.LoadKDString("未找到对应生产车间或生产组织的工作日历！", "015078000002320", SubSystemType.MFG));
                return false;
            }
            var workCal = (WorkCalCustomBillView)calendar;
            var workCalData = calendar.GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData");
            // Matches on exact DateTime equality, so curDate must carry the same time of day as
            // the calendar's Day values; only entries with InterId above 0 count.
            var wantSchDate = workCalData.Where(o => ((IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalDataView.WorkCalData)o).InterId > 0 && ((IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalDataView.WorkCalData)o).Day == curDate).FirstOrDefault();
            // A missing or unset ISWORKTIME reads as false, which makes the day a non-working day.
            var isWorkTime = wantSchDate.GetDynamicObjectItemValue<bool>("ISWORKTIME", false);
            if (!isWorkTime)
            {
                sb.AppendLine(ResManager.LoadKDString("排产日期必须落在生产车间或生产组织工作日历的生产日上！", "0151515153530000012893", SubSystemType.MFG));
            }
            return isWorkTime;
        }
        #endregion

        /// <summary>
        /// 查看生产订单单据类型设定的操作权限列表权限
        /// </summary>
        /// <param name="e"></param>
        private bool ValidateExPortPermission(BeforeDoOperationEventArgs e)
        {
            bool validatepermission = true;
            // Checks the permission item of the operation being run against this form's own id.
            validatepermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, e.Operation.FormOperation.PermissionItemId);
            if (!validatepermission)
            {
                // The operation name is shown in the current user's locale.
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("没有生产日排产的{0}权限！", "0151515153530000013117", SubSystemType.MFG), e.Operation.FormOperation.OperationName[this.View.Context.UserLocale.LCID]));
                validatepermission = false;
            }
            return validatepermission;
        }
    }
}
