/*
 * Checks that configured date fields on each bill, or on its entry or sub-entry row, fall on
 * production days of a work calendar. The calendar is the one linked to the record's department
 * or, failing that, to its main business organization. Validate loads the calendar setup tree
 * once, then for each data entity calls TryGetLinkCalId to get a calendar id and the field that
 * supplied it, loads that calendar's cached dates and tests each date with IsWorkCalDate. Failures
 * go through AddValidationErrors with code 1 when no calendar is linked and code 2 when dates miss
 * production days; GetEntityType decides whether the message names a row.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalDataView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// Validate throws if MainOrgFieldKey does not resolve to a field; a DepartmentFieldKey that
    /// does not resolve only skips the department lookup, and each ValidateDateFieldKeys entry is
    /// looked up on the form's business info.
    /// </summary>
    public class WorkCalendarValidator : AbstractMfgServiceValidator
    {
        //主业务组织key
        public string MainOrgFieldKey { get; set; }
        //部门key
        public string DepartmentFieldKey { get; set; }

        //需要校验的日期
        public string[] ValidateDateFieldKeys { get; set; }

        #region Override
        /// <summary>
        /// Problems are added to validateContext rather than thrown; the one exception comes from
        /// an unresolvable main organization field and is raised before any entity is examined.
        /// </summary>
        public override void Validate(Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, Kingdee.BOS.Core.Validation.ValidateContext validateContext, Kingdee.BOS.Context ctx)
        {
            if (dataEntities == null || dataEntities.Length <= 0)
                return;

            // Loaded once per call and shared by every entity's lookup in TryGetLinkCalId.
            WorkCalTreeData workCalTreeData = AppServiceContext.ENGService.CalendarService.GetWorkCalendarSetupTreeData(ctx, false, false);
            Field mainOrgField = validateContext.BusinessInfo.GetField(this.MainOrgFieldKey);
            // May be null; TryGetLinkCalId then goes straight to the organization, and messages
            // omit the department name.
            Field workshopField = validateContext.BusinessInfo.GetField(this.DepartmentFieldKey);
            if (mainOrgField == null)
                throw new KDBusinessException("KD-MFG-BAS-000005", Kingdee.BOS.Resource.ResManager.LoadKDString("日历校验时,必须传入单据的主业务组织字段!", "015064000002282", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]));
            // Computed once per call because EntityKey and the form are the same for every entity;
            // it only shapes the row prefix in messages.
            EntityType entityType = GetEntityType(validateContext);

            foreach (ExtendedDataEntity dataEntity in dataEntities)
            {
                DynamicObject billDataObject = GetBillDataObject(dataEntity);
                // The primary key as a string becomes the error's key, so each message is tied to
                // its bill.
                string strPkValue = Convert.ToString(billDataObject.DynamicObjectType.PrimaryKey.GetValue(billDataObject));
                //先获取不到对应的工作日历,不用处理,提示即可
                long lCalId = 0;
                long lGetCalSource =0;
                // With no calendar, code 1 is reported and the date checks are skipped, since
                // there is nothing to compare dates against; lGetCalSource stays 0 in that case.
                if (!TryGetLinkCalId(workCalTreeData, billDataObject, strPkValue, dataEntity, mainOrgField, workshopField, validateContext, out lCalId, out lGetCalSource))
                {
                    AddValidationErrors(validateContext, dataEntity, billDataObject, strPkValue, 1, null, Kingdee.BOS.Resource.ResManager.LoadKDString("工作日历", "015064000002283", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]), workshopField, mainOrgField,lGetCalSource,entityType);
                    continue;
                }
                //再根据日历获取所定义的日期
                CalendarCacheObject calendarCacheObject = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, lCalId, false);

                //再一个一个日期判断是否落在日历的日期里
                List<DateTimeField> errorFields = new List<DateTimeField>();
                foreach (string fieldKey in this.ValidateDateFieldKeys)
                {
                    var dateField = validateContext.BusinessInfo.GetField(fieldKey) as DateTimeField;
                    // Keys that do not resolve to a date-time field, or whose field sits on
                    // another entity than the one this validator runs on, are skipped, because the
                    // value is read from this data entity's own row.
                    if (dateField == null || !dateField.EntityKey.EqualsIgnoreCase(EntityKey))
                        continue;

                    // An empty date becomes DateTime.MinValue through GetValueOrDefault and is
                    // checked like any other date, so it fails unless the calendar holds a
                    // matching row for that day.
                    DateTime dtDate = dateField.DynamicProperty.GetValue<DateTime?>(dataEntity.DataEntity).GetValueOrDefault();
                    if (!IsWorkCalDate(dtDate, calendarCacheObject))
                    {
                        errorFields.Add(dateField);
                        continue;
                    }
                }
                
                //提示
                if (errorFields.Count > 0)
                    AddValidationErrors(validateContext, dataEntity, billDataObject, strPkValue, 2, errorFields, Kingdee.BOS.Resource.ResManager.LoadKDString("工作日历", "015064000002283", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), workshopField, mainOrgField,lGetCalSource,entityType);
            }

        }

        /// <summary>
        /// Department comes first and organization second, so a department with a calendar wins
        /// even when its organization has another one. lGetCalSource records 1 for department and 2
        /// for organization, which AddValidationErrors uses to name the source field. Returns false
        /// with both outputs 0 when neither yields a positive calendar id.
        /// </summary>
        private bool TryGetLinkCalId(WorkCalTreeData workCalTreeData, DynamicObject billDataObject, string strPkValue, Kingdee.BOS.Core.ExtendedDataEntity dataEntity, Field mainOrgField, Field workshopField, Kingdee.BOS.Core.Validation.ValidateContext validateContext, out long lCalId, out long lGetCalSource)
        {
            lCalId = 0; lGetCalSource = 0;
            //先关联找部门
            AbstractBaseDataView objectItem = null;
            long lWorkShopId = 0;
            if (workshopField != null)
            {
                // The department is read from the row being validated when that row carries the
                // field, and from the bill object only when that gives 0, so a nonzero row value
                // takes precedence.
                if (DataEntityExtend.IsHaveDynamicProperty(dataEntity.DataEntity, workshopField))
                {
                    lWorkShopId = DataEntityExtend.GetDynamicObjectItemValue<long>(dataEntity.DataEntity, workshopField, 0);
                }
                if (lWorkShopId == 0)
                {
                    lWorkShopId = DataEntityExtend.GetDynamicObjectItemValue<long>(billDataObject, workshopField, 0);
                }
                // An id of 0 is still looked up; only a found item with CalId above 0 counts as a
                // match.
                objectItem = workCalTreeData.FindObjectItem((long)lWorkShopId, 2);
                if (objectItem != null && objectItem.CalId > 0)
                {
                    lGetCalSource = 1;
                    lCalId = objectItem.CalId;
                    return true;
                }
            }

            //再关联去组织
            long lMainOrg = DataEntityExtend.GetDynamicObjectItemValue<long>(billDataObject, mainOrgField, 0);
            if (lMainOrg == 0)
                lMainOrg = DataEntityExtend.GetDynamicObjectItemValue<long>(dataEntity.DataEntity, mainOrgField, 0);
            objectItem = workCalTreeData.FindObjectItem((long)lMainOrg, 1);
            if (objectItem != null && objectItem.CalId > 0)
            {
                lGetCalSource = 2;
                lCalId = objectItem.CalId;
                return true;
            }
            return false;
        }

        /// <summary>
        /// errorCode 1 means no calendar was linked and errorFields is not used; 2 means the listed
        /// dates missed production days and lGetCalSource picks which field name to cite. Any other
        /// code adds nothing.
        /// </summary>
        private void AddValidationErrors(Kingdee.BOS.Core.Validation.ValidateContext validateContext, Kingdee.BOS.Core.ExtendedDataEntity dataEntity, DynamicObject billDataObject, string strPkValue, int errorCode, IEnumerable<DateTimeField> errorFields, string keyword, Field workshopField, Field mainOrgField,long lGetCalSource,EntityType entityType)
        {
            string strEntityExtInfo = string.Empty;
            string strBizOrgName = string.Empty;
            string strBillNo = dataEntity.BillNo;
            string strFormIdThis = validateContext.BusinessInfo.GetForm().Id;
            // The form's name for the user's locale, left empty when the locale has no entry; only
            // the longer message uses it.
            validateContext.BusinessInfo.GetForm().Name.TryGetValue(Context.UserLocale.LCID, out strBizOrgName);
            string strErrMsg = string.Empty;
             
            bool isNeedWorkOrderWorkCal = false;
            // For these two form ids the message is prefixed with the form name and bill number so
            // the user can tell which document failed.
            if (strFormIdThis.EqualsIgnoreCase("PRD_MO") || strFormIdThis.EqualsIgnoreCase("SUB_SUBREQORDER"))
            {
                isNeedWorkOrderWorkCal = true;
            }

            switch (entityType)
            {
                case EntityType.EntryEntity:
                    // RowIndex is zero-based, so the first entry row (RowIndex 0) is shown as row
                    // 1; bill-head entities get no row prefix.
                    strEntityExtInfo = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("单据体第{0}行，", "015064000015038", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]), dataEntity.RowIndex + 1);
                    break;
                case EntityType.SubEntryEntity:
                    strEntityExtInfo = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("子单据体第{0}行，", "015064000015039", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), dataEntity.SubRowIndex + 1);
                    break;
            }

            //未获取到工作日历
            switch (errorCode)
            {
                case 1:
                    if (isNeedWorkOrderWorkCal)
                    {
                        // Placeholders {4}{5} carry form name and bill number; {1}{2} become the
                        // department field name and a localized "and" only when a department field
                        // exists, so with none the text names just the main organization field.
                        strErrMsg = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("{4}{5}{0}{1}{2}{3}未配置工作日历信息！", "015064000015040", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), strEntityExtInfo, workshopField == null ? "" : workshopField.Name, workshopField == null ? "" :  Kingdee.BOS.Resource.ResManager.LoadKDString("和","015064000003223", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]), mainOrgField.Name, strBizOrgName, strBillNo);
                    }
                    else
                    {
                        strErrMsg = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("{0}{1}{2}{3}未配置工作日历信息！", "015064000015040", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), strEntityExtInfo, workshopField == null ? "" : workshopField.Name, workshopField == null ? "" : Kingdee.BOS.Resource.ResManager.LoadKDString("和","015064000003223", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]), mainOrgField.Name);
                    }
                    validateContext.AddError(
                        billDataObject, new ValidationErrorInfo(keyword, strPkValue, dataEntity.DataEntityIndex,
                        dataEntity.RowIndex, "WorkCalendarError", strErrMsg, keyword, ErrorLevel.Error));
                    break;
                case 2:
                    string strSourceName = "";
                    switch (lGetCalSource)
                    {
                        case 1:
                            // Source 1 is only set in TryGetLinkCalId after workshopField was
                            // found non-null.
                            strSourceName = workshopField.Name;
                            break;
                        case 2:
                            strSourceName = mainOrgField.Name;
                            break;
                    }
                    if (isNeedWorkOrderWorkCal)
                    {
                        // Failing field names are joined with commas, so fields named Start and
                        // End appear as "Start,End".
                        strErrMsg = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("{3}{4}{0}{1}没有落在{2}关联的工作日历的生产日上", "015064000015041", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]), strEntityExtInfo, string.Join(",", errorFields.Select(o => o.Name)), strSourceName, strBizOrgName, strBillNo);
                    }
                    else
                    {
                        strErrMsg = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("{0}{1}没有落在{2}关联的工作日历的生产日上", "015064000015041", Kingdee.BOS.Resource.SubSystemType.MFG,new object[0]), strEntityExtInfo, string.Join(",", errorFields.Select(o => o.Name)), strSourceName);
                    }
                    validateContext.AddError(
                          billDataObject, new ValidationErrorInfo(keyword, strPkValue, dataEntity.DataEntityIndex,
                          dataEntity.RowIndex, "WorkCalendarError", strErrMsg, keyword, ErrorLevel.Error));
                    break;
            }
        }

        /// <summary>
        /// Only the calendar day is compared because dtDate.Date drops the time, so 14:30 on a day
        /// is looked up as that day's midnight. A day counts as a production day only when the
        /// calendar has a row for it whose InterId is positive; a null cache or missing row returns
        /// false.
        /// </summary>
        private bool IsWorkCalDate(DateTime dtDate, CalendarCacheObject calendarCacheObject)
        {
            if (calendarCacheObject != null)
            {
                DynamicObject workCalDateRow = null;
                calendarCacheObject.TryGetDateEntityRow(dtDate.Date, out workCalDateRow);
                if (workCalDateRow != null)
                {
                    return ((WorkCalData)workCalDateRow).InterId > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取主对象类型
        /// </summary>
        /// <param name="validateContext"></param>
        /// <returns></returns>
        private EntityType GetEntityType(ValidateContext validateContext)
        {
            // A throwing base.GetEntity is caught and treated as the bill head, so an unresolvable
            // EntityKey still yields messages, just without a row prefix.
            Entity selfEntityObject = null;
            try
            {
                selfEntityObject = base.GetEntity(EntityKey, validateContext.BusinessInfo);
            }
            catch
            {
                return EntityType.BillHead;
            }
            
            // Entry is tested before sub-entry, and anything matching neither is treated as the
            // head.
            if (selfEntityObject as EntryEntity != null)
                return EntityType.EntryEntity;

            if (selfEntityObject as SubEntryEntity != null)
                return EntityType.SubEntryEntity;

            return EntityType.BillHead;
        }
        #endregion

        /// <summary>
        /// Used only to pick the row prefix in AddValidationErrors.
        /// </summary>
        private enum EntityType
        {
            BillHead,
            EntryEntity,
            SubEntryEntity
        }
    }
}
