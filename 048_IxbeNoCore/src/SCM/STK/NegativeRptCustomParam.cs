using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 负库存报警自定义参数
    /// </summary>
    public class NegativeRptCustomParam
    {
        /// <summary>
        /// 预警ID
        /// </summary>
        public string NegativeWarnId;

        /// <summary>
        /// 计划任务Id
        /// </summary>
        public string ScheduleId;
        
        /// <summary>
        /// 预警字段
        /// </summary>
        public string WarnField;

        /// <summary>
        /// 库存组织ID
        /// </summary>
        public List<long> StockOrgId;

        /// <summary>
        /// 统计维度
        /// </summary>
        public string SumMode;

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterString;

        /// <summary>
        /// 库存组织范围
        /// </summary>
        public List<long> StockOrgIds;

        /// <summary>
        /// 日期类型
        /// </summary>
        public string DateRange;

        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime StartDate;

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime EndDate;

        /// <summary>
        /// 时间属性
        /// </summary>
        public string DateOrderType;

        /// <summary>
        /// 显示禁用物料
        /// </summary>
        public string ShowForbidMaterial;

        /// <summary>
        /// 按组织分页
        /// </summary>
        public string SplitPageByOrg;

        /// <summary>
        /// 按货主分页
        /// </summary>
        public string SplitPageByOwner;
    }
}
