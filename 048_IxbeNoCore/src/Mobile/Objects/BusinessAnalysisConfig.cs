using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 经营情况分析的单据配置信息
    /// </summary>
    public class BusinessAnalysisConfig
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        public string BillName { get; set; }
        /// <summary>
        /// 应收账款区间
        /// </summary>
        public IList<string> ReceivableRange { get; set; }
        /// <summary>
        /// 报表统计时间范围，以月为单位，1代表一个月，2代表最近两个月
        /// </summary>
        public int TimeSpan { get; set; }
        /// <summary>
        /// 报表显示配置项
        /// </summary>
        public List<BusinessAnalysisReportConfigItem> ReportConfig { get; set; }

        /// <summary>
        /// 是否启用账簿
        /// </summary>
        public bool IsEnableAcctPolicy { get; set; }

        /// <summary>
        /// 选择账簿
        /// </summary>
        public long SelectedAcctPolicyId { get; set; }
    }

    /// <summary>
    /// The attribute applies to the class even though it sits above the doc comment.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 经营分析报表的配置信息
    /// </summary>
    public class BusinessAnalysisReportConfigItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BusinessAnalysisReportConfigItem(string key, string name, bool hasAuth,int group, bool isShow)
        {
            this.Authority = hasAuth;
            // Without the authority flag the group is forced to -1, whatever group was passed in.
            this.Group = hasAuth ? group : -1;
            this.Show = isShow;
            this.ReportKey = key;
            this.ReportName = name;
        }

        /// <summary>
        /// Leaves every property at its default: null strings, false flags and group 0. It lets a
        /// serializer create the object and then fill the properties.
        /// </summary>
        public BusinessAnalysisReportConfigItem()
        {
           
        }

        /// <summary>
        /// 报表唯一标识
        /// </summary>
        public string ReportKey { get; set; }

        /// <summary>
        /// 报表名称 
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// 是否显示报表
        /// </summary>
        public bool Show { get; set; }

        /// <summary>
        /// 是否有报表显示权限
        /// </summary>
        public bool Authority { get; set; }

        /// <summary>
        /// 报表审批优先级
        /// </summary>
        public int Group { get; set; }
    }

}
