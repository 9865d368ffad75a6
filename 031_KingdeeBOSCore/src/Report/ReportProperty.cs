/*
 * Holds the settings that shape how a dynamic report is built and read. The constructor sets the
 * defaults: virtual mode on, a table-type temp table, and new group summary and substitute-column
 * objects.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 动态账表属性实体对象
    /// </summary>
    [Serializable]
    public class ReportProperty
    {
        /// <summary>
        /// Default name of the row-number column that AbstractSysReportServicePlugIn uses to number
        /// and index its temp tables.
        /// </summary>
        private string _identityFieldName = "FIDENTITYID";

        private GroupSummaryInfo _groupSummaryInfo;

        /// <summary>
        /// VirtualMode defaults to true, so a newly created property sends GetData down the
        /// temporary table path. GroupSummaryInfoData and DspInsteadColumnsInfo are non-null after
        /// construction unless they are replaced.
        /// </summary>
        public ReportProperty()
        {
            VirtualMode = true;
            IsDefaultOnlyDspSumAndDetailData = false;
            _groupSummaryInfo = new GroupSummaryInfo();
            this.DspInsteadColumnsInfo = new DspInsteadColumnsInfo();
            TempTableType = BOSEnums.Enu_TempTableType.Table;
        }

        public string IdentityFieldName 
        {
            get { return _identityFieldName; }
            // Stored in upper case, so "fIdentityId" becomes "FIDENTITYID"; a null value throws
            // from ToUpperInvariant.
            set { _identityFieldName = value.ToUpperInvariant(); }
        }
        /// <summary>
        /// CreateTempTable writes DynamicFilterGroupbyString on this object, so it must not be set
        /// to null.
        /// </summary>
        public GroupSummaryInfo GroupSummaryInfoData 
        { 
            get{ return _groupSummaryInfo; }
            set{ _groupSummaryInfo = value; }
        }
        
        /// <summary>
        /// 为真时不使用查询库上下文进行查询
        /// </summary>
        public bool DisabledQueryContext { get; set; }

        /// <summary>
        /// 用户在过滤条件中不指定显示在报表上的列时，是否只显示汇总列，而不显示全部明细数据。
        /// </summary>
        public bool IsDefaultOnlyDspSumAndDetailData { get; set; }

        /// <summary>
        /// 是否是分组汇总
        /// </summary>
        public bool IsGroupSummary { get; set; }

        /// <summary>
        /// 是否根据UIDesign设计的列显示报表表头
        /// </summary>
        public bool IsUIDesignerColumns { get; set; }

        /// <summary>
        /// 简单账表设置为TRUE，指显示所有的列
        /// </summary>
        public bool SimpleAllCols { get; set; }

        /// <summary>
        /// 账表是否为虚表
        /// </summary>
        public bool VirtualMode { get; set; }

        /// <summary>
        /// 联查报表的标识符
        /// </summary>
        public string DetailReportId { get; set; }

        /// <summary>
        /// 联查单据id字段
        /// </summary>
        public string DetailReportFormIdFieldName { get; set; }

        /// <summary>
        /// 联查单据key字段
        /// </summary>
        public string BillKeyFieldName { get; set; }

        /// <summary>
        /// 联查单据类型字段
        /// </summary>
        public string BillTypeFieldName { get; set; }

        /// <summary>
        /// 联查单据主键字段
        /// </summary>
        public string PrimaryKeyFieldName { get; set; }

        /// <summary>
        /// 表对应的单据id字段
        /// </summary>
        public string FormIdFieldName { get; set; }

        /// <summary>
        /// 报表类型 允许返回移动式账表、普通账表
        /// </summary>
        public ReportType ReportType { get; set; }

        /// <summary>
        /// 联查明细账本的类型指移动式、普通
        /// </summary>
        public ReportType DetailReportType { get; set; }

        /// <summary>
        /// 报表名称
        /// </summary>
        public LocaleValue ReportName { get; set; }

        /// <summary>
        /// 精度控制字段列表
        /// </summary>
        public List<DecimalControlField> DecimalControlFieldList { get;set;}

        /// <summary>
        /// 替换字段信息列
        /// </summary>
        public DspInsteadColumnsInfo DspInsteadColumnsInfo { get; set; }

        /// <summary>
        /// 临时表创建的类别
        /// </summary>
        public BOSEnums.Enu_TempTableType TempTableType { get; set; }

        private bool _IsGrouping;

        /// <summary>
        /// CreateTempTable clears this before building group summaries. When it is true, summary
        /// queries keep only rows whose grouping field equals -1.
        /// </summary>
        public bool IsGrouping
        {
            get { return _IsGrouping; }
            set { _IsGrouping = value; }
        }

        /// <summary>
        /// 列表（即GetList方法）行数为0时，是否继续取账表数据。
        /// </summary>
        public bool ContinueGetDataWhenNoListData { get; set; }

        /// <summary>
        /// 是否返回全部条件数据
        /// </summary>
        public bool IsReturnAllPageCondition { get; set; }

        /// <summary>
        /// 报表导出文件名称字段
        /// </summary>
        public string ReportExprotFileNameFieldName { get; set; }
    }
}
