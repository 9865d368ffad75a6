using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 关账单创建参数类
    /// </summary>
    public class IOSCreateInnerParam
    {
        /// <summary>
        /// 账务体系
        /// </summary>
        public long AcctSysId { get; set; }

        /// <summary>
        /// 支持组织
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 查询业务单据开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 查询业务单据结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 关账操作临时表名称
        /// </summary>
        public string IOSBizDataTempTableName { get; set; }
        
    }
}
