/*
 * Base helpers for dynamic report plug-ins that work only through the inherited View and Context
 * and keep no state of their own between calls. Two methods show or hide controls in the report's
 * filter area, on entities keyed FSummary or FSSummary. GetDefaultcheme loads the user's
 * next-entry filter scheme into a FilterParameter. Other helpers build a range title, check a
 * permission item against the current form, and turn comma-separated bill status codes into
 * localized names.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport 
{
    /// <summary>
    /// 报表头部过滤区域字段的显示隐藏控制
    /// </summary>
    public class BaseControlRpt : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Only non-head fields on the FSummary entity with a PropertyName that does not contain
        /// "PCUST" are touched. A field listed in showFields takes that visibility, and a field
        /// listed only in alwaysJudgeFields is hidden; any other field keeps its current state.
        /// Example: showFields {FA:true}, alwaysJudgeFields [FA, FB] makes FA visible, hides FB and
        /// leaves FC unchanged.
        /// </summary>
        protected void ShowOrHideField(Dictionary<string, bool> showFields, List <string> alwaysJudgeFields)
        {
            // 过滤条件中是表体上的
            List<Kingdee.BOS.Core.Metadata.FieldElement.Field> filedList = this.View.BillBusinessInfo.GetFieldList();

            foreach (var filed in filedList)
            {
                if (!(filed.Entity is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity)
                    && filed.EntityKey.EqualsIgnoreCase("FSummary") // 过滤条件里面的
                    && !filed.PropertyName.IsNullOrEmpty() // 配置了它过滤字段
                    && !filed.PropertyName.Contains("PCUST")) // 不是老代码还需要特殊处理
                {
                    // A field with no control in this view is skipped instead of dereferencing
                    // null.
                    var control = this.View.GetControl(filed.Key);
                    if (control == null)
                        continue;
                    if (showFields.Keys.Contains(filed.Key))
                    {
                        control.Visible = showFields[filed.Key];
                    }
                    else if (alwaysJudgeFields.Contains(filed.Key)
                        && !showFields.Keys.Contains(filed.Key))
                    {
                        control.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Works like ShowOrHideField but on the FSSummary entity, and needs no separate list of
        /// fields to judge.
        /// </summary>
        protected void ShowOrHideSField(Dictionary<string, bool> showFields)
        {
            // An empty input changes no control at all. Unlike the code below, it does not hide
            // the FS fields.
            if (showFields.IsEmpty())
            {
                return;
            }
            Dictionary<string, bool> newShowFields = new Dictionary<string, bool>();
            // Only keys beginning with "FS" are kept. If none remain, the method returns before
            // touching any control.
            foreach (KeyValuePair<string, bool> item in showFields)
            {
                if (item.Key.StartsWith("FS"))
                {
                    newShowFields.Add(item.Key, item.Value);
                }
            }
            if (newShowFields.IsEmpty())
            {
                return;
            }
            // 过滤条件中是表体上的
            var filedList = this.View.BillBusinessInfo.GetFieldList();

            foreach (var filed in filedList)
            {
                if (!(filed.Entity is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity)
                    && filed.EntityKey.EqualsIgnoreCase("FSSummary") // 过滤条件里面的
                    && !filed.PropertyName.IsNullOrEmpty() // 配置了它过滤字段
                    && !filed.PropertyName.Contains("PCUST")) // 不是老代码还需要特殊处理
                {
                    var control = this.View.GetControl(filed.Key);
                    if (control == null)
                        continue;
                    // A listed field takes its given visibility, and every other field on this
                    // entity whose key starts with "FS" is hidden. So passing {FSA:true} shows FSA
                    // and hides all of its FS siblings.
                    if (newShowFields.Keys.Contains(filed.Key))
                    {
                        control.Visible = newShowFields[filed.Key];
                    }
                    else if (!newShowFields.Keys.Contains(filed.Key)
                        && filed.Key.StartsWith("FS"))
                    {
                        control.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// 获取默认过滤方案
        /// </summary>
        /// <param name="filterParam"></param>
        /// <returns></returns>
        protected bool GetDefaultcheme(string FormId, string FormFilterId, out FilterParameter FilterParam, out string defSchemeId)
        {
            // FilterParam is always a fresh object, so on a false result the caller gets an empty
            // parameter, not null.
            FilterParam = new FilterParameter();
            //取默认方案
            defSchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, FormId);
            if (!defSchemeId.IsNullOrEmptyOrWhiteSpace())
            {
                #region 查询方案内容
                FormMetadata schemeMetadata = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(this.Context, "BOS_FilterScheme");
                FormMetadata filterMetadata = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(this.Context, FormFilterId);
                // The scheme record is loaded from BOS_FilterScheme by id. FirstOrDefault yields
                // null when nothing is found, and that case falls through to false.
                DynamicObject schemeObj = BusinessDataServiceHelper.Load(Context, new object[1] { defSchemeId }, schemeMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (!schemeObj.IsNullOrEmpty())
                {
                    // A scheme whose name equals "Default Scheme" (case-insensitive) is treated as
                    // having no values, so the method returns false with FilterParam left empty.
                    if (StringUtils.EqualsIgnoreCase(Convert.ToString(schemeObj["FSchemeName"]), "Default Scheme")/*此方案为默认方案,给值为空*/)
                    {
                        return false;
                    }
                    FilterScheme _scheme = new FilterScheme(schemeObj);
                    // The scheme XML is first read into a SchemeEntity. Its CustomFilterSetting is
                    // then read against the filter form's BusinessInfo. OnlyDbProperty is false so
                    // properties not stored in the database are also bound, and the culture comes
                    // from the user's locale LCID.
                    SchemeEntity se = (SchemeEntity)new DcxmlSerializer(new PreInsertDataDcxmlBinder()).DeserializeFromString(_scheme.Scheme, null);
                    DcxmlBinder stringFilterModelBinder = new DynamicObjectDcxmlBinder(filterMetadata.BusinessInfo);
                    stringFilterModelBinder.OnlyDbProperty = false;
                    System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(this.Context.UserLocale.LCID);
                    stringFilterModelBinder.Culture = cultureInfo;
                    var fieldSerializer = new DcxmlSerializer(stringFilterModelBinder);
                    var customDy = (DynamicObject)fieldSerializer.DeserializeFromString(se.CustomFilterSetting, null);
                    if (!customDy.IsNullOrEmpty())
                    {
                        FilterParam.CustomFilter = customDy;
                        // ColumnSetting is a JSON array of objects. Only entries with "V" equal to
                        // 1 become columns, with both Key and FieldName taken from "F". Example:
                        // [{"F":"FQty","V":1},{"F":"FNote","V":0}] adds just FQty.
                        var fieldSetting = new JSONArray(se.ColumnSetting);
                        for (int i = 0; i < ((List<object>)fieldSetting).Count; i++)
                        {
                            var field = (Dictionary<string, object>)((List<object>)fieldSetting)[i];
                            var visible = DictionaryUtils.GetInt(field, "V");
                            if (visible == 1)
                            {
                                var column = new ColumnField();
                                column.Key = DictionaryUtils.GetString(field, "F");
                                column.FieldName = DictionaryUtils.GetString(field, "F");
                                FilterParam.ColumnInfo.Add(column);
                            }
                        }
                        // True is returned once the custom filter exists, even when no column is
                        // marked visible.
                        return true;

                    }
                }
                #endregion
            }
            return false;
        }

        /// <summary>
        /// 获取默认过滤方案
        /// </summary>
        /// <param name="filterParam"></param>
        /// <returns></returns>
        protected bool GetDefaultcheme(string FormId, string FormFilterId, out FilterParameter FilterParam)
        {
            // Convenience overload for callers that do not need the scheme id; it discards it.
            string defSchemeId = string.Empty;
            return GetDefaultcheme(FormId, FormFilterId, out FilterParam, out defSchemeId);
        }

        /// <summary>
        /// 返回范围
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleScope(string from, string to)
        {
            string resutl = string.Empty;
            // Neither argument may be null, since Length is read directly. Examples: ("A","B")
            // gives "A--B", ("A","") gives "A--", ("","B") gives "--B", and two empty strings give
            // the localized "全部" text.
            if (from.Length > 0 && to.Length > 0)
            {
                resutl = string.Format("{0}--{1}", from, to);
            }
            else if (from.Length > 0)
            {
                resutl = string.Format("{0}--", from);
            }
            else if (to.Length > 0)
            {
                resutl = string.Format("--{0}", to);
            }
            else
            {
                resutl = ResManager.LoadKDString("全部", "015103000002492", SubSystemType.PLN, new object[0]);
            }
            return resutl;
        }


        /// <summary>
        /// 权限检查
        /// </summary>
        /// <param name="View"></param>
        /// <param name="primissonItemId"></param>
        protected bool ValidatePermission(string prmissionItemId)
        {
            // The starting true is always replaced by the check's result for the current form's id
            // and the given permission item.
            bool hasPermission = true;
            //权限检验
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, prmissionItemId);
            return hasPermission;
        }

        /// <summary>
        /// 单据状态返回
        /// </summary>
        /// <param name="billStatus"></param>
        /// <returns></returns>
        protected string GetBillStatusName(string billStatus)
        {
            var statusList = new List<string>();
            // Codes are matched exactly with no trimming, so "A, C" keeps only A. Unknown codes
            // and empty pieces are dropped, order follows the input, and repeats are kept.
            var billstatuslist = billStatus.Split(',');
            if (billstatuslist.Length <= 0)
                return string.Empty;
            for (int i = 0; i < billstatuslist.Length; i++)
            {
                switch (billstatuslist[i])
                {
                    case "A":
                        statusList.Add(ResManager.LoadKDString("创建", "015115000003575", SubSystemType.PLN));
                        break;
                    case "B":
                        statusList.Add(ResManager.LoadKDString("审核中", "015115000003576", SubSystemType.PLN));
                        break;
                    case "D":
                        statusList.Add(ResManager.LoadKDString("重新审核", "015115000003577", SubSystemType.PLN));
                        break;
                    case "C":
                        statusList.Add(ResManager.LoadKDString("已审核", "015115000003578", SubSystemType.PLN));
                        break;
                    case "Z":
                        statusList.Add(ResManager.LoadKDString("暂存", "015115000003579", SubSystemType.PLN));
                        break;
                }
            }
            // Example: "A,C,X" joins the localized names for A and C as "创建,已审核". An empty input
            // yields an empty string.
            return string.Join(",", statusList);
        }
    }
}
