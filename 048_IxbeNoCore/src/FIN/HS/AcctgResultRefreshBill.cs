using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.FIN.HS
{
    /// <summary>核算结果刷新单据</summary>
    [Serializable]
    public class AcctgResultRefreshBill
    {
        /// <summary>核算引擎单据来源</summary>
        public string BillFromId { get; set; }

        /// <summary>核算引擎单据ID</summary>
        public long BillId { get; set; }

        /// <summary>核算体系ID</summary>
        public long AcctgSysId { get; set; }

        /// <summary>业务组织ID</summary>
        public long OrgId { get; set; }

        /// <summary>核算政策ID</summary>
        public long AcctPolicyId { get; set; }

        /// <summary>核算组织本位币</summary>
        public long LocalCurrId { get; set; }

        /// <summary>汇率类型ID</summary>
        public long RateTypeID { get; set; }

        /// <summary>自定核算维度集合</summary>
        public Dictionary<string, DynamicObjectCollection> ProcessExpenses { get; set; }

        /// <summary>汇率</summary>
        public decimal Rate { get; set; }

        /// <summary>单据行信息</summary>
        public Dictionary<string, DynamicObjectCollection> EntryDatas { get; set; }

        /// <summary>是否使用默认核算体系</summary>
        public bool IsDefaultAcctgSystemID { get; set; }

        /// <summary>是否使用默认核算政策</summary>
        public bool IsDefaultAcctPolicyID { get; set; }
    }
}
