/*
 * Builds MRP reserve-link records for demand rows and queues reserve-service calls so they can run
 * later. GetParentExpandNeedQty turns a parent quantity into a component need using the numerator
 * and denominator, the supply rate, the yield and the scrap. CreateNewReserveLink looks for an
 * existing link by demand, parent and source bill and adds the shortage to it. If none is found
 * and the shortage is positive, it builds a new head through CreateNewReserveLinkWithNoSource and
 * CreateReserveLinkHeadByMrpDemand, and the head is registered in the demand context's link list.
 * ReserveArgsSerializer writes binary-serialized arguments into T_PLN_RESERVETASKQUEUE,
 * GetReserveArgByDeserialize reads them back oldest first, and ExcuteReserveService dispatches
 * each one by its stored method name. A plug-in at the end points the source info of feed-material
 * out-stock releases at the target bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Data;
using System.Data.SqlTypes;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.PLN.App.MrpModel;
using Kingdee.BOS.Serialization;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using System.Transactions;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;


namespace IxbeNo.MFG.PLN.App.Core
{
    #region 预留接口实现
    /// <summary>
    /// 供应预留服务，实现接口供其他业务接口调用
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {

        /// <summary>
        /// 计算父项已展开的需求
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpDemandContext">需求</param>
        /// <param name="mrpGlobalDataContext">全局</param>
        /// <param name="parentQty">父项物料需求</param>
        /// <returns>父项展开需求量</returns>
        private decimal GetParentExpandNeedQty(Context ctx, MrpDemandContext mrpDemandContext, MrpGlobalDataContext mrpGlobalDataContext, decimal parentQty, decimal yieldRate)
        {
            // The cast assumes the demand context carries a DemandData entity. The supply rate may
            // be written back onto this object below, so that change stays on the shared demand
            // row.
            DemandData demandData = (DemandData)mrpDemandContext.DemandDataEntity;
            decimal parentExpandNeedQty = parentQty;
            // A yield of zero is treated as 100 percent, so yield alone can never make the divisor
            // below zero.
            yieldRate = yieldRate == decimal.Zero ? 100 : yieldRate;
            // Fixed dosage ignores the parent quantity: the need is computed as for one parent and
            // without yield loss.
            if (demandData.DosageType == ((int)Enums.Enu_BOMDosageType.Fixed).ToString("D"))
            {
                parentExpandNeedQty = 1;
                yieldRate = 100;
            }
            // Plan orders always use a 100 percent supply rate; every other form takes the rate
            // from the demand row.
            decimal supRate = 100;
            if (demandData.RelationFormId_Id == ReserveLinkConst.PlanOrder_Form || demandData.RelationFormId_Id == ReserveLinkConst.MrpPlanOrder_Form)
            {
                supRate = 100;
            }
            else
            {
                // A requirement order whose supply rate is 0 gets 100 written back onto the demand
                // row, so later reads of that row also see 100.
                if ((demandData.RelationFormId_Id == ReserveLinkConst.ReqOrder_Form || demandData.RelationFormId_Id == ReserveLinkConst.MrpReqOrder_Form) && demandData.SupRate == 0)
                {
                    demandData.SupRate = 100;
                }
                supRate = demandData.SupRate;
            }

            // Checked before the division below. A zero denominator stops the calculation with a
            // business exception that names the form, the bill number and the entry sequence.
            if (demandData.BaseDenominator == 0)
            {
                string msg = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录基本单位分母为0，请检查！",
                    "0151515153522000029388", SubSystemType.BOS), demandData.RelationFormId_Id, demandData.RelationBillNo, demandData.RelationEntrySeq);
                throw new KDBusinessException(nameof(GetParentExpandNeedQty), msg);
            }

            // Divide mode inflates the need by dividing by the good fraction; multiply mode
            // multiplies by one plus the scrap rate. Fixed scrap is added afterwards in both
            // modes. Example with parent 10, numerator 2, denominator 1, supply and yield 100,
            // scrap 10 and fixed scrap 0: divide mode gives 2000/90 ≈ 22.22, and multiply mode
            // gives 20 × 1.1 = 22.
            if (mrpDemandContext.ScrapRateType == Enums.Enu_ScrapRateType.kdByDivide)
            {
                parentExpandNeedQty = parentExpandNeedQty * demandData.BaseNumerator * supRate
                / (demandData.BaseDenominator * yieldRate * (1 - demandData.ScrapRate / 100)) + demandData.BaseFixScrapQty;
            }
            else
            {
                parentExpandNeedQty = parentExpandNeedQty * demandData.BaseNumerator * supRate
                    / (demandData.BaseDenominator * yieldRate) * (1 + demandData.ScrapRate / 100) + demandData.BaseFixScrapQty;
            }

            // 单位精度
            if (ObjectUtils.IsNullOrEmpty(demandData.BaseUnitID))
            {
                // The base unit supplies the rounding precision, so an empty unit stops the
                // calculation here. This check runs after the quantity has already been computed.
                string msg = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录基本单位为空，请检查！",
                    "0151515153522000029387", SubSystemType.BOS), demandData.RelationFormId_Id, demandData.RelationBillNo, demandData.RelationEntrySeq);
                throw new KDBusinessException(nameof(GetParentExpandNeedQty), msg);
            }
            // Rounds to the base unit's precision; for example, 22.222 with precision 2 becomes
            // 22.22.
            parentExpandNeedQty = MathUtil.Round(parentExpandNeedQty, (int)demandData.BaseUnitID.Precision);
            return parentExpandNeedQty;
        }

        /// <summary>
        /// 生成一条ReserveLink数据
        /// </summary>
        private void CreateNewReserveLink(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, decimal dShortQty, decimal dFixScrapQty, SupplyRowInfo parentReserveBillInfo = null)
        {
            // Records one demand row's shortage on a reserve link, either by adding it to an
            // existing link or by putting it on a newly created one.
            DemandData demandData = (DemandData)mrpDemandContext.DemandDataEntity;
            MaterialData materialData = (MaterialData)mrpDemandContext.MaterialDataEntity;
            MrpDemandDataContext mrpDemandDataContext = mrpDemandContext.OwnerDataContext as MrpDemandDataContext;
            string demandSrcFormId, demandSrcInterId, demandSrcEntryId, demandSrcBillNo;
            // When a parent reserve bill is given, the link inherits that bill's source demand and
            // so traces back to the same origin as the parent. Otherwise the demand row's own
            // source fields are used, trimmed.
            if (parentReserveBillInfo != null)
            {
                demandSrcFormId = parentReserveBillInfo.SrcDemandInfo.FormID;
                demandSrcInterId = parentReserveBillInfo.SrcDemandInfo.InterID;
                demandSrcEntryId = parentReserveBillInfo.SrcDemandInfo.EntryID;
                demandSrcBillNo = parentReserveBillInfo.SrcDemandInfo.BillNo;
            }
            else
            {
                demandSrcFormId = demandData.SrcFormId_Id.Trim();
                demandSrcInterId = demandData.SrcInterId.Trim();
                demandSrcEntryId = demandData.SrcEntryId.Trim();
                demandSrcBillNo = demandData.SrcBillNo.Trim();
            }
            //找到需求对应的ReserveLink表（由于需求行可能被拆分为多行）
            MrpRelationLinkData mrpRelationLinkData = null;
            // Existing links are looked up only when reservation is enabled and HoldIndDemRLD is
            // empty. Otherwise mrpRelationLinkData stays null, and a positive shortage leads to a
            // new link.
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetadataContext = serviceProvider.GetService<MrpMetadataContext>();
            if (mrpGlobalDataContext.EnabledReserve
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpMetadataContext.HoldIndDemRLD))
            {
                // The lookup key is the material plus three bill identities: the related demand
                // bill, its parent bill and the source bill chosen above.
                mrpRelationLinkData = mrpDemandDataContext.FindReserveLinkDataBySrcInfo(materialData.MaterialId,
                    new OriBillInfo(demandData.RelationFormId_Id, demandData.RelationInterId, demandData.RelationEntryId),
                    new OriBillInfo(demandData.ParentFormId_Id, demandData.ParentInterId, demandData.ParentEntryId),
                    new OriBillInfo(demandSrcFormId, demandSrcInterId, demandSrcEntryId));
            }
            MrpReserveLinkView mrpReserveLinkView = null;
            //假如已有记录不走新建逻辑，新建倒冲类的建议订单是没有来源信息可追溯的，也走这里的新建逻辑，在其他地方保证倒冲没有时序问题
            if (mrpRelationLinkData != null)
            {
                // An existing link accumulates the shortage. It is added to the demand context's
                // list only if it is not already there, so repeated finds do not duplicate it.
                mrpReserveLinkView = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
                mrpReserveLinkView.BaseDemandQty += dShortQty;
                if (!mrpDemandContext.MrpRelationLinkDataList.Contains(mrpRelationLinkData))
                {
                    mrpDemandContext.MrpRelationLinkDataList.Add(mrpRelationLinkData);
                }
            }
            else
            {
                // With no existing link, a zero or negative shortage creates nothing and returns
                // before any source fields are set.
                if (dShortQty > 0)
                {
                    // The new link is already appended to MrpRelationLinkDataList inside
                    // CreateReserveLinkHeadByMrpDemand, so this branch does not add it again.
                    mrpReserveLinkView = CreateNewReserveLinkWithNoSource(ctx, mrpDemandContext, serviceProvider, dShortQty, dFixScrapQty);
                }
                else
                {
                    return;
                }
            }
            // Source fields are overwritten on both existing and new links, so the latest call for
            // a link decides its source.
            mrpReserveLinkView.SrcBillNo = demandSrcBillNo;
            mrpReserveLinkView.SrcEntryID = demandSrcEntryId;
            mrpReserveLinkView.SrcFormID_Id = demandSrcFormId;
            mrpReserveLinkView.SrcInterID = demandSrcInterId;
            //早年间的版本，需求为生产订单的BOM分组行被拆分为多行，供计算形成的OverSupply行。供应单据信息是继承自原需求行记录，这里需要在UseSupplyQty为0的情况下置为需求行信息。
            if (StringUtils.EqualsIgnoreCase(mrpReserveLinkView.DemandFormID_Id, "PLN_REQUIREMENTORDER"))
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpReserveLinkView.SrcInterID) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpReserveLinkView.SrcFormID_Id) || StringUtils.EqualsIgnoreCase(mrpReserveLinkView.SrcInterID, "0"))
                {
                    mrpReserveLinkView.SrcBillNo = mrpReserveLinkView.DemandBillNO;
                    mrpReserveLinkView.SrcFormID_Id = mrpReserveLinkView.DemandFormID_Id;
                    mrpReserveLinkView.SrcInterID = mrpReserveLinkView.DemandInterID;
                    mrpReserveLinkView.SrcEntryID = mrpReserveLinkView.DemandEntryID;
                }
            }
        }

        /// <summary>
        /// 自动生成一个需求关联单
        /// </summary>
        private MrpReserveLinkView CreateNewReserveLinkWithNoSource(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, decimal dShortQty, decimal dFixScrapQty)
        {
            // Builds the head from the demand row, then sets the quantity to the shortage. The
            // fixed scrap is set to the value passed in, which replaces the BaseFixScrapQty copied
            // from the demand row.
            MrpReserveLinkView mrpReserveLinkView = (MrpReserveLinkView)CreateReserveLinkHeadByMrpDemand(ctx, mrpDemandContext, serviceProvider);
            mrpReserveLinkView.BaseDemandQty = dShortQty;
            mrpReserveLinkView.BaseFixScrapQty = dFixScrapQty;

            return mrpReserveLinkView;
        }

        /// <summary>
        /// 构建关联单头
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpDemandContext">需求</param>
        /// <param name="serviceProvider">服务提供</param>
        /// <returns>MRP物料反填</returns>
        public DynamicObject CreateReserveLinkHeadByMrpDemand(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetadataContext = serviceProvider.GetService<MrpMetadataContext>();
            DemandData demandData = (DemandData)mrpDemandContext.DemandDataEntity;
            MaterialData materialData = (MaterialData)mrpDemandContext.MaterialDataEntity;

            // Creates an empty entity from the MRP reserve-link metadata type and wraps it as a
            // view.
            MrpReserveLinkView mrpReserveLinkView = (MrpReserveLinkView)(mrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
            // The key is a new sequential GUID in N format: 32 hex digits with no dashes.
            mrpReserveLinkView.PkId = SequentialGuid.NewGuid().ToString("N");
            mrpReserveLinkView.GenerateId = mrpGlobalDataContext.ComputeId;
            // The link is registered in the demand context before its fields are filled, so every
            // head this method returns is already in MrpRelationLinkDataList.
            MrpRelationLinkData mrpRelationLinkData = new MrpRelationLinkData
            {
                ReserveLinkDataEntity = mrpReserveLinkView.DataEntity
            };
            mrpDemandContext.MrpRelationLinkDataList.Add(mrpRelationLinkData);
            // ComputeId ties the link to the calculation identified by the global context;
            // GenerateId above holds the same value.
            mrpReserveLinkView.ComputeId = mrpGlobalDataContext.ComputeId;
            mrpReserveLinkView.FFormId = "MRP_RESERVELINK";
            // The demand unit, bill, parent and BOM fields are copied from the demand row, along
            // with the numerator, denominator, scrap, dosage and supply-rate factors that
            // GetParentExpandNeedQty also uses.
            mrpReserveLinkView.BaseDemandUnitId_Id = materialData.BaseUnitID_Id;
            mrpReserveLinkView.BomEntryId = demandData.BomEntryId;
            mrpReserveLinkView.DemandBillNO = demandData.RelationBillNo;
            mrpReserveLinkView.DemandDate = demandData.DemandDate;
            mrpReserveLinkView.DemandEntryID = demandData.RelationEntryId;
            mrpReserveLinkView.DemandFormID_Id = demandData.RelationFormId_Id;
            mrpReserveLinkView.DemandInterID = demandData.RelationInterId;
            mrpReserveLinkView.DemandOrgID_Id = demandData.DemandOrgId_Id;
            mrpReserveLinkView.Material_Id = demandData.MaterialId_Id;
            mrpReserveLinkView.ParentBillNO = demandData.ParentBillNo;
            mrpReserveLinkView.ParentEntryID = demandData.ParentEntryId;
            mrpReserveLinkView.ParentFormID_Id = demandData.ParentFormId_Id;
            mrpReserveLinkView.ParentInterID = demandData.ParentInterId;
            mrpReserveLinkView.BaseNumerator = demandData.BaseNumerator;
            mrpReserveLinkView.BaseDenominator = demandData.BaseDenominator;
            mrpReserveLinkView.BaseFixScrapQty = demandData.BaseFixScrapQty;
            mrpReserveLinkView.ScrapRate = demandData.ScrapRate;
            mrpReserveLinkView.DosageType = demandData.DosageType;
            mrpReserveLinkView.SupRate = demandData.SupRate;
            mrpReserveLinkView.ReserveType = demandData.ReserveType;
            mrpReserveLinkView.Priority = demandData.Priority;
            // Opening stock is the sum of base supply quantities over the demand's supply rows
            // whose related form is STK_Inventory. If there are no such rows, the sum is 0.
            mrpReserveLinkView.BaseOpenStockQty = mrpDemandContext.SupplyDataEntities.Where(o => ((SupplyData)o).RelationFormId_Id == "STK_Inventory")
                .Sum(o => ((SupplyData)o).BaseSupplyQty);
            return mrpReserveLinkView.DataEntity;
        }

        /// <summary>
        /// 获取MRP单据信息
        /// </summary>
        private List<OriBillInfo> GetMrpBillInfo(IEnumerable<DynamicObject> demandRows)
        {
            // For each demand row, adds the related bill and, when a parent form ID is present,
            // the parent bill. The result therefore has one or two entries per row and may repeat
            // bills.
            List<OriBillInfo> tmpOriBillInfo = new List<OriBillInfo>();

            foreach (var item in demandRows)
            {
                // The related fields are read with the indexer and ToString. The parent entry ID
                // below is read with GetDynamicValue and may be null.
                tmpOriBillInfo.Add(new OriBillInfo(item[$"{nameof(DemandData.RelationFormId_Id)}"].ToString(),
                    item[$"{nameof(DemandData.RelationInterId)}"].ToString(),
                    item[$"{nameof(DemandData.RelationEntryId)}"].ToString()));

                if (!string.IsNullOrWhiteSpace(item.GetDynamicValue(nameof(DemandData.ParentFormId_Id), default(string))))
                {
                    tmpOriBillInfo.Add(new OriBillInfo(item[$"{nameof(DemandData.ParentFormId_Id)}"].ToString(),
                        item[$"{nameof(DemandData.ParentInterId)}"].ToString(),
                        item.GetDynamicValue(nameof(DemandData.ParentEntryId), default(string))));
                }
            }

            return tmpOriBillInfo;
        }


        /// <summary>
        /// 支持预留服务异步执行，这个方法可以放在作业计划任务或者作业计划队列中执
        /// </summary>
        public void CallReserveServiceFromTaskQueue(Context ctx)
        {

        }


        /// <summary>
        /// 解析任务队列序列化参数信息，并进行预留服务调用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveSerializeArgs">序列化参数</param>
        public void ExcuteReserveService(Context ctx, ReserveSerializeArgs reserveSerializeArgs)
        {
            // Dispatches on the stored method name. The argument object is cast through object to
            // the type each target method takes, so a name paired with an argument of another type
            // throws InvalidCastException. An unknown name does nothing.
            string methodName = reserveSerializeArgs.ReserveServiceMethodName;
            switch(methodName)
            {
                case "ReserveLinkOnConvert":
                    ReserveLinkOnConvert(ctx, (ReserveConvertArgs)(object)reserveSerializeArgs.ReserveSeriviceArgs, reserveSerializeArgs.Option);
                    break;
                case "ReserveLinkOnUnConvert":
                    ReserveLinkOnUnConvert(ctx, (ReserveArgs<OriBillInfo>)(object)reserveSerializeArgs.ReserveSeriviceArgs, reserveSerializeArgs.Option);
                    break;
                case "ReleaseReserveLink":
                    ReleaseReserveLink(ctx, (ReserveArgs<ReleaseRowInfo>)(object)reserveSerializeArgs.ReserveSeriviceArgs, reserveSerializeArgs.Option);
                    break;
                case "ReleaseReserveLinkByOutStock":
                    ReleaseReserveLinkByOutStock(ctx, (ReserveArgs<ConvertRowInfo>)(object)reserveSerializeArgs.ReserveSeriviceArgs, reserveSerializeArgs.Option);
                    break;
                case "OnBizBillChange":
                    OnBizBillChange(ctx, (ReserveArgs<ReserveChangeRow>)(object)reserveSerializeArgs.ReserveSeriviceArgs, reserveSerializeArgs.Option);
                    break;
                case "CleanLinkConvertLogByTargetBill":
                    // CleanLinkConvertLogByTargetBill takes no option, and
                    // UnLockInvByReserveUnenable is passed null in place of one.
                    CleanLinkConvertLogByTargetBill(ctx, (ReserveArgs<OriBillInfo>)(object)reserveSerializeArgs.ReserveSeriviceArgs);
                    break;
                case "UnLockInvByReserveUnenable":
                    UnLockInvByReserveUnenable(ctx, (ReserveArgs<ConvertRowInfo>)(object)reserveSerializeArgs.ReserveSeriviceArgs, null);
                    break;
            }

        }

        /// <summary>
        /// 预留服务参数序列化
        /// </summary>
        public void ReserveArgsSerializer(Context ctx, ReserveSerializeArgs serializeArgs)
        {
            // A null argument writes nothing to the queue.
            if (serializeArgs == null)
            {
                return;
            }

            //获取参数信息
            string sql = string.Empty;
            List<SqlParam> insertParam = new List<SqlParam>();
            //构建序列化数据
            BinaryFormatter formatter = new BinaryFormatter();
            // The modify time and a new sequential GUID are set on the args before serializing, so
            // both are stored inside the bytes as well as in their own columns.
            DateTime systemDate = AppServiceContext.GetSysDate(ctx);
            serializeArgs.ModifyTime = systemDate;
            serializeArgs.FId = SequentialGuid.NewGuid().ToString("N");

            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, serializeArgs);
                stream.Flush();
                // After serializing, the stream is rewound so its full length can be copied into
                // the byte array.
                stream.Position = 0;
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, Convert.ToInt32(stream.Length));
                // Each call inserts one queue row: the ID, the serialized bytes in FArgsXml, the
                // method name that ExcuteReserveService dispatches on, and the modify time used
                // for ordering on read.
                sql = string.Format("INSERT INTO {0}(FID, FArgsXml,FMethodName,FModifyDate)",
                    "T_PLN_RESERVETASKQUEUE") +
                    " VALUES (@FId,@FArgsXml,@FMethodName,@FModifyDate)";

                insertParam = new List<SqlParam>();
                insertParam.Add(new SqlParam("@FId", System.Data.DbType.String, serializeArgs.FId));
                insertParam.Add(new SqlParam("@FArgsXml", System.Data.DbType.Binary, bytes));
                insertParam.Add(new SqlParam("@FMethodName", System.Data.DbType.String, serializeArgs.ReserveServiceMethodName));
                insertParam.Add(new SqlParam("@FModifyDate", System.Data.DbType.DateTime, serializeArgs.ModifyTime));
                AppServiceContext.DbUtils.Execute(ctx, sql, insertParam);
            }
        }
        /// <summary>
        /// 获取预留参数 并反序列化
        /// </summary>
        public List<ReserveSerializeArgs> GetReserveArgByDeserialize(Context ctx)
        {
            List<IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs.ReserveSerializeArgs> returnArgs = new List<ReserveSerializeArgs>();
            // Reads every queued row, oldest first by FModifyDate, so the calls can be replayed in
            // the order they were queued. Rows are not removed here.
            string sql = string.Format("SELECT FID,FArgsXml,FMethodName,FModifyDate FROM {0} ORDER BY FModifyDate ASC",
                "T_PLN_RESERVETASKQUEUE");

            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
            {
                while (dataReader.Read())
                {
                    byte[] bytes = (byte[])dataReader["FArgsXml"];

                    BinaryFormatter formatter = new BinaryFormatter();
                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        // Each row's bytes are deserialized back into ReserveSerializeArgs, and a
                        // null result is skipped.
                        ReserveSerializeArgs serializeArgs = (ReserveSerializeArgs)formatter.Deserialize(stream);
                        if (serializeArgs != null)
                        {
                            returnArgs.Add(serializeArgs);
                        }
                    }

                }
            }

            return returnArgs;
        }

        /// <summary>
        /// 创建父项需求序列
        /// </summary>
        private void CreateParentInfo(List<SupplyRowInfo> parentBillReserveInfo, IDataReader dr)
        {
            // Appends one SupplyRowInfo per reader row, holding the source demand bill, the base
            // supply quantity and the yield rate. The reader must expose the columns SrcFormId,
            // SrcInterId, SrcEntryId, SrcBillNo, BaseSupplyQty and YieldRate.
            while (dr.Read())
            {
             
                parentBillReserveInfo.Add(
                        new SupplyRowInfo
                        {
                            SrcDemandInfo = new OriBillInfo(dr["SrcFormId"].ToString(),
                                dr["SrcInterId"].ToString(),
                                dr["SrcEntryId"].ToString())
                            {
                                BillNo = dr["SrcBillNo"].ToString()
                            },
                            BaseQty = Convert.ToDecimal(dr["BaseSupplyQty"]),
                            YieldRate = Convert.ToDecimal(dr["YieldRate"]),

                        });
            }
        }
    }
    #endregion
}

namespace IxbeNo.MFG.PLN.App.Core.ReservePlugIn
{
    #region 预留关联关系解除
    /// <summary>
    /// 物料兑现时特殊处理，用预留关联单的入库业务退回作为物料兑换的单据
    /// </summary>
    public class FeedMtrlOutStockReservePlugIn : AbstractReserveServicePlugIn
    {
        /// <summary>
        /// 物料兑现时特殊处理，用预留关联单的入库业务退回作为生产领料单的物料兑换的单据，这样才能保证退回时能根据此信息找到；
        /// 否则跟随生产订单入库的处理逻辑，这个兑换逻辑应该是低优先级的业务
        /// </summary>
        /// <param name="e"></param>
        [Kingdee.BOS.Util.HotUpdate]
        public override void BeforeOutStockDataClassify(ReserveLinkBeforeOutStockArgs e)
        {
            // Runs the base handling first. Then, for releases whose target form is PRD_FeedMtrl
            // or SUB_FEEDMTRL (compared case-insensitively), it replaces the source bill's form,
            // interior ID, entry ID, entry key and bill number with the target bill's. Other
            // releases are left unchanged.
            base.BeforeOutStockDataClassify(e);
            //过滤出生产领料单的兑现，把兑换出库类追踪信息改成自身的FormID
            if (ListUtils.IsEmpty(e.ReleaseByOutSotck))
            {
                return;
            }
            var needHandleDatas = e.ReleaseByOutSotck.Where(p=> StringUtils.EqualsIgnoreCase(p.TargetBillInfo.FormID, "PRD_FeedMtrl")||StringUtils.EqualsIgnoreCase(p.TargetBillInfo.FormID, "SUB_FEEDMTRL")).ToList();
            foreach (var item in needHandleDatas)
            {
                item.SrcBillInfo.FormID = item.TargetBillInfo.FormID;
                item.SrcBillInfo.InterID = item.TargetBillInfo.InterID;
                item.SrcBillInfo.EntryID = item.TargetBillInfo.EntryID;
                item.SrcBillInfo.Entrykey = item.TargetBillInfo.Entrykey;
                item.SrcBillInfo.BillNo = item.TargetBillInfo.BillNo;
            }
        }
    }
    #endregion
}
