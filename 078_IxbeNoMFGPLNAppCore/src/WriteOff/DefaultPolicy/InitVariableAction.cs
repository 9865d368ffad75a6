/*
 * Sets up shared state for the default write-off policy: a table manager for the configured
 * scheme, the REQ_WriteOffBillData form metadata, and a match proxy filled with match strategies.
 * The strategies are registered in a fixed order: auxiliary property, BOM, customer, MTO number,
 * then scheme. Each strategy receives the Context and is initialized before it is registered. The
 * customer strategy is skipped when the IgnoreCustomerMatch common parameter is on. The scheme
 * strategy also receives the configured relation keys and has to be registered last.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    /// <summary>
    /// 初始化变量
    /// </summary>
    public class InitVariableAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region [Inputs]
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        #endregion

        #region [Outputs]
        [OutputProperty]
        public FormMetadata ModelMetaData { get; set; }
        [OutputProperty]
        public WriteOffMatchProxy MatchProxy { get; set; }
        [OutputProperty]
        public WriteOffTableManager TableManager { get; set; }
        #endregion

        #region [BaseProperty]
        public override string Name
        {
            get
            {
                return "InitVariableAction";
            }
        }
        #endregion

        #region [Functions]
        public override void Do()
        {
            // The table manager is tied to the scheme id from the write-off arguments.
            this.TableManager = new WriteOffTableManager(Context, this.Configuration.WriteOffArgs.SchemeId, true);
            this.ModelMetaData = AppMetadataContext.LoadWithNoVerCheck(Context, "REQ_WriteOffBillData");
            this.MatchProxy = new WriteOffMatchProxy();
            AuxPropertyMatch auxPropertyMatch = new AuxPropertyMatch();
            auxPropertyMatch.Context = this.Context;
            auxPropertyMatch.Initialize();
            this.MatchProxy.RegisterStrategy(auxPropertyMatch);

            BomIdMatch bomIdMatch = new BomIdMatch();
            bomIdMatch.Context = this.Context;
            bomIdMatch.Initialize();
            this.MatchProxy.RegisterStrategy(bomIdMatch);

            // 参数：忽略客户匹配
            var isIgnoreCustomerMatch = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(
                this.Context, "MFG_COMMONPARAMSET", "WriteOffParamSet", "IgnoreCustomerMatch", false);

            if (!isIgnoreCustomerMatch) // 若是忽略，则不添加该匹配逻辑
            {
                CustomerMatch customerMatch = new CustomerMatch();
                customerMatch.Context = this.Context;
                customerMatch.Initialize();
                this.MatchProxy.RegisterStrategy(customerMatch);
            }

            MtoNoMatch mtonoMatch = new MtoNoMatch();
            mtonoMatch.Context = this.Context;
            mtonoMatch.Initialize();
            this.MatchProxy.RegisterStrategy(mtonoMatch);

            // 方案匹配必须放在最后，否则输出结果不对
            WriteOffSchemeMatch writeOffSchemeMatch = new WriteOffSchemeMatch();
            writeOffSchemeMatch.Context = this.Context;
            // RelationKeys must be assigned before Initialize, because Initialize is the next call
            // on this strategy.
            writeOffSchemeMatch.RelationKeys = Configuration.WriteOffArgs.RelationKeys;
            writeOffSchemeMatch.Initialize();
            this.MatchProxy.RegisterStrategy(writeOffSchemeMatch);
        }
        #endregion
    }
}
