/*
 * Turns production-order demand rows into approved reserve bills and reserve link records. Do
 * keeps only the requested rows whose source entry belongs to a production order with requirement
 * type SelfMRP, and caches that order data. It then groups the rows by source form, header and
 * entry, reuses a stored reserve bill for each group or creates one, and updates or appends one
 * bill row per supply row. Existing bills are saved as approved without new numbers and merged
 * into the links read from the database, while new bills get numbers and each of their rows
 * becomes a new link. Every resulting link header is appended to ReservelinkData. Call order
 * matters: GetIndependDemand fills the order cache that CreateReserveBill reads, and bills get
 * primary keys and are saved before links copy their Ids.
 */
namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    using Kingdee.BOS;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FormElement;
    using Kingdee.BOS.Core.SqlBuilder;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.EntityHelper;
    using IxbeNo.Core.MFG.PLN.Reserved;
    using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
    using IxbeNo.MFG.App;
    using IxbeNo.MFG.Common.BusinessEntity.PLN;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 生成独立需求产生库存
    /// </summary>
    public class IndependDemandToInvAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 数据库中已存在的预留单
        /// </summary>
        private IEnumerable<DynamicObject> reserveBillsInDb;

        /// <summary>
        /// 预留单元数据
        /// </summary>
        private FormMetadata reserveBillMetaData;

        /// <summary>
        /// 预留关系类型
        /// </summary>
        private DynamicObjectType linkType;

        /// <summary>
        /// 预留关系行类型
        /// </summary>
        private DynamicObjectType linkEntryType;

        /// <summary>
        /// 计算事件代理
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 预留关系元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 需求预留数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 预留关系数据(数据库)
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 转换请求行
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertSelectRow> IndependDemandToInv { get; set; }

        /// <summary>
        /// 预留关系数据
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 基础时间
        /// </summary>
        [InputProperty]
        public DateTime SysDateTime { get; set; }

        /// <summary>
        /// 独立需求单据信息
        /// </summary>
        private List<DynamicObject> IndependDemandBillInfo { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public override string Name => "IndependDemandToInvAction";

        /// <summary>
        /// 执行
        /// </summary>
        public override void Do()
        {
            // With nothing to convert, ReservelinkData is left untouched and no metadata is loaded
            // and no query is run.
            if (ListUtils.IsEmpty(this.IndependDemandToInv))
            {
                return;
            }

            List<DynamicObject> existsBill = new List<DynamicObject>();
            List<DynamicObject> newBill = new List<DynamicObject>();

            // Replaces the input with only the rows whose source entry is a SelfMRP production
            // order entry. This call also fills IndependDemandBillInfo, which CreateReserveBill
            // reads, so it must run before any bill is created.
            this.IndependDemandToInv = this.GetIndependDemand(this.IndependDemandToInv);

            // Returns here when no requested row matched a qualifying order entry.
            if (ListUtils.IsEmpty(this.IndependDemandToInv))
            {
                return;
            }

            // Types for new link headers and their FEntity rows; ConvertBillToLink and
            // ConvertBillEntryToLinkEntry rely on these being set before they run.
            this.linkType = this.LinkMetaData.BusinessInfo.GetDynamicObjectType();
            this.linkEntryType = this.LinkMetaData.BusinessInfo.GetEntity("FEntity").DynamicObjectType;

            // 预留单元数据
            this.reserveBillMetaData = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_RESERVE", true);
            // Stored bills are read once for the source keys of all remaining rows, not once per
            // group.
            var oriBillInfo = this.IndependDemandToInv.Select(p => p.SrcBillInfo).ToList();

            // 获取已存在预留单
            this.reserveBillsInDb = this.DataService.GetReserveBillByCreateSource(
                oriBillInfo,
                this.reserveBillMetaData);

            // One group per source form, header and entry key, and each group maps to one reserve
            // bill. For example, three supply rows for the same order entry end up as three rows
            // on a single bill.
            var billEntryIds = this.IndependDemandToInv.GroupBy(
                p => new { SourceFormId = p.SrcBillInfo.FormID, SourceInterId = p.SrcBillInfo.InterID, SourceEntryId = p.SrcBillInfo.EntryID });

            // 转换
            foreach (var subGroup in billEntryIds)
            {
                // 已存在单据
                var existBillRow = this.reserveBillsInDb.Where(
                    p => p.GetDynamicObjectItemValue("SourceFormId_Id", string.Empty) == subGroup.Key.SourceFormId
                    && p.GetDynamicObjectItemValue("SourceInterId", string.Empty) == subGroup.Key.SourceInterId
                    && p.GetDynamicObjectItemValue("SourceEntryId", string.Empty) == subGroup.Key.SourceEntryId);

                DynamicObject existsBillInfo = null;

                // 已存在单据
                if (existBillRow.Count() > 0)
                {
                    // If several stored bills share the same source keys, only the first is used
                    // and changed.
                    existsBillInfo = existBillRow.FirstOrDefault();
                    existsBill.Add(existsBillInfo);
                }
                else
                {
                    // A new header takes its source keys, demand date and order data from the
                    // group's first row. All rows of a group share the same source keys.
                    var firstRow = subGroup.FirstOrDefault();

                    existsBillInfo = this.CreateReserveBill(firstRow);
                    newBill.Add(existsBillInfo);
                }

                // Rows are changed or added directly in this collection, so existsBill and newBill
                // hold the modified bill objects.
                var existEntryInfo = existsBillInfo["Entity"] as DynamicObjectCollection;

                foreach (var supplyRow in subGroup)
                {
                    // 判断是否已生成
                    var existenEntry = existEntryInfo.Where(p =>
                    p.GetDynamicObjectItemValue("StockFormId", "-1") == ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.FormID
                    && p.GetDynamicObjectItemValue("StockInterId", "-1") == ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.InterID
                    && p.GetDynamicObjectItemValue("StockEntryId", "-1") == ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.EntryID
                    && StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)supplyRow).InventoryInfo.FormID, "STK_Inventory"));

                    // A stored row counts as the same supply when its stock keys equal the
                    // request's supply bill keys and the inventory form is STK_Inventory, compared
                    // ignoring case. Any other supply row never matches and always adds a new row.
                    var entyrRow = existenEntry.FirstOrDefault();

                    // 如果生成，则修改
                    if (entyrRow != null)
                    {
                        ReserveBillView.Entity entity = new ReserveBillView.Entity(entyrRow);

                        // Overwrites supply keys, dates, quantities and status on the matched
                        // stored row from the current request row.
                        this.SetReserveBillEntryRow(entity, supplyRow);
                    }
                    else
                    {
                        // 否则增加单据行
                        this.AddReserveBillEntry(existEntryInfo, supplyRow);
                    }
                }

                // Loads the objects referenced by this bill's rows, new and changed ones alike,
                // before the bill is saved.
                AppServiceContext.DBService.LoadReferenceObject(this.Context, existEntryInfo.ToArray(), existEntryInfo.DynamicCollectionItemPropertyType, false);
            }

            // Existing bills are handled before new ones, and both calls save the bills before
            // reading their Ids. Each call adds link headers to ReservelinkData, so that list must
            // be non-null when Do runs.
            this.CreateReserveLinkByExistsBill(existsBill);

            // 保存单据
            this.CreateReserveLinkByNewBill(newBill);
        }

        /// <summary>
        /// 设置单据审核
        /// </summary>
        /// <param name="reserveBills">预留单元</param>
        /// <param name="isNeedCreateBillNo">是否需要创建单据编号</param>
        private IEnumerable<DynamicObject> SetAuditReserveBill(IEnumerable<DynamicObject> reserveBills, bool isNeedCreateBillNo)
        {
            var sysDateTime = this.SysDateTime;

            var billInitParam = new Dictionary<string, Object>();
            var billNoList = new List<BillNoInfo>();

            billInitParam["CodeTime"] = 0;
            billInitParam["UpdateMaxNum"] = 1;

            if (isNeedCreateBillNo)
            {
                // Requests one number per bill; the numbers are used in enumeration order below.
                // Both callers pass a List, so the order is the same both times.
                billNoList = AppServiceContext.BusinessDataService.GetBillNo(this.Context, this.reserveBillMetaData.BusinessInfo, reserveBills.ToArray(), billInitParam, "");
            }

            int billIndex = 0;

            foreach (DynamicObject item in reserveBills)
            {
                var reserveBill = new ReserveBillView(item);

                if (isNeedCreateBillNo)
                {
                    reserveBill.BillNo = billNoList[billIndex].BillNo;
                    billIndex++;
                }

                // Every bill gets status "C", with the current user and SysDateTime as approver
                // and modifier, whether it is new or was already stored.
                reserveBill.DocumentStatus = "C";
                reserveBill.ApproverId_Id = this.Context.UserId;
                reserveBill.ApproveDate = sysDateTime;
                reserveBill.ModifierId_Id = this.Context.UserId;
                reserveBill.ModifyDate = sysDateTime;
            }

            var reserveBillDt = this.reserveBillMetaData.BusinessInfo.GetDynamicObjectType();
            AppServiceContext.DBService.LoadReferenceObject(this.Context, reserveBills.ToArray(), reserveBillDt, false);
            // Primary keys are assigned before saving so the link conversion after this call can
            // copy bill and row Ids.
            AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, reserveBills.ToArray(), reserveBillDt);

            MFGDataManagerUtil.SaveData(this.Context, reserveBills, reserveBillDt, true);

            // Returns the same sequence it received, now carrying numbers, status and keys.
            return reserveBills;
        }

        /// <summary>
        /// 已存在预留单创建预留关系
        /// </summary>
        /// <param name="reserveBills">预留单元</param>
        private void CreateReserveLinkByExistsBill(IEnumerable<DynamicObject> reserveBills)
        {
            if (ListUtils.IsEmpty(reserveBills))
            {
                return;
            }

            // Stored bills keep their existing numbers; only status, approver and modifier fields
            // change before saving.
            var existsDocument = this.SetAuditReserveBill(reserveBills, false);

            // One pair per bill row, covering every row of every saved bill.
            var documentAsLink = existsDocument
                .SelectMany(p => p["Entity"] as DynamicObjectCollection, (p, d) => new { bill = p, entryRow = d }).ToList();

            // Pairs each bill row with a database link whose source is PLN_RESERVE with this
            // bill's Id and row Id. Keys compare as strings, so a bill Id of 1001 matches a
            // SrcInterID of "1001".
            var existsLinks = existsDocument
                .SelectMany(p => p["Entity"] as DynamicObjectCollection, (p, d) => new { bill = p, entryRow = d })
                .Join(
                    this.ReserveLinkDataInDb,
                    a => new { FormId = "PLN_RESERVE", Id = a.bill["Id"].ToString(), EntryId = a.entryRow["Id"].ToString() },
                    c => new { FormId = c.SrcFormID_Id, Id = c.SrcInterID, EntryId = c.SrcEntryID },
                    (a, c) => { return new { link = c, bill = new ReserveBillView(a.bill), billEntryRow = new ReserveBillView.Entity(a.entryRow) }; })
                .ToList();

            // Keeps bill rows with no stored link, found by comparing the wrapped row objects from
            // the join with the flattened rows.
            var newLinks = documentAsLink.Where(p => !existsLinks.Select(a => a.billEntryRow.DataEntity).Contains(p.entryRow));

            foreach (var document in newLinks)
            {
                // 单据主键
                var orderHeader = new ReserveBillView(document.bill);
                var orderRow = new ReserveBillView.Entity(document.entryRow);

                // 新增预留关系
                if (orderRow.ReserveStatus == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.KdReserve).ToString())
                {
                    // Only rows whose status is KdReserve get a new link header; rows with any
                    // other status get no link here.
                    var link = this.ConvertBillToLink(orderHeader, orderRow);
                    // The header's demand quantity is the sum over its rows, which here is the
                    // single row's BaseSupplyQty.
                    link.BaseDemandQty = link.EntityList.Sum(p => p.BaseSupplyQty);
                    this.ReservelinkData.Add(link.DataEntity);
                }
            }

            // 预留单现有行
            foreach (var item in existsLinks)
            {
                // 存在的预留关系行
                var linkRowIds = item.link.EntityList.Select(p => p.ReserveBillEntryID).ToList();

                // 存在的预留关系
                if (item.billEntryRow.ReserveStatus == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.KdReserve).ToString())
                {
                    // 不存在的预留关系行
                    if (!linkRowIds.Contains(item.billEntryRow.Id.ToString()))
                    {
                        // The stored link has no row pointing to this bill row, so one is built
                        // from the bill row and appended to that link.
                        var linkRow = this.ConvertBillEntryToLinkEntry(item.bill, item.billEntryRow);

                        // 修改了单位
                        if (item.link.BaseDemandUnitId_Id <= 0 && item.link.Material_Id == linkRow.SupplyMaterialID_Id)
                        {
                            // Fills a missing demand unit from the supply row when the supply
                            // material is the link's material, the same rule ConvertBillToLink
                            // uses.
                            item.link.BaseDemandUnitId_Id = linkRow.BaseSupplyUnitID_Id;
                        }

                        item.link.EntityList.Add(linkRow);
                    }
                    else
                    {
                        // A stored link row is refreshed only when it also points to an
                        // STK_Inventory supply with the same stock keys. If the supply changed,
                        // the row is left as it was.
                        var exitLinkRow = item.link.EntityList.Where(p =>
                        p.ReserveBillEntryID == item.billEntryRow.Id.ToString()
                        && p.SupplyFormID_Id.Equals("STK_Inventory")
                        && p.StockFormId_Id == item.billEntryRow.StockFormId
                        && p.StockInterId == item.billEntryRow.StockInterId
                        && p.StockEntryId == item.billEntryRow.StockEntryId).FirstOrDefault();

                        // 修改的预留关系
                        if (exitLinkRow != null)
                        {
                            this.SetLinkEntryRow(exitLinkRow, item.bill, item.billEntryRow);
                        }
                    }

                    // 新增预留关系表头
                    if (!this.ReservelinkData.Contains(item.link.DataEntity))
                    {
                        // A link joined to several bill rows is added only once. Its demand
                        // quantity is summed over the rows it holds at that moment, so rows of 4
                        // and 6 give 10.
                        item.link.BaseDemandQty = item.link.EntityList.Sum(p => p.BaseSupplyQty);
                        this.ReservelinkData.Add(item.link.DataEntity);
                    }
                }
            }
        }

        /// <summary>
        /// 获取生成预留单行id
        /// </summary>
        private IEnumerable<ConvertSelectRow> GetIndependDemand(IEnumerable<ConvertSelectRow> convertRows)
        {
            if (ListUtils.IsEmpty(convertRows))
            {
                // Empty input yields null, not an empty sequence.
                return null;
            }

            var srcBillInfo = convertRows.Select(p => p.SrcBillInfo).ToList();

            // Key of the production order's FTreeEntity row, used as the source side of the join
            // below.
            string enttyrField = $"{"FTreeEntity"}_FEntryId";

            // 获取生产订单信息
            ReserveLinkQueryService linkQueryService = new ReserveLinkQueryService();

            // The mapped PRD_MO fields come from the link query service. FReqType is added to the
            // selection under the alias ReqType.
            var orderFields = linkQueryService.GetBillMapFieldByFormId(Context, "PRD_MO", false).ToList();
            orderFields.Add("FReqType as ReqType");

            QueryBuilderParemeter queryParam = null;

            // Keeps only orders whose FReqType equals the SelfMRP value of RequirementType.
            queryParam = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems(orderFields.ToArray()),
                FilterClauseWihtKey = $" {"FReqType"} = '{((int)RequirementType.SelfMRP).ToString()}' ",
            };

            // Joins a table built from the @spFId parameter on FID equal to FTreeEntity_FEntryId,
            // so only order rows whose entry Id was requested come back.
            queryParam.ExtJoinTables.Add(
                new ExtJoinTableDescription()
                {
                    TableName = "TABLE(fn_StrSplit(@spFId,',',1))",
                    TableNameAs = "sp",
                    FieldName = "FID",
                    ScourceKey = enttyrField,
                });

            // Duplicate entry Ids are removed before being passed as an integer table parameter.
            var fParam = new List<SqlParam>() {
            new SqlParam("@spFId",KDDbType.udt_inttable,srcBillInfo.Select(p=>p.EntryID).Distinct().ToArray())};

            var orderInfos = AppServiceContext.QueryService.GetDynamicObjectCollection(
                    Context,
                    queryParam,
                    fParam);

            // Cached for CreateReserveBill, which looks orders up by RelationEntryId.
            this.IndependDemandBillInfo = orderInfos.ToList();

            // 生产订单分录id
            var moEntryIds = orderInfos.Select(p => p["RelationEntryId"].ToString()).ToList();

            // Matches as strings: a convert row survives only if its source EntryID equals the
            // text of some returned RelationEntryId.
            return convertRows.Where(p => moEntryIds.Contains(p.SrcBillInfo.EntryID)).ToList();
        }

        /// <summary>
        /// 新生成预留单
        /// </summary>
        /// <param name="reserveBills">预留单元</param>
        private void CreateReserveLinkByNewBill(IEnumerable<DynamicObject> reserveBills)
        {
            if (ListUtils.IsEmpty(reserveBills))
            {
                return;
            }

            // New bills get numbers from the bill number service, then are saved with keys.
            var newDocument = this.SetAuditReserveBill(reserveBills, true);

            var documentAsLink = newDocument
                .SelectMany(p => p["Entity"] as DynamicObjectCollection, (p, d) => new { bill = new ReserveBillView(p as DynamicObject), billEntryRow = new ReserveBillView.Entity(d) })
                .ToList();

            // Every row of a new bill becomes its own link header with one row. No status check is
            // made, because every row Do adds goes through SetReserveBillEntryRow, which sets
            // KdReserve.
            foreach (var document in documentAsLink)
            {
                // 新增预留关系
                var link = this.ConvertBillToLink(document.bill, document.billEntryRow);
                link.BaseDemandQty = link.EntityList.Sum(p => p.BaseSupplyQty);
                this.ReservelinkData.Add(link.DataEntity);
            }
        }

        /// <summary>
        /// 转换&添加单据到预留关系
        /// </summary>
        /// <param name="bill">预留单头</param>
        /// <param name="billEntryRow">预留单身</param>
        private ReserveLinkView ConvertBillToLink(ReserveBillView bill, ReserveBillView.Entity billEntryRow)
        {
            var linkObj = new DynamicObject(this.linkType);
            var link = new ReserveLinkView(linkObj);

            // Source and demand both point to the reserve bill header and row, with Ids written as
            // strings.
            link.FFormId = "PLN_RESERVELINK";
            link.SrcFormID_Id = "PLN_RESERVE";
            link.SrcInterID = bill.Id.ToString();
            link.SrcEntryID = billEntryRow.Id.ToString();
            link.SrcBillNo = bill.BillNo;

            link.DemandFormID_Id = "PLN_RESERVE";
            link.DemandInterID = bill.Id.ToString();
            link.Material_Id = bill.MaterialId_Id;
            link.DemandEntryID = billEntryRow.Id.ToString();
            link.DemandBillNO = bill.BillNo;
            link.DemandOrgID_Id = bill.DemandOrgID_Id;
            link.DemandDate = bill.DemandDate;

            // Usage values are fixed dosage, a 1 to 1 ratio, a supply rate of 100, no scrap and no
            // BOM row.
            link.BomEntryId = 0;
            link.BaseFixScrapQty = 0;
            link.ScrapRate = 0;
            link.DosageType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMDosageType.Fixed).ToString();
            link.BaseNumerator = 1;
            link.BaseDenominator = 1;
            link.SupRate = 100;

            // 默认预留类型为手工预留
            link.ReserveType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType.KdStrong).ToString();
            // Every link made here gets reserve type KdStrong and priority 99.
            link.Priority = (long)99;
            var entryLink = this.ConvertBillEntryToLinkEntry(bill, billEntryRow);

            // 修改了单位
            if (link.BaseDemandUnitId_Id <= 0 && link.Material_Id == entryLink.SupplyMaterialID_Id)
            {
                // The demand base unit is filled only when it is unset (zero or less) and the
                // supply row is for the same material.
                link.BaseDemandUnitId_Id = entryLink.BaseSupplyUnitID_Id;
            }

            // The header always starts with exactly this one row.
            link.EntityList.Add(entryLink);

            return link;
        }

        /// <summary>
        /// 转换预留单->预留关系
        /// </summary>
        /// <param name="bill">单据头</param>
        /// <param name="entryRow">单据行</param>
        private ReserveLinkView.Entity ConvertBillEntryToLinkEntry(ReserveBillView bill, ReserveBillView.Entity entryRow)
        {
            // A new row of the link entry type is filled by the same routine that refreshes stored
            // rows, so new and refreshed rows carry the same fields.
            var newEntry = new DynamicObject(this.linkEntryType);
            var newEntryView = new ReserveLinkView.Entity(newEntry);

            this.SetLinkEntryRow(newEntryView, bill, entryRow);
            return newEntryView;
        }

        /// <summary>
        /// 设置预留关系行
        /// </summary>
        /// <param name="newEntryView">预留关系行</param>
        /// <param name="bill">单据头</param>
        /// <param name="entryRow">单据行</param>
        private void SetLinkEntryRow(ReserveLinkView.Entity newEntryView, ReserveBillView bill, ReserveBillView.Entity entryRow)
        {
            // Supply and stock keys are copied from the bill row; the stock keys are empty strings
            // for non-inventory supplies.
            newEntryView.SupplyMaterialID_Id = entryRow.SupplyMaterialID_Id;

            newEntryView.SupplyFormID_Id = entryRow.SupplyFormID_Id;
            newEntryView.SupplyInterID = entryRow.SupplyInterID;
            newEntryView.SupplyEntryID = entryRow.SupplyEntryID;
            newEntryView.SupplyBillNO = entryRow.SupplyBillNO;

            newEntryView.StockFormId_Id = entryRow.StockFormId;
            newEntryView.StockInterId = entryRow.StockInterId;
            newEntryView.StockEntryId = entryRow.StockEntryId;

            newEntryView.SupplyOrgId_Id = entryRow.SupplyOrgID_Id;
            newEntryView.SupplyDate = entryRow.SupplyDate;

            // 供应数量
            newEntryView.BaseSupplyUnitID_Id = entryRow.BaseSupplyUnitID_Id;
            // The link's supply quantity comes from the bill row's BaseReserveQty.
            newEntryView.BaseSupplyQty = entryRow.BaseReserveQty;

            newEntryView.SupplyBomID_Id = entryRow.SupplyBomID_Id;
            newEntryView.SupplyAuxpropID_Id = entryRow.SupplyAuxpropID_Id;

            newEntryView.SupplyLot_Id = entryRow.SupplyLot_Id;
            newEntryView.SupplyLot_Text = entryRow.SupplyLot_Text;

            newEntryView.SupplyMtoNO = entryRow.SupplyMtoNO;

            // Supply priority is looked up in DataService by the supply form id.
            newEntryView.SupplyPriority = this.DataService.GetSupplyPriority(entryRow.SupplyFormID_Id);

            // 来源单据key
            newEntryView.ReserveBillInterID = bill.Id.ToString();
            newEntryView.ReserveBillNO = bill.BillNo;
            // The ReserveBillEntryID written here is what CreateReserveLinkByExistsBill checks to
            // decide whether a stored link already has a row for a bill row.
            newEntryView.ReserveBillEntryID = entryRow.Id.ToString();

            // Every row built or refreshed here gets link type KdByManual.
            newEntryView.LinkType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.KdByManual).ToString();
        }

        /// <summary>
        /// 审核预留单
        /// </summary>
        /// <param name="reserveBills">预留单元</param>
        private void AuditReserveBill(IEnumerable<DynamicObject> reserveBills)
        {
            bool isSuccess = false;

            // Distinct FID of all given bills; the audit step below uses all of them.
            var reserveBillIds = reserveBills.Select(p => p["FID"].ToString()).Distinct();

            // Bills in status Z, A or D are submitted first.
            var notAuditBillIds = reserveBills.Where(p => p.GetDynamicObjectItemValue("DocumentStatus", '\0') == 'Z' || p.GetDynamicObjectItemValue("DocumentStatus", '\0') == 'A'
            || p.GetDynamicObjectItemValue("DocumentStatus", '\0') == 'D')
                .Select(p => p["FID"].ToString()).Distinct();

            if (notAuditBillIds.Count() > 0)
            {
                var operation = OperateOption.Create();

                var result = AppServiceContext.SubmitService.Submit(
            this.Context,
            this.reserveBillMetaData.BusinessInfo,
            notAuditBillIds.Select(p => (object)p).ToArray(),
            "Submit",
            operation);

                isSuccess = result.IsSuccess;
            }

            // Audit runs only after a successful submit. If no bill needed submitting, isSuccess
            // stays false and the audit is skipped as well; when it runs, it covers every bill Id,
            // including those not submitted here.
            if (isSuccess)
            {
                var statusParams = new List<object>();
                statusParams.Add("1");
                statusParams.Add("");

                List<System.Collections.Generic.KeyValuePair<object, object>> primaryKeys = new List<System.Collections.Generic.KeyValuePair<object, object>>();

                foreach (string key in reserveBillIds)
                {
                    primaryKeys.Add(new KeyValuePair<object, object>(key, ""));
                }

                var resultSet = AppServiceContext.SetStatusService.SetBillStatus(this.Context, this.reserveBillMetaData.BusinessInfo, primaryKeys, statusParams, "Audit");

                isSuccess = resultSet.IsSuccess;
            }
        }

        /// <summary>
        /// 创建预留单据头
        /// </summary>
        /// <param name="selectRow">选中行</param>
        private DynamicObject CreateReserveBill(ConvertSelectRow selectRow)
        {
            var objDT = this.reserveBillMetaData.BusinessInfo.GetDynamicObjectType();
            var reserveObj = new DynamicObject(objDT);

            // A form model with a default value calculator fills the new header with the form's
            // default values before the fields below are set.
            var model = new Kingdee.BOS.App.Core.PlugInProxy.DynamicFormModelProxy();

            var sp = new ForgaldeRoProvider();
            sp.Add(typeof(IDefaultValueCalculator), new Kingdee.BOS.App.Core.DefaultValueService.DefaultValueCalculator());

            model.SetContext(this.Context, this.reserveBillMetaData.BusinessInfo, (IResourceServiceProvider)sp);
            model.DataObject = reserveObj;
            model.ClearNoDataRow();

            var actNotice = new ReserveBillView(reserveObj);

            // Order data is the cached row whose RelationEntryId equals the source entry.
            // GetIndependDemand kept only rows that have such an order, so a match is expected.
            var selectOrderInfo = this.IndependDemandBillInfo
                .Where(p => p.GetDynamicObjectItemValue("RelationEntryId", "-1") == selectRow.SrcBillInfo.EntryID)
                .FirstOrDefault();

            actNotice.SourceFormId_Id = selectRow.SrcBillInfo.FormID;
            actNotice.SourceInterId = selectRow.SrcBillInfo.InterID;
            actNotice.SourceEntryId = selectRow.SrcBillInfo.EntryID;

            // The demand organization comes from the order's SupplyOrgId and the material from its
            // MaterialId, with 0 used when the field has no value.
            actNotice.DemandOrgID_Id = (long)selectOrderInfo.GetDynamicObjectItemValue("SupplyOrgId_Id", 0L);

            // 需求日期
            actNotice.DemandDate = ((ReserveLinkSupplyRow)selectRow).SupplyDate;

            // 物料
            actNotice.MaterialId_Id = (long)selectOrderInfo.GetDynamicObjectItemValue("MaterialId_Id", 0L);

            // The reserve end date is set to the latest date DateTime can hold.
            actNotice.ReserveEndDate = DateTime.MaxValue.Date;

            // The form id is taken from the loaded PLN_RESERVE metadata, not written as a literal.
            actNotice.FFormId = this.reserveBillMetaData.BusinessInfo.GetForm().Id;

            actNotice.CreatorId_Id = this.Context.UserId;
            actNotice.CreateDate = this.SysDateTime;

            actNotice.FCancelStatus = "A";

            _ = actNotice.EntityList.DynamicObjects as DynamicObjectCollection;

            // Returns an unsaved header; its keys and bill number are set later in
            // SetAuditReserveBill.
            return reserveObj;
        }

        /// <summary>
        /// 在预留单上添加单据行
        /// </summary>
        /// <param name="entryData">预留单行</param>
        /// <param name="supplyRow">需求转换行</param>
        private void AddReserveBillEntry(DynamicObjectCollection entryData, ConvertSelectRow supplyRow)
        {
            DynamicObject entryRowObj = null;

            // The row is created with the collection's own item type so it can be added to it.
            entryRowObj = new DynamicObject(entryData.DynamicCollectionItemPropertyType);

            var entry = new ReserveBillView.Entity(entryRowObj);
            this.SetReserveBillEntryRow(entry, supplyRow);

            // Seq is one more than the highest existing Seq, or 1 for an empty collection; for
            // example, rows with Seq 1, 2 and 5 give 6.
            var curSeq = (ListUtils.IsEmpty(entryData) ? 0 : entryData.Max(p => p.GetDynamicObjectItemValue("Seq", 0))) + 1;
            entry.Seq = curSeq;

            entryData.Add(entry.DataEntity);
        }

        /// <summary>
        /// 转换->预留单身
        /// </summary>
        /// <param name="entryRowView">单身</param>
        /// <param name="supplyRow">需求导向请求行</param>
        private void SetReserveBillEntryRow(ReserveBillView.Entity entryRowView, ConvertSelectRow supplyRow)
        {
            // Each access casts to ReserveLinkSupplyRow, so a row of any other type throws
            // InvalidCastException.
            entryRowView.SupplyMaterialID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyMaterialID;
            entryRowView.SupplyOrgID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyOrgID;
            entryRowView.SupplyDate = ((ReserveLinkSupplyRow)supplyRow).SupplyDate;

            // 供应单据信息
            if (((ReserveLinkSupplyRow)supplyRow).InventoryInfo.FormID.Equals("STK_Inventory"))
            {
                // For inventory supply, the request's supply bill keys go into the stock fields
                // and the inventory keys into the supply fields. The form test here is exact,
                // while Do ignores case.
                entryRowView.StockFormId = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.FormID;
                entryRowView.StockInterId = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.InterID;
                entryRowView.StockEntryId = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.EntryID;
                entryRowView.SupplyFormID_Id = ((ReserveLinkSupplyRow)supplyRow).InventoryInfo.FormID;
                entryRowView.SupplyInterID = ((ReserveLinkSupplyRow)supplyRow).InventoryInfo.InterID;
                entryRowView.SupplyEntryID = ((ReserveLinkSupplyRow)supplyRow).InventoryInfo.EntryID;
                entryRowView.SupplyBillNO = ((ReserveLinkSupplyRow)supplyRow).InventoryInfo.BillNo;
            }
            else
            {
                // Other supplies take the supply keys from the supply bill and set the stock
                // fields to empty strings.
                entryRowView.SupplyFormID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.FormID;
                entryRowView.SupplyInterID = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.InterID;
                entryRowView.SupplyEntryID = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.EntryID;
                entryRowView.SupplyBillNO = ((ReserveLinkSupplyRow)supplyRow).SupplyBillInfo.BillNo;
                entryRowView.StockFormId = string.Empty;
                entryRowView.StockInterId = string.Empty;
                entryRowView.StockEntryId = string.Empty;
            }

            // 供应单位
            entryRowView.BaseSupplyUnitID_Id = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyUnitID;

            // 供应数量
            entryRowView.BaseReserveQty = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyQty;

            // 预留状态
            entryRowView.ReserveStatus = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.KdReserve).ToString();

            // Stock, location, BOM, lot, aux property and MTO fields are copied straight from the
            // request row.
            entryRowView.SupplyStockID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyStockID;
            entryRowView.SupplyStockLocID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyStockLocID;
            entryRowView.SupplyBomID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyBomID;
            entryRowView.SupplyLot_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyLotId;
            entryRowView.SupplyLot_Text = ((ReserveLinkSupplyRow)supplyRow).SupplyLot_Text;
            entryRowView.SupplyAuxpropID_Id = ((ReserveLinkSupplyRow)supplyRow).SupplyAuxpropID;
            entryRowView.SupplyMtoNO = ((ReserveLinkSupplyRow)supplyRow).SupplyMtoNO;

            // 增加 001接口字段
            entryRowView.SupplyUnitID_Id = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyUnitID; // 供应单位
            entryRowView.BaseSupplyUnitID_Id = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyUnitID; // 基本供应单位
            // Every quantity field, current and base, receives the request's BaseSupplyQty, and
            // both units get its BaseSupplyUnitID. A request of 50 base units therefore gives 50
            // on all of them, and BaseReserveQty then feeds the link's BaseSupplyQty.
            entryRowView.ReserveQty = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyQty; // 当前预留数量
            entryRowView.BaseReserveQty = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyQty; // 基本预留数量
            entryRowView.SupplyQty = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyQty; // 供货数量
            entryRowView.BaseSupplyQty = ((ReserveLinkSupplyRow)supplyRow).BaseSupplyQty; // 基本供应数量
        }
    }
}
