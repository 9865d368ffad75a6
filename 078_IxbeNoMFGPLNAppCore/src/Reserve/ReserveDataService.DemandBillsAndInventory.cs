/*
 * Gathers demand and inventory data for building reserve links. GetDemandBillQueryParemeter builds
 * one query per demand form from that form's MRP link mapping. GetDemandBillInfo runs those
 * queries and turns each returned row into a ReserveLinkView, settling its reserve type along the
 * way. Other methods do four lookups: they find reserve bills by their source bill keys through a
 * session temp table, load inventory records with their logs or update rows for a transaction,
 * keep only transfer entries whose destination stock allows MRP, and derive a material's
 * plan-affecting flags. GetMaterialById fills the class fields materalCache and materalMeta, which
 * persist across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public partial class ReserveDataService : AppServerObject
    {
        /// <summary>
        /// Runs each query parameter in turn and maps every returned row into one ReserveLinkView,
        /// so the list holds rows of all queries in query order. Absent values fall back to
        /// defaults: empty strings for form id, inter id, entry id and bill number; 0 for material,
        /// org, unit and quantity; DateTime.Now for demand date; "3" for reserve type; and 99 for
        /// priority.
        /// </summary>
        public List<ReserveLinkView> GetDemandBillInfo(IEnumerable<QueryBuilderParemeter> queryParmeters)
        {
            var list = new List<ReserveLinkView>();
            foreach (QueryBuilderParemeter queryParameter in queryParmeters)
            {
                DynamicObjectCollection costCenterSupplyMode = AppServiceContext.QueryService
                    .GetDynamicObjectCollection(this.Context, queryParameter);
                foreach (DynamicObject costCenterDyn in costCenterSupplyMode)
                {
                    ReserveLinkView item = ReserveLinkView.Create();
                    item.DemandFormID_Id = costCenterDyn.GetDynamicObjectItemValue<string>("RelationFormId_Id", "");
                    item.DemandInterID = costCenterDyn.GetDynamicObjectItemValue<string>("RelationInterId", "");
                    item.DemandEntryID = costCenterDyn.GetDynamicObjectItemValue<string>("RelationEntryId", "");
                    item.DemandBillNO = costCenterDyn.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                    item.Material_Id = costCenterDyn.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                    item.DemandOrgID_Id = costCenterDyn.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0);
                    // A row without a demand date gets the time of the call, so two calls on the
                    // same data can give different dates.
                    item.DemandDate = costCenterDyn.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
                    item.ReserveType = costCenterDyn.GetDynamicObjectItemValue<string>("ReserveType",
                        "3");
                    item.Priority = costCenterDyn.GetDynamicObjectItemValue<long>("Priority", 99);
                    item.BaseDemandUnitId_Id =
                        costCenterDyn.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                    item.BaseDemandQty =
                        costCenterDyn.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                    list.Add(item);
                }
            }

            return list;
        }
        /// <summary>
        /// Same mapping as the overload above, but the reserve type can be re-derived for chosen
        /// forms. That happens only when both type arguments are non-blank, reserveBuildType is
        /// "1", and demandFormIds contains the row's form id in upper invariant case. Ids in
        /// demandFormIds must therefore already be upper case to match. Rows failing any of these
        /// checks keep the plain row value with "3" as default.
        /// </summary>
        public List<ReserveLinkView> GetDemandBillInfo(IEnumerable<QueryBuilderParemeter> queryParmeters,
            List<string> demandFormIds, string reserveBuildType, string soOrFoPushReserveType)
        {
            var list = new List<ReserveLinkView>();
            foreach (QueryBuilderParemeter queryParameter in queryParmeters)
            {
                DynamicObjectCollection costCenterSupplyMode = AppServiceContext.QueryService
                    .GetDynamicObjectCollection(this.Context, queryParameter);
                foreach (DynamicObject costCenterDyn in costCenterSupplyMode)
                {
                    ReserveLinkView item = ReserveLinkView.Create();
                    item.DemandFormID_Id = costCenterDyn.GetDynamicObjectItemValue<string>("RelationFormId_Id", "");
                    item.DemandInterID = costCenterDyn.GetDynamicObjectItemValue<string>("RelationInterId", "");
                    item.DemandEntryID = costCenterDyn.GetDynamicObjectItemValue<string>("RelationEntryId", "");
                    item.DemandBillNO = costCenterDyn.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                    item.Material_Id = costCenterDyn.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                    item.DemandOrgID_Id = costCenterDyn.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0);
                    item.DemandDate = costCenterDyn.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
                    if (
                        !ObjectUtils.IsNullOrEmptyOrWhiteSpace(reserveBuildType) &&
                        !ObjectUtils.IsNullOrEmptyOrWhiteSpace(soOrFoPushReserveType) &&
                        (reserveBuildType == "1") && 
                        !ListUtils.IsEmpty(demandFormIds) && 
                        demandFormIds.Contains(item.DemandFormID_Id.ToUpperInvariant()))
                    {
                        // A value of "0" takes the type stored on the row and falls back to the
                        // material's plan setting. Any other non-blank value forces "3".
                        if (soOrFoPushReserveType == "0")
                        {
                            //获取内建单据上存储的预留类型
                            var reserve_type = costCenterDyn.GetDynamicObjectItemValue<string>("ReserveType", null);
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(reserve_type))
                            {
                                item.ReserveType = reserve_type;
                            }
                            else
                            {
                                // Reads the material id from the row again; this is the same value
                                // already put into item.Material_Id.
                                long materalId = costCenterDyn.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                                // Only the first MaterialPlan entry is consulted. A missing
                                // material, missing plan collection or empty collection each leave
                                // ReserveType null here.
                                DynamicObject materal = GetMaterialById(materalId);
                                DynamicObjectCollection materalPlans = materal == null ? null : materal.GetDynamicObjectItemValue<DynamicObjectCollection>(
                                    "MaterialPlan", null);
                                DynamicObject materalPlan = materalPlans == null ? null : materalPlans.FirstOrDefault();
                                item.ReserveType = materalPlan == null ? null :
                                    materalPlan.GetDynamicObjectItemValue<string>("ReserveType", null);
                            }
                        }
                        else
                        {
                            item.ReserveType = "3";
                        }
                        
                        // Keeps the type non-blank on this path. For example, a blank row type on
                        // a material with no plan rows gives null above and ends as "3".
                        if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.ReserveType))
                        {
                            item.ReserveType = "3";
                        }
                    }
                    else
                    {
                        // Rows outside the chosen forms keep exactly the behaviour of the first
                        // overload.
                        item.ReserveType = costCenterDyn.GetDynamicObjectItemValue<string>("ReserveType",
                        "3");
                    }
                    item.Priority = costCenterDyn.GetDynamicObjectItemValue<long>("Priority", 99);
                    item.BaseDemandUnitId_Id =
                        costCenterDyn.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                    item.BaseDemandQty =
                        costCenterDyn.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                    list.Add(item);
                }
            }
            return list;
        }
        /// <summary>
        /// On a cache miss, loads the material with only its base unit and reserve type fields and
        /// stores the result. A null result, when no material is found, is cached too, so repeat
        /// ids never query again. The material metadata is loaded once, on the first miss, and then
        /// reused.
        /// </summary>
        private DynamicObject GetMaterialById(long materalId)
    {
        DynamicObject matDyn = null;
        if (this.materalCache.Keys.Contains(materalId))
        {
            matDyn = this.materalCache[materalId];
        }
        else
        {
            if (this.materalMeta == null)
            {
                this.materalMeta = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "BD_MATERIAL");
            }
            // The sub business info limits the loaded object to these two fields. Reading any
            // other material property from the cached object will not find it.
            BusinessInfo matBusinessInfor =
                this.materalMeta.BusinessInfo.GetSubBusinessInfo(new List<string>()
                {
                    "FBASEUNITID", "FReserveType"
                });
            matDyn = AppServiceContext.ViewService.LoadWithCache(this.Context, new object[] {materalId},
                    matBusinessInfor.GetDynamicObjectType())
                .FirstOrDefault();
            this.materalCache[materalId] = matDyn;
        }

        return matDyn;
    }
        /// <summary>
        /// Groups the demand bills by form id and builds one QueryBuilderParemeter per form. Each
        /// parameter selects the fields that the form's MRP link maps to and is restricted to the
        /// bills' entry ids or header ids. It is meant to be passed to GetDemandBillInfo.
        /// </summary>
        public List<QueryBuilderParemeter> GetDemandBillQueryParemeter(
            IEnumerable<OriBillInfo> demandBillInfo)
        {
            //是否单据体多行
            bool issigleentry = true;
            List<QueryBuilderParemeter> list = new List<QueryBuilderParemeter>();
            ReserveLinkQueryService filter = new ReserveLinkQueryService();
            //重用获取具有相同单据类型的需求单据信息
            var demandform = from p in demandBillInfo
                group p by p.FormID;

            foreach (var formidgroup in demandform)
            {
                FormMetadata tempmeta =
                    (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, formidgroup.Key);
                List<OriBillInfo> mids = formidgroup.ToList();
                // The flag is shared across loop iterations, so it is reset for each form. Without
                // the reset, one header-level form would make every later form filter by header
                // ids.
                issigleentry = true;
                bool linkSingleEntry = true;
                // Only the first link record is used. linkSingleEntry is passed by ref but not
                // read afterwards.
                DynamicObject formLinkData =
                    filter.GetMrpLinkData(Context, formidgroup.Key, ref linkSingleEntry, "").FirstOrDefault();
                IEnumerable<string> supplyKeys = MrpModelUtil.GetMappingTargetFields(this.Context, formLinkData);
                string materialFieldKey = "FDMaterialId";
                DynamicObjectCollection linkInfoCol = formLinkData["LinkEntity"] as DynamicObjectCollection;
                // Finds the destination field linked to the source key FDMaterialId, ignoring
                // case. This gives null when no link row has that source key.
                string materialEntityKey = linkInfoCol.Where(p =>
                        StringUtils.EqualsIgnoreCase(
                            p.GetDynamicObjectItemValue<string>("SrcFieldKey", ""),
                            materialFieldKey))
                    .Select(p => p.GetDynamicObjectItemValue<string>("DstFieldKey", ""))
                    .FirstOrDefault();
                var field = tempmeta.BusinessInfo.GetField(materialEntityKey);
                QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
                string idFieldName = "FID";
                // A material field on the header means the form is filtered by header ids through
                // FID. Otherwise the filter column is the entity key joined to its primary key
                // name, e.g. entity "FEntity" with key "FEntryID" gives "FEntity_FEntryID", and
                // entry ids are used.
                if (field != null && field.Entity is HeadEntity)
                {
                    issigleentry = false;
                }

                List<string> billIds;
                if (issigleentry)
                {
                    idFieldName = field.Entity.Key + "_" +
                                  field.Entity.EntryPkFieldName;
                    billIds = mids.Select(p => p.EntryID).ToList(); //需求单据的单据体Id
                }
                else
                {
                    billIds = mids.Select(p => p.InterID).ToList(); //需求单据的单据头Id
                }

                // With no ids, no join or parameter is added, and the form's query is then not
                // restricted by bill id.
                if (!ListUtils.IsEmpty(billIds))
                {
                    // String-keyed entities use a varchar table parameter and pass 2 to
                    // GetSqlWithCardinality; others use an int table and pass 1. Ids are
                    // de-duplicated so the count given for cardinality matches the values sent.
                    bool isStrType = field.Entity.PkFieldType.Equals(typeof(string));
                    string extTableName = StringUtils.GetSqlWithCardinality(billIds.Distinct().Count(),
                        "@spFId", isStrType ? 2 : 1);
                    // Joins the id table under alias "sp" on its FId column against the chosen id
                    // column, which acts as the filter.
                    var ej = new ExtJoinTableDescription()
                    {
                        TableName = extTableName, TableNameAs = "sp", FieldName = "FId", ScourceKey = idFieldName
                    };
                    paremeter.ExtJoinTables.Add(ej);
                    paremeter.SqlParams.Add(
                        new SqlParam("@spFId", isStrType ? KDDbType.udt_varchartable : KDDbType.udt_inttable,
                            billIds.Distinct().ToArray()));
                }

                paremeter.BusinessInfo = tempmeta.BusinessInfo;
                paremeter.SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems(supplyKeys.ToArray());
                list.Add(paremeter);
            }

            return list;
        }
        /// <summary>
        /// Writes the source keys into a session temp table and joins it with T_PLN_RESERVEBILL on
        /// source form, inter and entry ids. It then loads the distinct matching reserve bills with
        /// the given metadata's full type. An empty source set leads to a Load call with an empty
        /// id array.
        /// </summary>
        public DynamicObject[] GetReserveBillByCreateSource(IEnumerable<OriBillInfo> SourceInfo,
            FormMetadata reserveBillMetaData)
        {
            StringBuilder strSql = new StringBuilder();

            List<Object> ids = new List<object>();

            using (new SessionScope())
            {
                // All three key columns are varchar(36), so form, inter and entry ids longer than
                // 36 characters cannot be stored as they are.
                string tableDefine = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", tableDefine);

                DataTable dt = AppServiceContext.Utils.CreateReserveMemTable(tableName);
                foreach (var item in SourceInfo)
                {
                    DataRow newRow = dt.NewRow();
                    newRow.BeginEdit();
                    newRow["FFormId"] = item.FormID;
                    newRow["FInterId"] = item.InterID;
                    newRow["FEntryId"] = item.EntryID;
                    newRow.EndEdit();
                    dt.Rows.Add(newRow);
                    //如果条码类型为单据头，显示时找不到这行数据，因此要添加该数据
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        // The row with a blank entry id is kept, and a second row with a single
                        // space entry id is added. This lets the join also match reserve bills
                        // whose source entry id is stored as " ".
                        newRow = dt.NewRow();
                        newRow.BeginEdit();
                        newRow["FFormId"] = item.FormID;
                        newRow["FInterId"] = item.InterID;
                        newRow["FEntryId"] = " ";
                        newRow.EndEdit();
                        dt.Rows.Add(newRow);
                    }
                }
                DBUtils.BulkInserts(this.Context, dt);
                // The index is built only for more than 100 source bills. Counting enumerates
                // SourceInfo a second time.
                if (SourceInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tableName, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                strSql.Clear();
                // DISTINCT is needed because one reserve bill can match several temp rows, such as
                // the two rows added for a header-level source.
                strSql.AppendLine("select DISTINCT a.FId from T_PLN_RESERVEBILL a ");
                strSql.AppendFormat(" inner join {0} b ", tableName);
                strSql.AppendLine(" on a.FSOURCEFORMID=b.FFormId");
                strSql.AppendLine(" and a.FSOURCEINTERID=b.FInterId");
                strSql.AppendLine(" and a.FSOURCEENTRYID=b.FEntryId ;");
                using (IDataReader ds = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                {
                    while (ds.Read())
                    {
                        ids.Add(ds["FId"]);
                    }
                }
                //删除临时表
                DBUtils.DropSessionTemplateTable(Context, tableName);
            }

            return AppServiceContext.ViewService.Load(this.Context, ids.ToArray(),
                reserveBillMetaData.BusinessInfo.GetDynamicObjectType());
        }
        /// <summary>
        /// Loads STK_Inventory objects by id with the form's full type, in a single Load call.
        /// </summary>
        public DynamicObject[] GetInventory(IEnumerable<Object> invIds)
        {
            //加载数据，由于会带出明细分录，所以这里不用再加载分录数据了
            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(Context, "STK_Inventory");
            return AppServiceContext.ViewService.Load(Context, invIds.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
        }
        /// <summary>
        /// Returns the inventory log rows of one transaction and operation number, joined to the
        /// inventory to add its stock org. Both values are passed as SQL parameters.
        /// </summary>
        public DynamicObjectCollection GetInventoryLog(string tranId, string operationNumber)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select A.FLOGID,A.FINVENTORYID,A.FSOURFORMID,A.FSOURENTITYKEY,A.FSOURQTYFIELDKEY,");
            strSql.AppendLine("A.FSOURENTRYID,A.FUPDATEBASEUNITID,A.FUPDATEBASEQTY,A.FUPDATESECQTY,A.FOPERATIONNUMBER,B.FSTOCKORGID");
            strSql.AppendLine(" FROM T_STK_INVENTORYLOG A INNER  JOIN T_STK_INVENTORY B on A.FINVENTORYID=B.FID ");
            strSql.AppendLine(" WHERE FTRANID=@tranId AND FOPERATIONNUMBER=@operationNumber");
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@tranId", KDDbType.String, tranId));
            pars.Add(new SqlParam("@operationNumber", KDDbType.String, operationNumber));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(Context, strSql.ToString(), pars.ToArray());
        }
        /// <summary>
        /// Reads the update rows of one transaction from T_STK_INVMINUSCHECK, skipping rows with
        /// FISCHARGEOFF '1'. Bill columns are aliased to the FSOUR* names used by GetInventoryLog.
        /// A null tranId is sent as an empty string.
        /// </summary>
        public DynamicObjectCollection GetInventoryUpdateInfo(string tranId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select A.FINVENTORYID,A.FBILLFORMID AS FSOURFORMID,A.FBILLENTITYKEY AS FSOURENTITYKEY,");
            strSql.AppendLine(" A.FBILLID AS FSOURBILLID,A.FBILLENTRYID AS FSOURENTRYID,A.FUPSTOCKFLAGKEY,A.FUPDATEBASEQTY,A.FUPDATESECQTY,A.FSTOCKORGID");
            strSql.AppendLine(",A.FMATERIALID,A.FSTOCKID,A.FSTOCKLOCID");
            strSql.AppendLine(" FROM T_STK_INVMINUSCHECK A ");
            strSql.Append(" WHERE  FTRANID=@tranId AND A.FISCHARGEOFF <> '1'  ");
            SqlParam[] pars = new SqlParam[] { new SqlParam("@tranId", KDDbType.String, tranId ?? string.Empty) };
            return AppServiceContext.DBService.ExecuteDynamicObject(Context, strSql.ToString(), null, null,
                CommandType.Text, pars);
        }
        /// <summary>
        /// 根据传入的仓库调拨单分录ID，检查其调入仓库是否允许参与MRP计划
        /// </summary>
        /// <param name="lstTranStockEntryId"></param>
        /// <returns>返回所有允许MRP计划的调拨单分录</returns>
        public List<string> GetIsCanMrpPlanTransferStockEntyId(IEnumerable<long> lstTranStockEntryId)
        {
            // Empty input returns an empty list without querying. Otherwise the distinct ids go
            // through an int table parameter.
            List<string> lstBillEntryID = new List<string>();
            if (ListUtils.IsEmpty(lstTranStockEntryId))
            {
                return lstBillEntryID;
            }
            List<SqlParam> pars = new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, lstTranStockEntryId.Distinct().ToArray()) };
            string extTableName = StringUtils.GetSqlWithCardinality(lstTranStockEntryId.Distinct().Count(), "@FID", 1);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select a.fentryid from T_STK_STKTRANSFERINENTRY a ");
            // An entry is returned only if three things hold: its fTransReserveLink is '1', its
            // destination stock has fallowMrpPlan '1', and its destination stock status has
            // FAVAILABLEMRP '1'.
            strSql.AppendLine(" inner join T_STK_STKTRANSFERINENTRY_R d   on  a.FENTRYID=d.FENTRYID  and d.fTransReserveLink='1' ");
            strSql.AppendLine(" inner join t_bd_stock b on a.fdestStockid=b.fstockid");
            strSql.AppendLine(" inner join t_BD_StockStatus c   on  a.FDestStockStatusId=c.fstockstatusid ");
            strSql.AppendFormat(" inner join {0} e on a.fentryid=e.FID ", extTableName);
            strSql.AppendLine(" where b.fallowMrpPlan='1' and c.FAVAILABLEMRP='1'");
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, strSql.ToString(),
               pars))
            {
                while (reader.Read())
                {
                    // Ids come back as strings, not longs, so callers compare them as text.
                    lstBillEntryID.Add(Convert.ToString(reader[0]));
                }
            }
            return lstBillEntryID;
        }
        /// <summary>
        /// 获取物料参与计划情况
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public Enu_AffectPlanType GetMaterialAffectPlanType(DynamicObject material)
        {
            // Combines flags with bitwise OR; a material meeting no condition stays None.
            // Inventory properties count only when both IsAffectPlan and IsEnable are true, and
            // ids 10003 and 10006 set AvailableInvPty and OnWayInvPty. For example, enabled 10003
            // plus one plan-affecting aux property gives AvailableInvPty | AuxId.
            Enu_AffectPlanType affectPlanStatus = Enu_AffectPlanType.None;
            DynamicObjectCollection dycMaterialInvPty = material["MaterialInvPty"] as DynamicObjectCollection;
            List<DynamicObject> matInvPtyEnables =
                dycMaterialInvPty.Where(p => p.GetDynamicObjectItemValue<bool>("IsAffectPlan", false) &&
                                             p.GetDynamicObjectItemValue<bool>("IsEnable", false)).ToList();
            long matInvPtyId = 0;
            foreach (DynamicObject materInvPty in matInvPtyEnables)
            {
                matInvPtyId = materInvPty.GetDynamicObjectItemValue<long>("InvPtyId_Id", 0);
                if (matInvPtyId == 10003L)
                {
                    affectPlanStatus = affectPlanStatus | Enu_AffectPlanType.AvailableInvPty;
                }
                if (matInvPtyId == 10006L)
                {
                    affectPlanStatus = affectPlanStatus | Enu_AffectPlanType.OnWayInvPty;
                }
            }
            DynamicObjectCollection dycMaterialAuxPty = material["MaterialAuxPty"] as DynamicObjectCollection;
            List<DynamicObject> auxPtyEnables =
                dycMaterialAuxPty.Where(p => p.GetDynamicObjectItemValue<bool>("IsEnable1", true) &&
                                             p.GetDynamicObjectItemValue<bool>("IsAffectPlan", false)).ToList();
            if (!ListUtils.IsEmpty(auxPtyEnables))
            {
                affectPlanStatus = affectPlanStatus | Enu_AffectPlanType.AuxId;
            }
            return affectPlanStatus;
        }
        /// <summary>
        /// Keeps each key from GetFreeInventoryInfoWithSecQty with only its BaseStockQty, dropping
        /// the secondary quantity. Empty invIds returns an empty dictionary without that call.
        /// </summary>
        public Dictionary<string, decimal> GetFreeInventoryInfo(IEnumerable<object> invIds, string tranId)
        {
            Dictionary<string, decimal> dicResult = new Dictionary<string, decimal>();
            if (ListUtils.IsEmpty(invIds))
            {
                return dicResult;
            }
            Dictionary<string,InvStockQty> invDic= GetFreeInventoryInfoWithSecQty(invIds, tranId);
            foreach (var item in invDic)
            {
                dicResult[item.Key] = item.Value.BaseStockQty;
            }
            return dicResult;
        }
    }
}
