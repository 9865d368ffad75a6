/*
 * Holds the shared state of a subcontract material-preparation run in one serializable object:
 * form metadata for four forms, the model and PPBom data, demand-side and supply-side reserve
 * bills, an operation result, a computer id, a loss-formula setting and flags. The constructor
 * creates the supply-stock list and dictionary so callers can add to them without null checks;
 * every other member starts at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PrepareMtrl;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable]
    public class SUBPrepareMtrlOption
    {

        public FormMetadata PrepareMtrlCalMetaData { get; set; }

        public FormMetadata PrepareMtrlMetaData { get; set; }

        public FormMetadata PPBomMetadata { get; set; }

        public FormMetadata BillLinkMetadata { get; set; }

        public DynamicObject PrepareMtrlCalModelData { get; set; }

        public List<DynamicObject> PPBomDataEntities { get; set; }

        public DynamicObject PreparemtrlData { get; set; }

        public List<DynamicObject> DemandReseveBills { get; set; }

        public List<DynamicObject> SupplyResevedBills { get; set; }

        /// <summary>
        /// A public field rather than a property, and nothing here initializes it, so it stays null
        /// until a caller assigns it.
        /// </summary>
        public IDictionary<long, IGrouping<long, DynamicObject>> PPBomDataGroupByEntryId;

        public IOperationResult OperationResult { get; set; }

        public string ComputerId { get; set; }

        public Enu_ScrapRateType SysParaLossFormula { get; set; }

        public bool IsShare { get; set; }
        /// <summary>
        /// 供应仓库信息
        /// </summary>
        public List<string> SupplyStockScope { get; set; }
        /// <summary>
        /// 供应仓库信息
        /// </summary>
        public Dictionary<string, List<DynamicObject>> SupplyStockInSTK { get; set; }

        /// <summary>
        /// 阶次,分录标识，领料范围
        /// </summary>
        public Dictionary<long, List<PPBomEntryMatchingStkScope>>
            PPBomEntryMatchingStkScopeDct { get; set; }
        /// <summary>
        /// 是否异步执行
        /// </summary>
        public bool IsAsync { get; set; }

        /// <summary>
        /// 客户和供应商缓存
        /// </summary>
        public CustSupLoadProxy CustSupLoadProxy { get; set; }

        #region 构造函数，用于初始化
        /// <summary>
        /// SupplyStockScope and SupplyStockInSTK are the only collections created here; the other
        /// list and dictionary members stay null until assigned.
        /// </summary>
        public SUBPrepareMtrlOption()
        {
            this.SupplyStockInSTK = new Dictionary<string, List<DynamicObject>>();
            this.SupplyStockScope = new List<string>();
        }

       

        #endregion
    }
}
