using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    /// <summary>
    /// Options for releasing or occupying stock held against project numbers (MTO). Filter lists
    /// start empty and Option is pre-created.
    /// </summary>
    [Serializable]
    public class MTOINVOption
    {
        public MTOINVOption()
        {
            this.StockOrgIds = new List<long>();
            this.MtrlMasterIds = new List<long>();
            this.StockMasterIds = new List<long>();
            // Default 1 means release; set -1 to occupy. Other values are not given a meaning
            // here.
            this.ReleaseOrConvert = 1;
            // Starts as an empty collection so enumeration never meets null; MtoInvData is
            // separate and stays null until set.
            this.MtoInvDatas = new List<DynamicObject>();
            this.Option = OperateOption.Create();
        }

        /// <summary>
        /// 起始项目号
        /// </summary>
        public string BeginMtoNo { get; set; }

        /// <summary>
        /// 截至项目号
        /// </summary>
        public string EndMtoNo { get; set; }

        /// <summary>
        /// 组织
        /// </summary>
        public List<long> StockOrgIds { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public List<long> MtrlMasterIds { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public List<long> StockMasterIds { get; set; }

        /// <summary>
        /// 事项单元数据
        /// </summary>
        public FormMetadata MtoInvFormMetaData { get; set; }

        /// <summary>
        /// 事项单元
        /// </summary>
        public DynamicObject MtoInvData { get; set; }

        /// <summary>
        /// 事项单元
        /// </summary>
        public IEnumerable<DynamicObject> MtoInvDatas { get; set; }

        /// <summary>
        /// 取数ID
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 是否是空事项
        /// </summary>
        public bool IsNullMtoNo { get; set; }

        /// <summary>
        /// Flag carried through for the MTO stock conversion; nothing in this class reads it.
        /// </summary>
        public bool MTOINVCONBuildZZDB { get; set; }

        /// <summary>
        /// 1：释放事项库存量
        ///-1：占用事项库存量 
        /// </summary>
        public int ReleaseOrConvert { get; set; }

        /// <summary>
        /// 目标单据类型
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// MRP调用
        /// </summary>
        public bool IsFromMrpInvoke { get; set; }

        /// <summary>
        /// 是否选择库存载体
        /// </summary>
        public bool IsSelInvEntry { get; set; }

        /// <summary>
        /// 服务Option
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 是否包含MPS预测
        /// </summary>
        public bool IsMPSOnly { get; set; }
    }
}
