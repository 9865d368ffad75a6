/*
 * Runs as an MRP logic unit, with its progress item and start and end log entries declared by its
 * attributes. After the base post-execution step, it passes the current context and the
 * MaterialDataPkIds of the shared global MRP data context to the reserve-link service's
 * DeleteNullDemandAndSOCloseLink.
 */
namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    using Kingdee.BOS;
    using Kingdee.BOS.Resource;
    using IxbeNo.Core;
    using IxbeNo.Core.MFG;
    using IxbeNo.MFG.Contracts.PLN.Reserve;

    [MrpProgressItem("P0010", "10")]
    [StartLog("L0015")] // 开始阶段
    [EndLog("L0016")]   // 结束阶段
    public class UpdateDSDataLogicUnit:AbstractMrpLogicUnit
    {
        public override string Description
        {
            get { return ResManager.LoadKDString("在物料范围获取后根据方案对预计量信息进行预处理......", "015095000003023", SubSystemType.MFG); }
        }


        protected override void AfterExecuteLogicUnit()
        {
            base.AfterExecuteLogicUnit();
            var mrpReserveService = ExtendServiceProvider.GetService<IReserveLinkService>();
            // The service is looked up on each call rather than kept in a field, and the cleanup
            // covers only the material keys held in MrpGlobalDataContext.
            mrpReserveService.DeleteNullDemandAndSOCloseLink(this.Context, this.MrpGlobalDataContext.MaterialDataPkIds);

        }


    }
}
