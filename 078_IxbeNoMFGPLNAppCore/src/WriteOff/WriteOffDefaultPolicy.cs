/*
 * Sets up the default write-off policy by filling a logical-unit collection for each phase:
 * getting the bill scope, automatic write-off, write-off, and querying results. Each override
 * first lets the base class add its units, then appends its own in a fixed order, so the position
 * of an Add call decides where that unit sits in the collection. Units share data through their
 * input and output properties; the split-bill loaders, for example, read CollectDataEntities and
 * publish DctSupplyManageData and DctUnitData. Automatic write-off repeats the bill-scope chain up
 * to the split step and then appends the same chain OnWriteOff uses after its first unit.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy;
using IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy;
using IxbeNo.MFG.PLN.App.Core.WriteOff.GroupByPolicy;
using IxbeNo.MFG.PLN.App.Core.WriteOff.SplitBillPolicy;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff
{
    /// <summary>
    /// 缺省核销策略类
    /// </summary>
    public class WriteOffDefaultPolicy : AbstractWriteOffPolicy<WriteOffDefaultPolicyElement>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="configuration">策略配置项实体</param>
        public WriteOffDefaultPolicy(WriteOffDefaultPolicyElement configuration) : base(configuration) { }

        /// <summary>
        /// 执行获取数据集
        /// </summary>
        /// <param name="units">逻辑单元集合</param>
        public override void OnGetBill(LogicalUnitCollection units)
        {
            // Base units are added before these, so they come first in the collection.
            base.OnGetBill(units);
            units.Add(CreateLogicalUnit<InitVariableAction>());
            units.Add(CreateLogicalUnit<InitDataPolicyAction>());
            units.Add(CreateLogicalUnit<GetFOAction>());
            units.Add(CreateLogicalUnit<GetSOAction>());
            units.Add(CreateLogicalUnit<GetROAction>());
            units.Add(CreateLogicalUnit<GetCustomBillAction>());
            units.Add(CreateLogicalUnit<CollectDataAction>());
            // The two loaders sit after CollectDataAction and before DefaultSplitBillAction; they
            // read CollectDataEntities, and their dictionaries are output for the units placed
            // after them.
            units.Add(CreateLogicalUnit<LoadSupplyManageAction>());
            units.Add(CreateLogicalUnit<LoadUnitAction>());
            units.Add(CreateLogicalUnit<DefaultSplitBillAction>());
            // ReturnBillScopeAction closes only this phase; automatic write-off leaves it out and
            // goes on into the write-off chain.
            units.Add(CreateLogicalUnit<ReturnBillScopeAction>());
        }
        /// <summary>
        /// 执行自动核销
        /// </summary>
        /// <param name="units">逻辑单元集合</param>
        public override void OnAutoWriteOff(LogicalUnitCollection units)
        {
            base.OnAutoWriteOff(units);
            units.Add(CreateLogicalUnit<InitVariableAction>());
            units.Add(CreateLogicalUnit<InitDataPolicyAction>());
            units.Add(CreateLogicalUnit<GetFOAction>());
            units.Add(CreateLogicalUnit<GetSOAction>());
            units.Add(CreateLogicalUnit<GetROAction>());
            units.Add(CreateLogicalUnit<GetCustomBillAction>());
            units.Add(CreateLogicalUnit<CollectDataAction>());
            units.Add(CreateLogicalUnit<LoadSupplyManageAction>());
            units.Add(CreateLogicalUnit<LoadUnitAction>());
            units.Add(CreateLogicalUnit<DefaultSplitBillAction>());
            // From here the list matches OnWriteOff after InitVariableAction, but it is written
            // out separately, so a change to one chain does not carry over to the other.
            units.Add(CreateLogicalUnit<LoadMaterialAction>());
            units.Add(CreateLogicalUnit<ConvertDataModelAcion>());
            // Grouping and write-off run in three passes (same supply org, no supply org, surplus
            // data), with each grouping unit placed directly before its write-off unit.
            units.Add(CreateLogicalUnit<SameSupplyOrgGroupbyAction>());
            units.Add(CreateLogicalUnit<SameSupplyOrgWriteOffAction>());
            units.Add(CreateLogicalUnit<NonSupplyOrgGroupByAction>());
            units.Add(CreateLogicalUnit<NonSupplyOrgWriteOffAction>());
            units.Add(CreateLogicalUnit<SurplusDataGroupByAction>());
            units.Add(CreateLogicalUnit<SurplusDataWriteOffAction>());
            units.Add(CreateLogicalUnit<ConvertWriteOffResultAcion>());
            units.Add(CreateLogicalUnit<ConvertWriteOffRelationAcion>());
            // Saving comes last, after both the results and the relations have been converted.
            units.Add(CreateLogicalUnit<SaveWriteOffResultAcion>());
        }

        /// <summary>
        /// 执行核销
        /// </summary>
        /// <param name="units">逻辑单元集合</param>
        public override void OnWriteOff(LogicalUnitCollection units)
        {
            base.OnWriteOff(units);
            units.Add(CreateLogicalUnit<InitVariableAction>());
            // This phase has none of the bill-gathering or split units and starts at loading
            // materials right after InitVariableAction.
            units.Add(CreateLogicalUnit<LoadMaterialAction>());
            units.Add(CreateLogicalUnit<ConvertDataModelAcion>());
            units.Add(CreateLogicalUnit<SameSupplyOrgGroupbyAction>());
            units.Add(CreateLogicalUnit<SameSupplyOrgWriteOffAction>());
            units.Add(CreateLogicalUnit<NonSupplyOrgGroupByAction>());
            units.Add(CreateLogicalUnit<NonSupplyOrgWriteOffAction>());
            units.Add(CreateLogicalUnit<SurplusDataGroupByAction>());
            units.Add(CreateLogicalUnit<SurplusDataWriteOffAction>());
            units.Add(CreateLogicalUnit<ConvertWriteOffResultAcion>());
            units.Add(CreateLogicalUnit<ConvertWriteOffRelationAcion>());
            units.Add(CreateLogicalUnit<SaveWriteOffResultAcion>());
        }

        /// <summary>
        /// 获取核销结果
        /// </summary>
        /// <param name="units">逻辑单元集合</param>
        public override void OnQueryResult(LogicalUnitCollection units)
        {
            // No units are added beyond those the base class supplies.
            base.OnQueryResult(units);
        }
    }
}
