using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using IxbeNo.Core.SCM.STK.SP;

namespace IxbeNo.Core.MFG.PRD.MO
{
    /// <summary>
    /// 选择BOM参数（用于关联BOM物料带出对应的BOM信息）
    /// </summary>
    [Serializable]
    public class SelBOMParamByMO
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SelBOMParamByMO()
        {
            // The expansion source defaults to "1" whenever a caller does not set it.
            this.BomExpandSource = "1";
        }

        /// <summary>
        /// 主控组织内码
        /// </summary>
        public long MainOrgId { get; set; }

        /// <summary>
        /// 物料清单表头动态对象
        /// </summary>
        /// <remarks>通过表头控制方案提供参数</remarks>
        public Dictionary<String, Object> BillHeadKeyValue { get; set; }

        /// <summary>
        /// 生产订单行对象（多个）
        /// </summary>
        public List<SimpleMoEntry> SpMoEntryLst { get; set; }

        /// <summary>
        /// 所有行对象
        /// </summary>
        public List<DynamicObject> ListSelRows { get; set; }

        /// <summary>
        /// 是否新增单据
        /// </summary>
        public Boolean IsNewBill { get; set; }


        /// <summary>
        /// 受托加工组织
        /// </summary>
        public long ENTrustOrgId { get; set; }

        /// <summary>
        /// 是否委外
        /// </summary>
        public Boolean IsEntrust { get; set; }

        /// <summary>
        /// 展开来源类型
        /// </summary>
        /// <remarks>
        /// 生产订单、领料单、生产投料单、生产退料单
        /// </remarks>
        public string BomExpandSource { get; set; }

        /// <summary>
        /// 来源数据
        /// </summary>
        public List<DynamicObject> sourceDatas { get; set; }

    }
}
