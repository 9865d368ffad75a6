using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 岗位图配置元数据
    /// </summary>
    [Serializable]
    public class OrgChartMetaData
    {
        /// <summary>
        /// Nothing is set here, so every string option starts as null rather than a default value.
        /// </summary>
        public OrgChartMetaData()
        {
        }

        /// <summary>
        /// 岗位图定义
        /// </summary>
        public string OrgChartXml { get; set; }
        /// <summary>
        /// 预览模式
        /// 0：设计模式    2：单据预览
        /// </summary>
        public string PreViewMode { get; set; }
        /// <summary>
        /// 展现方式
        /// 1：顶点起始
        /// 2：平铺
        /// 3：树
        /// </summary>
        public string ShowMode { get; set; }

        /// <summary>
        /// 显示深度
        /// </summary>
        public string ShowDepth { get; set; }
        /// <summary>
        /// Stored as a plain bool, unlike the string-typed switches around it.
        /// </summary>
        public bool ForbidExpanedEvent { get; set; }
        public string UpdateDeptNames { get; set; }
        public string UpdatePostName { get; set; }

        /// <summary>
        /// 领导头像
        /// </summary>
        public string LeaderPhoto { get; set; }
        /// <summary>
        /// A string-typed switch, like the other IsShow* members.
        /// </summary>
        public string IsShowPhoto { get; set; }
        /// <summary>
        /// 显示员工编码
        /// </summary>
        public string IsShowLeaderNo { get; set; }
        /// <summary>
        /// 显示员工名称
        /// </summary>
        public string IsShowLeaderName { get; set; }
        /// <summary>
        /// A string-typed switch, like the other IsShow* members.
        /// </summary>
        public string IsShowLeaderPost { get; set; }
        /// <summary>
        /// 显示员工头像
        /// </summary>
        public string IsShowLeaderPhoto { get; set; }

    }
}
