/*
 * Assembles the default reserve policy by filling, for each reservation operation the base policy
 * exposes, a LogicalUnitCollection with the action units that carry out that operation. The
 * operations covered include creation, conversion, unconversion, several kinds of release,
 * out-stock, editing, MRP grabbing and lookup by selected bill. Each override first calls a base
 * method and then appends its own units, so any units the base adds come first in the list. Most
 * pipelines open with InitVariableAction and end with DeleteReserveLinkAction, an optional status
 * write-back, and ReserveLinkSaveAction. The operation-specific classify, convert or release units
 * sit in between. The class keeps no fields of its own beyond the configuration handed to the base
 * constructor.
 */
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyReserveBillAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.ExchangeAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction.OutStockAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction.PPBomUpdateAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.WarningAction;
using Kingdee.BOS.Core.BusinessPolicyModel;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 默认策略，依次执行日期变更、表身可见维度变化、（锚点)数量变更、新增、删除、释放 
    /// 只有新增和删除分单据
    /// </summary>
    public class ReserveDefaultPolicy : AbstractReservePolicy<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 有参数的构造方法
        /// </summary>
        /// <param name="configuration"></param>
        public ReserveDefaultPolicy(ReserveDefaultPolicyElement configuration) : base(configuration)
        {
        }

        /// <summary>
        /// Builds the plain creation pipeline: initialise variables, build reserve links and save
        /// them. Unlike the bill and view variants, it has no conversion step, no deletion and no
        /// status write-back.
        /// </summary>
        protected override void OnCreating(LogicalUnitCollection units)
        {
            base.OnCreating(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            units.Add(this.CreateLogicalUnit<CreateReserveLinkAction>());
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Creation started from a reserve bill. The bill is first turned into link data so that
        /// CreateReserveLinkAction has links to build from. The reserve status is then written back
        /// to the bill before the links are saved.
        /// </summary>
        protected override void OnReserveBillCreating(LogicalUnitCollection units)
        {
            base.OnReserveBillCreating(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            units.Add(this.CreateLogicalUnit<ConvertBillToLinkAction>());
            units.Add(this.CreateLogicalUnit<CreateReserveLinkAction>());
            units.Add(this.CreateLogicalUnit<WriteBackReserveStatusActon>());
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Creation started from the reserve view. It matches OnCreating, with
        /// ConvertViewToLinkAction inserted after initialisation to turn the view rows into link
        /// data.
        /// </summary>
        protected override void OnReserveViewCreating(LogicalUnitCollection units)
        {
            base.OnReserveViewCreating(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            units.Add(this.CreateLogicalUnit<ConvertViewToLinkAction>());
            units.Add(this.CreateLogicalUnit<CreateReserveLinkAction>());
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Editing from the reserve view. Links are edited, deletions are applied, and the reserve
        /// status is written back before the save unit, which comes last.
        /// </summary>
        protected override void OnReserveViewEditing(LogicalUnitCollection units)
        {
            base.OnReserveViewEditing(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            units.Add(this.CreateLogicalUnit<ReserveLinkEditAction>());
            units.Add(this.CreateLogicalUnit<DeleteReserveLinkAction>());
            units.Add(this.CreateLogicalUnit<WriteBackReserveStatusActon>());
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// The longest pipeline, with eighteen units. Steps 2 to 7 convert source, matched, supply
        /// and demand data. The region labelled 8 to 12 restores the reserve links when the
        /// conversion fails. Steps 13 to 16 then split links, change the source side and create
        /// independent-demand-to-inventory bills. The unit labelled 19, the link log, is added
        /// before the delete and save units. Its place in the list, not its label, fixes where it
        /// stands relative to them.
        /// </summary>
        protected override void OnConverting(LogicalUnitCollection units)
        {
            //策略动作
            base.OnConverting(units);
            //1、初始化变量
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //2、来源单据转库存
            units.Add(CreateLogicalUnit<ConvertDataClassifyAction>());
            //3、生成预留关系 + 覆盖更新（预留类型2-输出）
            units.Add(CreateLogicalUnit<ConvertCreateLinkAction>());
            //4、输出并匹配（预留类型=1-匹配）
            units.Add(CreateLogicalUnit<ConvertExistsAction>());
            //5、供应方输出
            units.Add(CreateLogicalUnit<ConvertSupplyAction>());
            //6、需求方输出 demand ok
            units.Add(CreateLogicalUnit<ConvertDemandSupplyAction>());
            //7、独立需求转库存 converted
            units.Add(CreateLogicalUnit<ConvertDemandAction>());
            #region 如果在转换失败，执行预留关系的还原操作
            //8、是否转换成功
            units.Add(CreateLogicalUnit<RepeatDataClassifyAction>());
            //9、来源单据的还原
            units.Add(CreateLogicalUnit<RepeatSrcDemandAction>());
            //10、供应单据的还原
            units.Add(CreateLogicalUnit<RepeatSupplyAction>());
            //11、需求单据的还原
            units.Add(CreateLogicalUnit<RepeatDemandAction>());
            //12、更新需求量(仅当匹配且是整单还原时)
            units.Add(CreateLogicalUnit<RepUpateValueAction>());
            #endregion
            //13、拆分预留关系
            units.Add(CreateLogicalUnit<SplitReserveLinkAction>());
            //14、拆分预留关系 ok
            units.Add(CreateLogicalUnit<SplitReserveLinkBySrcDemand>());
            //15、变更来源方 ok
            units.Add(CreateLogicalUnit<ChangSrcDemandAction>());
            //16、生成独立需求转库存单据 + 生成预留关系 + 预留关系结合处理
            units.Add(CreateLogicalUnit<IndependDemandToInvAction>());
            //19、预留关系日志
            units.Add(CreateLogicalUnit<LinkConvertLogSaveAction>());
            //17、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //18、预留保存
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());       
        }

        /// <summary>
        /// Direct conversion of independent demand. Only DemandDirectlyConvertAction does the
        /// conversion work. The warning rows it produces are saved before the links are deleted and
        /// saved.
        /// </summary>
        protected override void OnDemandConverting(LogicalUnitCollection units)
        {            
            base.OnDemandConverting(units);
            //1、初始化
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //2、需求方独立需求直接转换 demand 监测
            units.Add(CreateLogicalUnit<DemandDirectlyConvertAction>());
            //3、移库出库警示保存
            units.Add(CreateLogicalUnit<WarningRowSaveAction>());
            //17、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //18、预留保存
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Transfer-stock conversion, with the same initialise, convert, warning-save, delete and
        /// save shape as OnDemandConverting. ConvertTransStockAction is the conversion unit here.
        /// </summary>
        protected override void OnTransStockConverting(LogicalUnitCollection units)
        {
            base.OnOutStock(units);
            //1、初始化
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //3、转换移库出库
            units.Add(CreateLogicalUnit<ConvertTransStockAction>());
            //4、移库出库警示保存
            units.Add(CreateLogicalUnit<WarningRowSaveAction>());
            //17、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //18、预留保存
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Inventory-supply conversion, with the same five-unit shape as the transfer-stock
        /// pipeline. ConvertInvSupplyAction is the conversion unit here.
        /// </summary>
        protected override void OnInvSupplyConverting(LogicalUnitCollection units)
        {
            base.OnOutStock(units);
            //1、初始化
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //2、转换库存供应出库
            units.Add(CreateLogicalUnit<ConvertInvSupplyAction>());        
            //3、移库出库警示保存
            units.Add(CreateLogicalUnit<WarningRowSaveAction>());
            //17、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //18、预留保存
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Reverses a conversion. It restores the source bills, supply, demand and planned orders
        /// in that order. Links are deleted and the reserve status is written back only after all
        /// restores, and the save unit comes last.
        /// </summary>
        protected override void OnUnConverting(LogicalUnitCollection units)
        {
            base.OnUnConverting(units);
            //1、初始化变量
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //2、来源单据的还原
            units.Add(CreateLogicalUnit<ReductionDataClassifyAction>());
            //3、来源单据的还原(还原库存)
            units.Add(CreateLogicalUnit<ReductionSrcDemandAction>());
            //4、供应单据的还原 
            units.Add(CreateLogicalUnit<ReductionSupplyAction>());
            //5、需求单据的还原 
            units.Add(CreateLogicalUnit<ReductionDemandAction>());
            //6、计划订单的还原
            units.Add(CreateLogicalUnit<ReductionIndMoAction>());
            //7、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //8、应该还原预留状态为 未预留!
            units.Add(CreateLogicalUnit<WriteBackReserveStatusActon>());
            //9、预留保存 
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Full release. After classification, links are released from the source side, then
        /// matched entries, then supply, then demand. ReleaseLinkByInvAction comes last among the
        /// release units, acting as the final inventory pass. Warning rows are saved before
        /// deletion, write-back and save.
        /// </summary>
        protected override void OnReleasing(LogicalUnitCollection units)
        {
            base.OnReleasing(units);
            //inited 
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            //1、来源单据转库存 
            units.Add(this.CreateLogicalUnit<ReleaseDataClassifyAction>());
            //2、来源方的查询与释放 
            units.Add(this.CreateLogicalUnit<ReleaseLinkBySrcDemandAction>());
            //3、匹配方的查询与释放 ok
            units.Add(this.CreateLogicalUnit<ReleaseLinkEntryAction>());
            //4、供应方的查询与释放 
            units.Add(this.CreateLogicalUnit<ReleaseLinkSupplyAction>());
            //5、需求方的查询与释放 
            units.Add(this.CreateLogicalUnit<ReleaseLinkDemandAction>());
            //6、释放过所有的库存释放不掉的就算了
            units.Add(this.CreateLogicalUnit<ReleaseLinkByInvAction>());
            //7、移库出库警示保存
            units.Add(CreateLogicalUnit<WarningRowSaveAction>());
            //8、删除预留关系
            units.Add(this.CreateLogicalUnit<DeleteReserveLinkAction>());
            //9、需反写单据分录的可预留数量 
            units.Add(this.CreateLogicalUnit<WriteBackReserveStatusActon>());
            //10、预留保存
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Out-stock handling. OutStockWithReserveAction is added before
        /// OutStockWithNoReserveAction, so rows with releasable links are taken first in the list.
        /// The inventory release pass follows both, ahead of the warning save, deletion, write-back
        /// and save.
        /// </summary>
        protected override void OnOutStock(LogicalUnitCollection units)
        {
            base.OnOutStock(units);
            //1、初始化
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //2、转换出库方式 
            units.Add(CreateLogicalUnit<OutStockDataClassifyAction>());
            //3、是不是有可以释放的预留关系
            units.Add(CreateLogicalUnit<OutStockWithReserveAction>());          
            //4、没有预留关系
            units.Add(CreateLogicalUnit<OutStockWithNoReserveAction>());
            //6、释放过所有的库存释放不掉的就算了
            units.Add(this.CreateLogicalUnit<ReleaseLinkByInvAction>());
            //5、移库出库警示保存
            units.Add(CreateLogicalUnit<WarningRowSaveAction>());
            //7、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //8、需反写单据分录的可预留数量
            units.Add(CreateLogicalUnit<WriteBackReserveStatusActon>());
            //9、预留保存
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// MRP grab of reserve links. This is the only pipeline that uses the MRP-specific
        /// initialise and delete units in place of InitVariableAction and DeleteReserveLinkAction.
        /// It writes no reserve status back.
        /// </summary>
        protected override void OnGrabpReserveLink(LogicalUnitCollection units)
        {
            base.OnGrabpReserveLink(units);
            units.Add(CreateLogicalUnit<InitVariableForMrpAction>());
            units.Add(CreateLogicalUnit<GrabpSupplyAction>());
            units.Add(CreateLogicalUnit<ChangeSrcDemandForMrpAction>());
            units.Add(CreateLogicalUnit<DeleteReserveLinkForMrpAction>());
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Bill editing. Change units run first, covering dates, visible dimensions, business date
        /// and PPBOM granularity. Quantity updates follow, first classified, then applied from the
        /// source-demand side and the supply side. Rows that became non-reservable are released
        /// next. Warning save, deletion, write-back and save close the list.
        /// </summary>
        protected override void OnEditing(LogicalUnitCollection units)
        {
            base.OnEditing(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            //1、制单日期和交货日期变更
            units.Add(this.CreateLogicalUnit<BizBillChangeDataClassifyAction>());
            //2、可见维度变更
            units.Add(this.CreateLogicalUnit<PlanDimensionChangeAction>());
            //3、业务日期变更
            units.Add(this.CreateLogicalUnit<BizDateChangeAction>());
            //4、颗粒度变更
            units.Add(CreateLogicalUnit<PPBomDataChangeClassifyAction>());
            //5、锚点数量变更:需求量
            units.Add(this.CreateLogicalUnit<QtyUpdateDataClassifyAction>());
            //6、锁定数量变更
            units.Add(this.CreateLogicalUnit<QtyUpdateBySrcDemandAtcion>());
            //7、锁定数量变更
            units.Add(this.CreateLogicalUnit<QtyUpdateBySupplyAction>());
            //8、不可预留变更  可预留变为不可预留的处理
            units.Add(this.CreateLogicalUnit<ReleaseDataClassifyAction>());
            // Unlike OnReleasing, demand-side release is added before supply-side release here.
            // There is also no matched-entry release unit in this group.
            units.Add(this.CreateLogicalUnit<ReleaseLinkBySrcDemandAction>());
            units.Add(this.CreateLogicalUnit<ReleaseLinkDemandAction>());
            units.Add(this.CreateLogicalUnit<ReleaseLinkSupplyAction>());
            units.Add(this.CreateLogicalUnit<ReleaseLinkByInvAction>());
            //9、移库警示保存
            units.Add(CreateLogicalUnit<WarningRowSaveAction>());
            //10、删除预留关系
            units.Add(this.CreateLogicalUnit<DeleteReserveLinkAction>());
            //11、需反写单据分录的可预留数量
            units.Add(this.CreateLogicalUnit<WriteBackReserveStatusActon>());
            //12、预留保存
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());            
        }
        /// <summary>
        /// Unlock triggered by out-stock. OutStockOnReserveUnEnable does the work, after which
        /// links are deleted and saved with no status write-back.
        /// </summary>
        protected override void OnUnLockByOutStock(LogicalUnitCollection units)
        {
            base.OnUnLockByOutStock(units);
            units.Add(CreateLogicalUnit<InitVariableAction>());
            units.Add(CreateLogicalUnit<OutStockOnReserveUnEnable>());    
            //3、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //4、预留保存
            units.Add(this.CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Release of BOM child demand. ReleaseBomChildDemandAction checks whether child demand can
        /// be reserved, then the links are deleted and saved. No status write-back is added.
        /// </summary>
        protected override void OnReleaseChildDemand(LogicalUnitCollection units)
        {
            base.OnReleaseChildDemand(units);
            units.Add(CreateLogicalUnit<InitVariableAction>());
            //1、探测子需求是否可以预留
            units.Add(CreateLogicalUnit<ReleaseBomChildDemandAction>());
            //2、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //3、预留保存
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Release of weak supply links through ReleaseWeakLinkSupply. This is followed by
        /// deletion, reserve status write-back and save.
        /// </summary>
        protected override void OnReleaseWeakSupply(LogicalUnitCollection units)
        {
            base.OnReleaseWeakSupply(units);
            units.Add(CreateLogicalUnit<InitVariableAction>());
            units.Add(CreateLogicalUnit<ReleaseWeakLinkSupply>());
            //3、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());           
            //4、需反写单据分录的可预留数量
            units.Add(this.CreateLogicalUnit<WriteBackReserveStatusActon>());
            //5、预留保存
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Forward release. Only the source-side and demand-side release units are added after
        /// classification. Supply, matched-entry and inventory release are left out, unlike
        /// OnReleasing.
        /// </summary>
        protected override void OnReleaseForward(LogicalUnitCollection units)
        {
            base.OnReleaseForward(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            //1、来源单据
            units.Add(this.CreateLogicalUnit<ReleaseDataClassifyAction>());
            //2、来源方
            units.Add(this.CreateLogicalUnit<ReleaseLinkBySrcDemandAction>());
            //4、需求方
            units.Add(this.CreateLogicalUnit<ReleaseLinkDemandAction>());
            //9、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //10、需反写单据分录的可预留数量
            units.Add(CreateLogicalUnit<WriteBackReserveStatusActon>());
            //11、保存关系
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Forward release by selected bill. This override adds no release or classify unit of its
        /// own, only initialise, delete, write-back and save. Any release work in this pipeline
        /// must therefore come from the units the base call adds.
        /// </summary>
        protected override void OnReleaseForwardBySelBill(LogicalUnitCollection units)
        {
            base.OnReleaseForwardBySelBill(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());           
            //9、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //10、需反写单据分录的可预留数量
            units.Add(CreateLogicalUnit<WriteBackReserveStatusActon>());
            //11、保存关系
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Backward release, the mirror of OnReleaseForward. After classification, only the
        /// supply-side release unit is added, followed by deletion, write-back and save.
        /// </summary>
        protected override void OnReleaseBackward(LogicalUnitCollection units)
        {
            base.OnReleaseForward(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            //1、来源单据
            units.Add(this.CreateLogicalUnit<ReleaseDataClassifyAction>());
            //5、供应方
            units.Add(this.CreateLogicalUnit<ReleaseLinkSupplyAction>());
            //9、删除预留关系
            units.Add(CreateLogicalUnit<DeleteReserveLinkAction>());
            //10、需反写单据分录的可预留数量
            units.Add(CreateLogicalUnit<WriteBackReserveStatusActon>());
            //11、保存关系
            units.Add(CreateLogicalUnit<ReserveLinkSaveAction>());
        }

        /// <summary>
        /// Looks up demand and supply for the selected bills. It runs the same classify,
        /// source-side and demand-side release units as OnReleaseForward. It ends with
        /// GetDSBySelBillAction instead of delete, write-back and save, so this pipeline adds no
        /// save unit.
        /// </summary>
        protected override void OnGetDSBySelBill(LogicalUnitCollection units)
        {
            base.OnGetDSBySelBill(units);
            units.Add(this.CreateLogicalUnit<InitVariableAction>());
            //1、来源单据
            units.Add(this.CreateLogicalUnit<ReleaseDataClassifyAction>());
            //2、来源方
            units.Add(this.CreateLogicalUnit<ReleaseLinkBySrcDemandAction>());
            //4、需求方
            units.Add(this.CreateLogicalUnit<ReleaseLinkDemandAction>());
            //10、按所选单据获取需求供应
            units.Add(CreateLogicalUnit<GetDSBySelBillAction>());
        }
    }
}
