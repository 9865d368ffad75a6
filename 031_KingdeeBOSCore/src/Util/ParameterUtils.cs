/*
 * Extension methods that read per-view option values from the view model's ParameterData dynamic
 * object, looked up by string field keys. Each reader first checks that the view, its Model, the
 * ParameterData and the named property exist, and returns a default when any of them is missing.
 * Most boolean readers go through the private GetParameterData overload, which converts with
 * Convert.ToBoolean. The integer readers and a few special cases repeat the same guard inline and
 * add their own fallback or clamping. Separate static helpers parse an export-settings JSON array
 * of key/value entries through GetValuebyKey, so they work without any view.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// Stateless apart from one static key string; every public member is either an extension on a
    /// view interface or a plain static parser, so callers need no particular call order.
    /// </summary>
    public static class ParameterUtils
    {
        /// <summary>
        /// Parameter key read by ZeroDisp; the report-side GetZeroNotDisp reads the same field name
        /// as a literal.
        /// </summary>
        private static string strFZERONOTDISP = "FZeroNotDisp";

        #region 单据表单参数处理

        /// <summary>
        /// 自动保存布局
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAutoSaveLayout(this IBillView view)
        {
            // Defaults to true when the parameter is absent, unlike most readers here, which
            // default to false.
            return GetParameterData(view, "FAutoSaveLayout", true);
        }
        /// <summary>
        /// 个性化
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetCustLayoutByView(this IBillView view)
        {
            return GetParameterData(view, "FCustLayoutByView", false);
        }
        /// <summary>
        /// 保存表头的列过虑
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetSaveGridFilter(this IBillView view)
        {
            return GetParameterData(view, "FSaveGridFilter", false);
        }
        /// <summary>
        /// 禁用自动过虑
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetForbidAutoList(this IBillView view)
        {
            return GetParameterData(view, "FForbidAutoList", false);
        }
        /// <summary>
        /// 禁用自动定位到第一行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetNavigateToFirstRow(this IBillView view)
        {
            return GetParameterData(view, "FNavigateToFirstRow", false);
        }
        /// <summary>
        /// 输入框聚焦全选参数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static int GetFocusSelectMode(this IBillView view)
        {
            // Zero means no focus-select mode; it is returned when the parameter is missing or
            // stored as an empty string.
            int value = 0;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FTextFocusSelectMode")
                && ObjectUtils.GetString(view.Model.ParameterData["FTextFocusSelectMode"]) != "")
            {
                // Conversion runs only after the string form was checked as non-empty, so an empty
                // stored value yields 0 instead of reaching Convert.ToInt32.
                value = Convert.ToInt32(view.Model.ParameterData["FTextFocusSelectMode"]);
            }
            return value;
        }
        /// <summary>
        /// 自动代入查询F8
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetF8AutoTakeKeyWordToQuick(this IBillView view)
        {
            return GetParameterData(view, "FF8AutoTakeKeywordToQuick", false);
        }

        #endregion 单据表单参数处理

        #region 列表表单参数处理

        /// <summary>
        /// 自动保存私有方案
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAutoSavePrivateSchemeOption(this IListView view)
        {
            return GetParameterData(view, "FAutoSavePrivateScheme", false);
        }
        /// <summary>
        /// 启动时不过虑
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetListFirstInNoQueryOption(this IListView view)
        {
            return GetParameterData(view, "FListFirstInNoQuery", false);
        }
        /// <summary>
        /// 左冻结
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static int GetPreForzenCols(this IListView view)
        {
            // Number of frozen columns on the left; the result is never negative.
            int value = 0;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FPreForzen"))
            {
                // Convert.ToInt32 turns a stored null into 0, and the next line clamps negatives,
                // so a stored -2 gives 0 and a stored 3 gives 3.
                value = Convert.ToInt32(view.Model.ParameterData["FPreForzen"]);
                value = value <= 0 ? 0 : value;
            }
            return value;
        }
        /// <summary>
        /// 右冻结
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static int GetForzenCols(this IListView view)
        {
            // Same guard and clamping as the left-frozen reader, but for the right-frozen count;
            // the report view has an identical overload.
            int value = 0;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FForzen"))
            {
                value = Convert.ToInt32(view.Model.ParameterData["FForzen"]);
                value = value <= 0 ? 0 : value;
            }
            return value;
        }
        /// <summary>
        /// 颜色差异
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAllowColorDiff(this IListView view)
        {
            return GetParameterData(view, "FColorDiff", false);
        }
        /// <summary>
        /// 合并单据头
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAllowMergeBillHeader(this IListView view)
        {
            // Starts as true, so a null view yields true.
            var value = true;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FMegerHeader"))
            {
                // Unboxes directly rather than converting, so the stored value must be a real
                // boolean; a string such as "true" would throw InvalidCastException here.
                value = (bool)view.Model.ParameterData["FMegerHeader"];
            }
            else if (view != null)
            {
                // When the view exists but the model, parameter data or key is missing, the
                // setting passed in the open parameters decides instead of a fixed default.
                value = view.OpenParameter.AllowMergeBillHeader;
            }
            return value;
        }

        /// <summary>
        /// 获取bill_export_user_info中的数据是否启用日期格式化
        /// </summary>
        /// <returns></returns>
        public static bool GetIsExportDateFormat(string exportUserInfo)
        {
            // A blank string or the bare "<Root />" marker counts as no export settings, and the
            // method returns false without parsing.
            if (!string.IsNullOrWhiteSpace(exportUserInfo) && exportUserInfo != "<Root />")
            {
                JSONArray jsonArray = new JSONArray(exportUserInfo);
                // Looks up the entry whose "key" is FIsExportDateFormat; an empty result means the
                // entry is absent or has no value.
                var isMergeHead = GetValuebyKey(jsonArray, "FIsExportDateFormat");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isMergeHead))
                {
                    // Convert.ToBoolean on the string value accepts only "True"/"False" in any
                    // case; e.g. "true" gives true.
                    return Convert.ToBoolean(isMergeHead);
                }
            }
            return false;
        }

        /// <summary>
        /// 合并分录
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAllowMergeBillEntryEntity(this IListView view)
        {
            return GetParameterData(view, "FMegerEntryEntity", false);
        }
        /// <summary>
        /// 空值不显示
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool ZeroDisp(this IListView view)
        {
            // Unlike the other readers, this one tolerates only a null ParameterData; the view and
            // its Model must be non-null.
            bool value = false;
            if (view.Model.ParameterData != null && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey(strFZERONOTDISP))
            {
                value = Convert.ToBoolean(view.Model.ParameterData[strFZERONOTDISP]);
            }
            return value;
        }
        /// <summary>
        /// 在查询过虑面配置中配置下个分录方案
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool CanUseNextEntryScheme(this IListView view)
        {
            return GetParameterData(view, "FIsShowFilter", false);
        }
        /// <summary>
        /// 显示列表条数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsDspListBillCount(this IListView view)
        {
            return GetParameterData(view, "FDspListBillCount", false);
        }
        /// <summary>
        /// 允许显示单据行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAllowDspSeq(this IListView view)
        {
            return GetParameterData(view, "FAllowDspSeq", false);
        }
        /// <summary>
        /// 是否支持F8弹出界面展示明细行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetF8AllowDspDetail(this IListView view)
        {
            // Detail display is allowed for every view that is not an F8 lookup list, including a
            // null view through short-circuiting. For an F8 lookup (IsLookUp set and ListType
            // F8Lookup) it is allowed only when the detail-to-F8 parameter exists and holds true,
            // which is unboxed directly as a boolean.
            return view == null
                || !view.OpenParameter.IsLookUp
                || view.OpenParameter.ListType != (int)ListType.F8Lookup
                || (view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey(KeyConst.FDSPDETAILTOF8_KEY)
                && (bool)view.Model.ParameterData[KeyConst.FDSPDETAILTOF8_KEY]);
        }
        /// <summary>
        /// 禁用自动查询F8
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetForbidAutoF8(this IListView view)
        {
            return GetParameterData(view, "FForbidAutoList2Filter", false);
        }
        /// <summary>
        /// 禁用刷新联动事件
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetForbidOpRefleshData(this IListView view)
        {
            return GetParameterData(view, "FForbidOpRefleshData", false);
        }
        /// <summary>
        /// 开启刷新清除用户选中的行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetOpClearSelectedRow(this IListView view)
        {
            return GetParameterData(view, "FOpClearSelectedRow", false);
        }

        /// <summary>
        /// 操作刷新列表时是否清除选中行
        /// <br/>
        /// 参数DsiableClearRowOps中以逗号分隔列出的操作不清除
        /// </summary>
        /// <param name="view"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public static bool IsClearSelectedRowOperation(this IDynamicFormView view,string operation)
        {
            // The parameter holds a comma-separated list of operation names for which selected
            // rows are kept after a refresh.
            var result = view.GetParameterData<string>("DsiableClearRowOps", string.Empty);
            // No configured list means every operation clears the selection.
            if (result.IsNullOrEmptyOrWhiteSpace()) return true;

            // Splitting does not trim, and Contains compares exactly and case-sensitively: with
            // "Save,Submit", "Submit" returns false, but with "Save, Submit" it does not match,
            // because the element is " Submit".
            var values = result.Split(',');
            if(values.Contains(operation)) return false;

            return true;
        }

        /// <summary>
        /// 过虑保存方案是否获取当前组织
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsFilterSchemeGetCurOrg(this IListView view)
        {
            // Without parameter data there is nothing to read, so the answer is false rather than
            // an exception.
            if (view == null ||
                view.Model == null ||
                view.Model.ParameterData == null)
            {
                return false;
            }

            if (view.OpenParameter != null)
            {
                // Miscellaneous lists and both F7 selection list types never take the current
                // organization, whatever the parameter says; a null OpenParameter skips this
                // check.
                if (view.OpenParameter.ListType == (int)ListType.MiscellaneousType ||
                    view.OpenParameter.ListType == (int)ListType.F7SingleSelect ||
                    view.OpenParameter.ListType == (int)ListType.F7MultiselectType)
                {
                    return false;
                }
            }

            bool value = false;
            if (view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FIsFilterSchemeGetCurOrg"))
            {
                value = Convert.ToBoolean(view.Model.ParameterData["FIsFilterSchemeGetCurOrg"]);
            }
            return value;
        }
        /// <summary>
        /// 自动保存默认方案
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsAutoSaveDefaultScheme(this IListView view)
        {
            // The key is spelled FAutoSaveDefsultScheme; lookups match it exactly as written.
            return GetParameterData(view, "FAutoSaveDefsultScheme", false);
        }
        /// <summary>
        /// 自动保存默认方案
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsAutoSaveDefaultScheme(this ISysReportView view)
        {
            // The report overload ignores its view and always reports true, so report views always
            // auto-save the default scheme.
            return true;
        }
        /// <summary>
        /// 打印预览标识
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsPrintPreviewSelectRow(this IListView view)
        {
            return GetParameterData(view, KeyConst.FISPRINTPREVIEWSELECTROW, false);
        }
        /// <summary>
        /// 启动时是否查询树大类节点的所有数据
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsQKFilterQueryAllData(this ITreeListView view)
        {
            return GetParameterData(view, "FQKFilterQueryAllData", false);
        }
        #endregion 列表表单参数处理

        #region 报表表单参数处理
        /// <summary>
        /// 是否单独输出报表
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetOnlyDSPGrid(this ISysReportView view)
        {
            return GetParameterData(view, "FOnlyDSPGrid", false);
        }
        /// <summary>
        /// 是否单表头显示
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetIsSingleHeader(this ISysReportView view)
        {
            return GetParameterData(view, "FIsEnableSingleHeader", false);
        }
        /// <summary>
        /// 零值显示为空
        /// </summary>
        /// <param name="view"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetZeroDispNull(this ISysReportView view, bool defaultValue = true)
        {
            // The caller may pass the default; when omitted and the parameter is absent, zero
            // values are shown as empty.
            return GetParameterData(view, "FZeroDispNull", defaultValue);
        }
        /// <summary>
        /// 允许显示行号
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetAllowDspSeq(this ISysReportView view)
        {
            return GetParameterData(view, "FAllowDspSeq", false);
        }
        /// <summary>
        /// 空值行不显示
        /// </summary>
        /// <param name="view"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetZeroNotDisp(this ISysReportView view, bool defaultValue = true)
        {
            // Reads the same FZeroNotDisp field as the list-side ZeroDisp, but defaults to true
            // when absent or when the view chain is null.
            return GetParameterData(view, "FZeroNotDisp", defaultValue);
        }
        /// <summary>
        /// 无小计行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetNoDspSubtotalRow(this ISysReportView view)
        {
            // Order of precedence: the stored parameter, then the report property when a model
            // exists, then false for a null view.
            bool value = false;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FNoDspSubTotalRow"))
            {
                // Direct unbox, so the stored value must be a boolean.
                value = (bool)view.Model.ParameterData["FNoDspSubTotalRow"];
            }
            else if (view != null && view.Model != null)
            {
                // Reached when the model exists but ParameterData is null or lacks the key; the
                // report's own default for showing only sum and detail data then decides.
                value = view.Model.ReportProperty.IsDefaultOnlyDspSumAndDetailData;
            }
            return value;
        }
        /// <summary>
        /// 无合计行
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetNoDspSumtotalRow(this ISysReportView view)
        {
            return GetParameterData(view, "FNoDspSumTotalRow", false);
        }
        /// <summary>
        /// 无数据页不显示
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetNotDspNoDataPage(this ISysReportView view)
        {
            return GetParameterData(view, "FNotDspNoDataPage", false);
        }
        /// <summary>
        /// 仅显示汇总数据
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetOnlyDspSumData(this ISysReportView view)
        {
            return GetParameterData(view, "FDspSumData", false);
        }
        /// <summary>
        /// 允许配置FKEY
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetCanUseNextEntryScheme(this ISysReportView view)
        {
            // Defaults to true for reports, while the list-side CanUseNextEntryScheme reads the
            // same FIsShowFilter key with a false default.
            return GetParameterData(view, "FIsShowFilter", true);
        }

        /// <summary>
        /// 右冻结
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static int GetForzenCols(this ISysReportView view)
        {
            int value = 0;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FForzen"))
            {
                value = Convert.ToInt32(view.Model.ParameterData["FForzen"]);
                value = value <= 0 ? 0 : value;
            }
            return value;
        }
        /// <summary>
        /// 左冻结
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static int GetPreForzenCols(this ISysReportView view)
        {
            int value = 0;
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FPreForzen"))
            {
                value = Convert.ToInt32(view.Model.ParameterData["FPreForzen"]);
                value = value <= 0 ? 0 : value;
            }
            return value;
        }
        #endregion

        #region 复制共用

        /// <summary>
        /// 是否异步粘贴
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        public static bool GetAsyncBlockPasting(this IDynamicFormView view, int rowCount = 0)
        {
            // The decision depends only on rowCount and the configured threshold, and the
            // comparison is strict: with a threshold of 500, pasting 500 rows stays synchronous
            // and 501 rows goes asynchronous. The default rowCount of 0 never triggers async mode
            // unless the threshold is negative.
            if (rowCount > KDConfiguration.Current.BlockAsyncMinCount)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 复制大数据区域时, 阻塞复制是否返回错误提示或限制复制
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetBlockPastingRetError(this IDynamicFormView view)
        {
            return GetParameterData(view, "FBlockPastingRetError", false);
        }
        #endregion



        #region 公共方法

        /// <summary>
        /// Generic reader: the stored object is cast straight to T, so the runtime type must
        /// already be T (or convertible by reference); no Convert-style coercion happens. Calls
        /// that pass a bool default bind to the non-generic overload below instead, because C#
        /// prefers a non-generic exact match.
        /// </summary>
        private static T GetParameterData<T>(this IDynamicFormView view, string key, T defaultValue = default)
        {
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey(key))
            {
                return (T)view.Model.ParameterData[key];
            }
            return defaultValue;
        }

        /// <summary>
        /// Boolean reader used by most members here. Convert.ToBoolean accepts a stored bool, a
        /// "True"/"False" string or a number (non-zero is true), and turns null into false; the
        /// default is returned only when something in the view/model/parameter chain or the key
        /// itself is missing.
        /// </summary>
        private static bool GetParameterData(this IDynamicFormView view, string key, bool defaultValue = false)
        {
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey(key))
            {
                return Convert.ToBoolean(view.Model.ParameterData[key]);
            }
            return defaultValue;
        }


        /// <summary>
        /// 在接口参数获取是否合并表头
        /// </summary>
        /// <param name="exportUserInfo">ext_exportUserInfo全称</param>
        /// <returns></returns>
        public static bool GetExportUserInfoIsMergeHead(string exportUserInfo)
        {
            // Starts as true, so export merges headers unless the settings explicitly say
            // otherwise; the other export readers default to false.
            bool value = true;
            if (!string.IsNullOrWhiteSpace(exportUserInfo) && exportUserInfo != "<Root />")
            {
                JSONArray jsonArray = new JSONArray(exportUserInfo);
                // The entry key here is "isMergeHead", with a lowercase first letter, unlike the
                // F-prefixed keys the sibling readers use.
                var isMergeHead = GetValuebyKey(jsonArray, "isMergeHead");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isMergeHead))
                {
                    value = Convert.ToBoolean(isMergeHead);
                }
            }
            return value;
        }

        /// <summary>
        /// 导出时是否要表达币别
        /// </summary>
        /// <param name="exportUserInfo">ext_exportUserInfo全称</param>
        /// <returns></returns>
        public static bool IsExportCurrencySymbol(string exportUserInfo)
        {
            // Same parse-and-lookup pattern as the date-format reader, for the
            // FIsExportCurrencySymbol entry, with false when it is absent.
            if (!string.IsNullOrWhiteSpace(exportUserInfo) && exportUserInfo != "<Root />")
            {
                JSONArray jsonArray = new JSONArray(exportUserInfo);
                var isMergeHead = GetValuebyKey(jsonArray, "FIsExportCurrencySymbol");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isMergeHead))
                {
                    return Convert.ToBoolean(isMergeHead);
                }
            }
            return false;
        }

        /// <summary>
        /// Linear search over the array for the first element whose "key" matches exactly. For
        /// example, [{"key":"isMergeHead","value":false}] with key "isMergeHead" returns "False" as
        /// converted by Object2String. Returns an empty string for a null array or when nothing
        /// matches.
        /// </summary>
        private static string GetValuebyKey(JSONArray jsonArray, string key)
        {
            string value = string.Empty;
            if (jsonArray == null)
            {
                return value;
            }

            for (int i = 0; i < jsonArray.Count; i++)
            {
                // Elements that are not Dictionary<string, object> are skipped; a dictionary
                // element must contain a "key" entry, because the Dictionary indexer throws
                // KeyNotFoundException otherwise.
                var Map = jsonArray[i] as Dictionary<string, object>;
                if (Map != null && Map["key"] != null && Map["key"].ToString() == key)
                {
                    value = ObjectUtils.Object2String(Map["value"]);
                    // The first match wins; later duplicates of the same key are ignored.
                    break;
                }
            }

            return value;
        }
        #endregion

        /// <summary>
        /// 是否显示电子签名
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool GetESignatureVisible(this IDynamicFormView view)
        {
            // The stored flag means hidden, so the result is its inverse. The signature is visible
            // unless FESignatureHidden exists and converts to true; a null view or a missing key
            // also gives visible.
            if (view != null
                && view.Model != null
                && view.Model.ParameterData != null
                && view.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FESignatureHidden")
                && Convert.ToBoolean(view.Model.ParameterData["FESignatureHidden"]))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否为十字分析表控件
        /// </summary>
        /// <param name="reportView"></param>
        /// <returns></returns>
        public static bool IsPivotControl(this ISysReportView reportView)
        {
            // True only for easy reports whose type is Cross; the view must be non-null because it
            // is dereferenced without a check.
            return reportView.IsEasyReport && reportView.EasyReportType == Report.EasyReport.EasyReportType.Cross;
        }

    }
}
