/*
 * Defines the parameter objects passed to report queries. RptParams carries the filter data, the
 * row range for chunked reads, several flags and a CustomParams map. Its getters read
 * parent-report filters and rows out of that map by fixed keys, and an extension method reads
 * pivot cell data the same way. FilterFieldInfo groups the filter, display and grouping field
 * lists, and ReportVchInfo describes a voucher detail lookup. MoveRptParams and TreeRptParams
 * derive from RptParams, and the tree one adds a current group ID.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Report
{
    public static class RptParamUtils
    {
        /// <summary>
        /// Because this is an extension method, it can be called on a null reference. It returns
        /// null when the params, the map or the key is missing, and the as cast also gives null
        /// when the stored value is not a JSONObject.
        /// </summary>
        public static JSONObject GetPivotGridCellData(this IRptParams rptPara)
        {
            if (rptPara != null && rptPara.CustomParams != null && rptPara.CustomParams.ContainsKey("PivotGridCellData"))
            {
                return rptPara.CustomParams["PivotGridCellData"] as JSONObject;
            }
            return null;
        }
    }

    /// <summary>
    /// 初始化报表凭证明细结果集
    /// </summary>
    [Serializable]
    public sealed class ReportVchInfo
    {
        /// <summary>
        /// 是否执行
        /// </summary>
        public bool IsSetData { get; set; }

        /// <summary>
        /// 帐薄ID
        /// </summary>
        public String AccBookId { get; set; }

        /// <summary>
        /// 帐薄字段名
        /// </summary>
        public String AccBookField { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public String BillFormId { get; set; }

        /// <summary>
        /// 单据ID字段名
        /// </summary>
        public String BillIdName { get; set; }

        /// <summary>
        /// 过滤或者快速查询待隐藏的字段
        /// </summary>
        public List<ColumnField> ShowHideFields { get; set; }
    }

    /// <summary>
    /// Collects the filter, display and group field lists for a report. The constructor creates
    /// each one empty so callers can add without null checks, and the display key-to-name map
    /// ignores case.
    /// </summary>
    [Serializable]
    public class FilterFieldInfo
    {
        public FilterFieldInfo()
        {
            FilterFieldList = new List<Field>();
            DspColumnFieldList = new List<Field>();
            DspColumnFieldKeyNameDic=new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            GroupFieldList = new List<Field>();
        }

        /// <summary>
        /// 过滤的字段集合
        /// </summary>
        public List<Field> FilterFieldList { get; set; }

        /// <summary>
        /// 需要显示的字段
        /// </summary>
        public List<Field> DspColumnFieldList { get; set; }

        /// <summary>
        /// 需要显示的字段-开发办动态添加
        /// </summary>
        public Dictionary<string,string> DspColumnFieldKeyNameDic { get; set; }

        /// <summary>
        /// 是否使用开发在动态表单设置的显示
        /// </summary>
        public bool UseDspColumnFieldKeyNameDic { get; set; }                
  
        /// <summary>
        /// 分组字段
        /// </summary>
        public List<Field> GroupFieldList { get; set; }        
    }

    /// <summary>
    /// 报表查询参数
    /// </summary>
    [Serializable]
    public class RptParams : IRptParams
    {
        public string FormId { get; set; }
        /// <summary>
        /// 过滤参数
        /// </summary>
        public DynamicObject ParameterData { get; set; }
        /// <summary>
        /// 取数进度
        /// </summary>
        public int CurrentPosition { get; set; }
        /// <summary>
        /// 统一过滤框架过滤参数
        /// </summary>
        public FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 临时表分块取数，起始行
        /// </summary>
        public int StartRow { get; set; }

        /// <summary>
        /// 临时表分块取数，终点行
        /// </summary>
        public int EndRow { get; set; }

        /// <summary>
        /// 是否刷新数据
        /// </summary>
        public bool IsRefresh { get; set; }


        /// <summary>
        /// 是否仅取数汇总行
        /// </summary>
        public bool IsOnlyQuerySumData { get; set; }

        /// <summary>
        /// 自定义参数集合
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }
               
        /// <summary>
        /// 过滤查询信息
        /// </summary>
        public FilterFieldInfo FilterFieldInfo { get; set; }

        /// <summary>
        /// 获取父报表的过滤字段以及父报表的过滤字段是使用统一过滤框架构造出来的，还是旧版本框架构造出来的
        /// </summary>
        /// <returns></returns>
        public FilterParameter GetParentReportFilter()
        {
            // Returns null when CustomParams is null, when the key is absent, or when its value is
            // null. Any other value is cast directly, so a value of another type throws
            // InvalidCastException.
            if (this.CustomParams != null)
            {
                object rptFilterParamter;
                this.CustomParams.TryGetValue(KeyConst.PARENTREPORTFILTER_KEY, out rptFilterParamter);
                if (rptFilterParamter != null)
                {
                    return (FilterParameter)rptFilterParamter;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取报表获取最底层报表的过滤参数，并且最初以何种方式进行打开的
        /// </summary>
        /// <returns></returns>
        public FilterParameter GetFirstParentReportFilter()
        {
            // Uses the same lookup rules as GetParentReportFilter, but reads the first-parent
            // filter key.
            if (this.CustomParams != null)
            {
                object rptFilterParamter;
                this.CustomParams.TryGetValue(KeyConst.FIRSTPARENTREPORTFILTER_KEY, out rptFilterParamter);
                if (rptFilterParamter != null)
                {
                    return (FilterParameter)rptFilterParamter;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when CustomParams itself is null but an empty map when only the key is
        /// missing, so callers must handle both results. A stored value of another type throws on
        /// the cast.
        /// </summary>
        public Dictionary<string, object> GetParentReportCurrentRow()
        {
            if (this.CustomParams != null)
            {
                object rptParamter = null;
                this.CustomParams.TryGetValue(KeyConst.PARENTREPORTCURRENTROW_KEY, out rptParamter);
                return (Dictionary<string, object>)rptParamter ?? new Dictionary<string, object>();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike GetParentReportCurrentRow, this returns a new empty map both when CustomParams is
        /// null and when the key is missing, so the result is never null.
        /// </summary>
        public Dictionary<string, object> GetParentReportCurrentConditionData()
        {
            if (this.CustomParams != null)
            {
                object rptParamter = null;
                this.CustomParams.TryGetValue(KeyConst.CURRENTLISTCONDITIONDATA_KEY, out rptParamter);
                return (Dictionary<string, object>)rptParamter ?? new Dictionary<string, object>();
            }
            else
            {
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Creates CustomParams, FilterFieldInfo and BaseDataTempTable, so the getters above only
        /// see a null map if a caller later sets it to null. VchInfo, FilterParameter and
        /// ParameterData stay null, and CustomParams uses the default case-sensitive key comparer.
        /// </summary>
        public RptParams()
        {
            this.CustomParams = new Dictionary<string, object>();
            this.FilterFieldInfo=new FilterFieldInfo();
            this.IsOnlyQuerySumData = false;

            this.BaseDataTempTable = new List<BaseDataTempTable>();        // 创建基础资料过滤临时表参数
            this.UseMaxdop = false;
        }

        /// <summary>
        /// 基础资料过滤临时表参数
        /// </summary>
        public List<BaseDataTempTable> BaseDataTempTable { get; set; }

        /// <summary>
        /// 自定义汇总字段语句
        /// </summary>
        public string SumFilter { get; set; }

        /// <summary>
        /// 初始化报表凭证明细结果集
        /// </summary>
        public ReportVchInfo VchInfo { get; set; }

        /// <summary>
        /// 当前报表是否已经从MOVE报表界面执行查询和导出
        /// </summary>
        public bool IsMoveRptExport { get; set; }

        /// <summary>
        /// 导出时是否从缓存中读取数据
        /// </summary>
        public bool ExportFromCache { get; set; }

        /// <summary>
        /// 是否使用并行查询
        /// </summary>
        public bool UseMaxdop { get; set; }

        /// <summary>
        /// 是否显示进度条
        /// </summary>
        public bool IsShowProcess { get; set; }
    }

    /// <summary>
    /// Move类型报表查询参数
    /// </summary>
    [Serializable]
    public class MoveRptParams : RptParams
    {
        /// <summary>
        /// Adds nothing beyond the base constructor, so it starts with the same defaults as
        /// RptParams.
        /// </summary>
        public MoveRptParams() : base()
        {
        }
    }

    /// <summary>
    /// Tree类型报表查询参数
    /// </summary>
    [Serializable]
    public class TreeRptParams : RptParams
    {
        /// <summary>
        /// The only extra state of the tree report parameters; no constructor sets it, so it starts
        /// null.
        /// </summary>
        public string CurrentGroupID { get; set; }

        public TreeRptParams() : base()
        {
        }
    }    
}
