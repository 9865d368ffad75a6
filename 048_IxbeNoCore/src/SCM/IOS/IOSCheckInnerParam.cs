using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 关账单方案校验参数类
    /// </summary>
    public class IOSCheckInnerParam
    {
        /// <summary>
        /// 账务体系
        /// </summary>
        public long AcctSysId { get; set; }

        /// <summary>
        /// 核算组织集合
        /// </summary>
        public List<long> AcctOrgIdList { get; set; }

        /// <summary>
        /// 业务组织集合
        /// </summary>
        public List<long> BizOrgIdList { get; set; }

        /// <summary>
        /// 支持组织
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 制单开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 制单结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
               
        /// <summary>
        /// 内部单据日期来源
        /// </summary>
        public string InnerDateSource { get; set; }

        /// <summary>
        /// 内部单据指定日期
        /// </summary>
        public DateTime SetInnerBillDate { get; set; }

        /// <summary>
        /// 内部单据批量创建的单据数量
        /// </summary>
        public int CreateInnerBillBach { get; set; }

        /// <summary>
        /// 内部交易的单据创建方式
        /// </summary>
        public bool IsParallelCreateInnerBill { get; set; }

        /// <summary>
        /// 是否取到生成的下游单据和上游单据的关联关系
        /// </summary>
        public bool IsGetCreateRelationData { get; set; }

        /// <summary>
        /// 关账操作临时表名称
        /// </summary>
        public string IOSBizDataTempTableName { get; set; }

        /// <summary>
        /// 操作全局唯一编码
        /// </summary>
        public string GId { get; set; }

        /// <summary>
        /// 业务单据扩展过滤条件
        /// </summary>
        public string ExtFilter { get; set; }

        /// <summary>
        /// 是否取业务单据
        /// </summary>
        public bool NotGetData { get; set; }

        /// <summary>
        /// 单据过滤方案ID
        /// </summary>
        public long BillFilterSchemeId { get; set; }

        /// <summary>
        /// 单据过滤方案体对象
        /// </summary>
        public Dictionary<string, List<IOSBillFilterSet>> DctBillExtFilter { get; set; }

        /// <summary>
        /// NotGetData is false by default, so business bills are fetched unless a caller turns this
        /// off.
        /// </summary>
        public IOSCheckInnerParam()
        {
            // Collections and date properties are not set here and stay null or default.
            this.NotGetData = false;
        }
    }
}
