/*
 * Base class for analysis data policies. Initialize stores the context, the analysis option and
 * the operate option, then fills PolicyDesc from the overridable GetPolicyDesc; after that,
 * callers run OnExecute and AfterExecute, which are hooks that do nothing here. Subclasses read
 * the stored values, so Initialize has to run first: an override that touches RDAOption before it
 * would find null. RLFieldNames and RLEFieldNames give two SQL select lists with the same aliases
 * in the same order, one over header rows of TRL and one over entry rows of TRLE.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
    public abstract class AbstractDataPolicy
    {
        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 分析参数
        /// </summary>
        protected ReserveDataAnalysisOption RDAOption { get; private set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        protected OperateOption Option { get; private set; }

        //非报表字段名----------------------------------------------------
        #region NotReportFieldNames

        /// <summary>
        /// 数据策略描述
        /// </summary>
        public string PolicyDesc { get; private set; }

        /// <summary>
        /// 分析明细行
        /// </summary>
        protected DynamicObjectCollection Entrys { get; private set; }

        /// <summary>
        /// 预留关系头字段
        /// </summary>
        protected string RLFieldNames
        {
            get
            {
                // Header rows expose the demand bill as FormId, BillNo, BillId and BillEId, with a
                // constant 0 in place of ReserveLinkEntryId.
                return @" TRL.FID AS ReserveLinkId, 0 AS ReserveLinkEntryId, 
TRL.FDEMANDFORMID AS FormId, TRL.FDEMANDBILLNO AS BillNo, TRL.FDEMANDINTERID AS BillId, TRL.FDEMANDENTRYID AS BillEId, 
TRL.FPARENTFORMID AS ParentFormId, TRL.FPARENTBILLNO AS ParentBillNo, TRL.FPARENTINTERID AS ParentInterId, TRL.FPARENTENTRYID AS ParentEntryId, 
TRL.FSRCFORMID AS SrcFormId, TRL.FSRCBILLNO AS SrcBillNo, TRL.FSRCINTERID AS SrcInterId, TRL.FSRCENTRYID AS SrcEntryId, 
TRL.FMATERIALID AS MaterialId, TRL.FRESERVETYPE AS ReserveType, TRL.FBASEDEMANDUNITID AS BaseUnitId, TRL.FBASEDEMANDQTY AS ReserveQty ";
            }
        }

        /// <summary>
        /// 预留关系行字段
        /// </summary>
        protected string RLEFieldNames
        {
            get
            {
                // Entry rows expose the supply bill under the same aliases and take the parent,
                // source and reserve type from TRL, so any query using this must expose both TRL
                // and TRLE. A NULL TRL value comes back as a single space, or as '1' for
                // ReserveType.
                return
                    @" TRLE.FID AS ReserveLinkId, TRLE.FENTRYID AS ReserveLinkEntryId, 
TRLE.FSUPPLYFORMID AS FormId, TRLE.FSUPPLYBILLNO AS BillNo, TRLE.FSUPPLYINTERID AS BillId, TRLE.FSUPPLYENTRYID AS BillEId, 
ISNULL(TRL.FPARENTFORMID, ' ') AS ParentFormId, ISNULL(TRL.FPARENTBILLNO, ' ') AS ParentBillNo, ISNULL(TRL.FPARENTINTERID, ' ') AS ParentInterId, ISNULL(TRL.FPARENTENTRYID, ' ') AS ParentEntryId, 
ISNULL(TRL.FSRCFORMID, ' ') AS SrcFormId, ISNULL(TRL.FSRCBILLNO, ' ') AS SrcBillNo, ISNULL(TRL.FSRCINTERID, ' ') AS SrcInterId, ISNULL(TRL.FSRCENTRYID, ' ') AS SrcEntryId, 
TRLE.FMATERIALID AS MaterialId, ISNULL(TRL.FRESERVETYPE,'1') AS ReserveType, TRLE.FBASEUNITID AS BaseUnitId, TRLE.FBASEQTY AS ReserveQty ";
            }
        }
        #endregion NotReportFieldNames

        //调用----------------------------------------------------
        #region Invoke

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rdaOption">分析参数</param>
        /// <param name="option">操作选项</param>
        public void Initialize(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // All three values are set before GetPolicyDesc runs, so an override may read them.
            this.Context = ctx;
            this.RDAOption = rdaOption;
            this.Option = option;
            this.PolicyDesc = GetPolicyDesc();
        }

        /// <summary>
        /// 执行
        /// </summary>
        public virtual void OnExecute()
        {
        }

        /// <summary>
        /// 执行后
        /// </summary>
        public virtual void AfterExecute()
        {
        }
        #endregion Invoke

        //取值----------------------------------------------------
        #region GetData

        /// <summary>
        /// 获取数据策略描述
        /// </summary>
        /// <returns></returns>
        protected virtual string GetPolicyDesc()
        {
            // The base gives an empty description, while FFMapDataPolicy returns a localized one.
            return string.Empty;
        }

        /// <summary>
        /// 添加分析结果
        /// </summary>
        /// <param name="infos"></param>
        protected virtual void AddExpEntry(IEnumerable<DynamicObject> infos, string dsType)
        {
            if (infos.IsEmpty<DynamicObject>())
            {
                return;
            }
        }
        #endregion GetData
    }
}
