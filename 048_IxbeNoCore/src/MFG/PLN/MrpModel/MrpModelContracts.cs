// (written for 048 IxbeNo.Core, namespace IxbeNo.Core.MFG.PLN.MrpModel) The MRP model's logic-unit and
// data-policy contracts, with the members 079/078 call through them (MrpModelUtil.LoadMrpLogicUnits,
// GetInstanceOfPolicyString, AbstractMrpLogicUnit.Execute loop, 078 MrpComputeService).
using IxbeNo.Core.MFG.PLN.MrpEntity;

namespace IxbeNo.Core.MFG.PLN.MrpModel
{
    /// <summary>MRP 计算流逻辑单元</summary>
    public interface IMrpLogicUnit
    {
        string Name { get; }
        string Description { get; }
        void InitializeContext(long lLogicId, IExtendServiceProvider serviceProvider);
        void Execute();
    }

    /// <summary>MRP 数据策略</summary>
    public interface IMrpDataPolicy
    {
        void InitializeContext(MrpDataPolicyContext dataPolicyContext, IExtendServiceProvider serviceProvider);
        void Execute();
    }
}
