/*
 * Gives the purchase order service its purchase catalog and prepayment helpers. Most reads and
 * writes are direct SQL through DBUtils: enum captions, requisition approved quantities, and
 * payment-bill data linked to an order. Catalog bills are loaded and saved through the metadata,
 * view and save services. UpdateCatalogListByItems appends catalog entries through
 * UpdateCatalogInfo for materials that lack a live entry, then persists every bill at once with
 * SaveCataloList. UpdatePOOrderActualPay rewrites one installment's actual-prepay rows inside its
 * own new transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购订单提供服务接口
    /// </summary>
    public partial class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// 查询采购订单历史采购价格的枚举
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetHistoryPriceEnum(Context ctx)
        {
            // Reads the items of one fixed enum, identified by the FID literal, joined to their
            // captions. The locale test sits in the WHERE clause rather than in the LEFT JOIN, so
            // items with no caption in the user's language are dropped instead of coming back with
            // a null caption. Rows are ordered by FVALUE.
            string strSQL = string.Format(@"SELECT T0.FENUMID,T0.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM T0 LEFT JOIN 
                                        T_META_FORMENUMITEM_L T1 ON T0.FENUMID=T1.FENUMID
                                        WHERE T0.FID= 'cb3e6544-2c5e-4884-b4ca-d68d2cd87653'  AND T1.FLOCALEID={0} ORDER BY T0.FVALUE"
                , ctx.UserLocale.LCID
                );
            return DBUtils.ExecuteDynamicObject(ctx, strSQL);
        }

        /// <summary>
        /// 修改申请单分录终止字段的值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <param name="approveQty"></param>
        public void UpdateReqApprovleQty(Context ctx, long entryId, decimal approveQty)
        {
            // Overwrites FAPPROVEQTY only on the entry whose FENTRYID matches. An entry id with no
            // matching row updates nothing.
            string strSQL = " UPDATE T_PUR_REQENTRY SET FAPPROVEQTY = @ApproveQty WHERE FENTRYID = @EntryId; ";
            SqlParam[] updateParams = new SqlParam[] {
                new SqlParam("@ApproveQty", KDDbType.Decimal, approveQty),
                new SqlParam("@EntryId", KDDbType.Int64, entryId) };
            DBUtils.Execute(ctx, strSQL, updateParams);
        }

        #region 采购价格评价目录交互
        /// <summary>
        /// Returns the FIDs of PUR_CATALOG bills that match the supplier, purchase org and supply
        /// party, have FFORBIDSTATUS 'A' and FDOCUMENTSTATUS 'C', and whose effective-to-expiry
        /// window contains purchaseDate. Both bounds are inclusive. The list is empty when nothing
        /// matches.
        /// </summary>
        private static List<object> CheckCatalogExists(Context ctx, long supplierId, long purchaseOrgId, long providerId, DateTime purchaseDate)
        {
            List<SelectorItemInfo> selectorItems = new List<SelectorItemInfo>();
            selectorItems.Add(new SelectorItemInfo("FName"));
            selectorItems.Add(new SelectorItemInfo("FID"));

            // Both dates are formatted with the invariant culture as yyyy-MM-dd HH:mm:ss, the form
            // that the 'YYYY-MM-DD HH24:MI:SS' pattern in TO_DATE parses, so the user's regional
            // settings cannot change the filter text.
            QueryBuilderParemeter paramter = new QueryBuilderParemeter()
            {
                FormId = "PUR_CATALOG",
                FilterClauseWihtKey = string.Format("FSupplierId={0} AND FPURCHASEORGID={1} AND FSUPPLYID={2} AND FEFFECTIVEDATE<=TO_DATE('{3}','YYYY-MM-DD HH24:MI:SS') AND FEXPIRYDATE>=to_DATE('{4}','YYYY-MM-DD HH24:MI:SS') AND FFORBIDSTATUS='A' AND FDOCUMENTSTATUS='C'", supplierId, purchaseOrgId, providerId, purchaseDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), purchaseDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)),
                SelectItems = selectorItems
            };
            IQueryService queryService = ServiceHelper.GetService<IQueryService>();
            DynamicObjectCollection catalogs = queryService.GetDynamicObjectCollection(ctx, paramter, null);
            // Ids are boxed into List<object>, the same shape that LoadPurchaseCatalogArray
            // accepts for its primary keys.
            List<object> hasRecord = new List<object>();
            if (catalogs != null && catalogs.Count > 0)
            {
                long fid = 0;
                foreach (DynamicObject item in catalogs)
                {
                    fid = Convert.ToInt64(item["FID"]);
                    hasRecord.Add(fid);
                }
            }

            return hasRecord;
        }

        /// <summary>
        /// fid is placed verbatim inside an IN list, so the caller passes a comma-separated id
        /// string; for example "101,102" loads two orders. The objects are built with the full
        /// PUR_PurchaseOrder dynamic type taken from the form metadata.
        /// </summary>
        private DynamicObject[] LoadPurchaseOrderArray(Context ctx, string fid)
        {
            IMetaDataService metaData = ServiceFactory.GetMetaDataService(ctx);

            FormMetadata formMetadataCatalog = (FormMetadata)metaData.Load(ctx, "PUR_PurchaseOrder", true);
            BusinessInfo infoCatalog = formMetadataCatalog.BusinessInfo;
            DynamicObjectType dynamicObjectTypeCatalog = infoCatalog.GetDynamicObjectType();

            string strWhere = string.Format("  FID IN ({0}) ", fid);
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            List<SelectorItemInfo> selectorItems = new List<SelectorItemInfo>();
            QueryBuilderParemeter paramter = new QueryBuilderParemeter()
            {
                FormId = "PUR_PurchaseOrder",
                SelectItems = selectorItems,
                FilterClauseWihtKey = strWhere
            };
            return viewService.Load(ctx, dynamicObjectTypeCatalog, paramter);
        }
        /// <summary>
        /// Loads complete catalog bills, including their PUR_CATALOGENTRY collections, by primary
        /// key. It uses the dynamic type of the PUR_CATALOG form.
        /// </summary>
        private DynamicObject[] LoadPurchaseCatalogArray(Context ctx, List<object> fid)
        {
            List<object> doCatalogFid = fid;
            IMetaDataService metaData = ServiceFactory.GetMetaDataService(ctx);

            FormMetadata formMetadataCatalog = (FormMetadata)metaData.Load(ctx, "PUR_CATALOG", true);
            Kingdee.BOS.Core.Metadata.BusinessInfo infoCatalog = formMetadataCatalog.BusinessInfo;
            Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType dynamicObjectTypeCatalog = infoCatalog.GetDynamicObjectType();

            IViewService viewService = ServiceHelper.GetService<IViewService>();
            return viewService.Load(ctx, doCatalogFid.ToArray(), dynamicObjectTypeCatalog);
        }
        /// <summary>
        /// Null-tolerant read of a base-data reference's Id: it returns 0 when the reference is
        /// null.
        /// </summary>
        private long GetObjectId(DynamicObject dy)
        {
            long id = 0;
            if (dy != null)
            {
                id = Convert.ToInt64(dy["Id"]);
            }
            return id;
        }

        /// <summary>
        /// Null-tolerant read of a reference's Name: it returns an empty string when the reference
        /// is null.
        /// </summary>
        private string GetObjectName(DynamicObject dy)
        {
            string name = string.Empty;
            if (dy != null)
            {
                name = Convert.ToString(dy["Name"]);
            }
            return name;
        }

        /// <summary>
        /// For each catalog bill, adds a new entry for every purchase entry whose material has no
        /// entry live on purchaseDate. billDate becomes the new entry's effective date and the
        /// bill's header ExpiryDate its expiry. All bills are then saved in one call.
        /// </summary>
        private void UpdateCatalogListByItems(Context ctx, DynamicObjectCollection purchaseEntry, DynamicObject[] doCatalogListArray, DateTime billDate, string billno, DateTime purchaseDate)
        {
            foreach (DynamicObject doCatalog in doCatalogListArray)
            {
                DynamicObjectCollection coldoCatalogEntry = doCatalog["PUR_CATALOGENTRY"] as DynamicObjectCollection;

                // Groups the existing entries by material id so that each purchase entry does a
                // single lookup. The dictionary is built before the loop, so rows appended during
                // this pass are not in it: two purchase entries with the same uncovered material
                // each add a row.
                Dictionary<long, IGrouping<long, DynamicObject>> catalogDictionary = coldoCatalogEntry.GroupBy(p => Convert.ToInt64(p["MaterialId_Id"])).ToDictionary(p => p.Key);
                DateTime ExpiryDate = Convert.ToDateTime(doCatalog["ExpiryDate"]);
                String catalogObject = Convert.ToString(doCatalog["CatalogObject"]);
                for (int i = 0; i < purchaseEntry.Count(); i++)
                {
                    DynamicObject entry = purchaseEntry[i];
                    long materialid = Convert.ToInt64(entry["MaterialId_Id"]);
                    IGrouping<long, DynamicObject> match = null;
                    catalogDictionary.TryGetValue(materialid, out match);

                    // An existing entry covers the purchase only when its window contains
                    // purchaseDate (both ends inclusive) and its ForbidStatus is 'A'. For example,
                    // a material whose only entry expired before purchaseDate gives an empty
                    // array, and a new entry is appended.
                    DynamicObject[] catalogs = match == null ? new DynamicObject[0] : match.Where(p => p != null && Convert.ToDateTime(p["EffectiveDate"]) <= purchaseDate && Convert.ToDateTime(p["ExpiryDate"]) >= purchaseDate && Convert.ToString(p["ForbidStatus"]) == "A").ToArray();
                    if (catalogs.Length <= 0)
                    {
                        UpdateCatalogInfo(entry, coldoCatalogEntry, i, billDate, ExpiryDate, catalogObject, billno);
                    }
                }
            }
            // Runs once, after every bill has been processed, and saves all of them even when no
            // entry was appended.
            SaveCataloList(ctx, doCatalogListArray);
        }
        /// <summary>
        /// Creates the new row from the collection's own item type so that it fits
        /// PUR_CATALOGENTRY.
        /// </summary>
        private void UpdateCatalogInfo(DynamicObject purchaseOrderEntry, DynamicObjectCollection catalogEntry, int i, DateTime billDate, DateTime expiryDate, string priceObject, string billno)
        {
            Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType newDoType = catalogEntry.DynamicCollectionItemPropertyType;
            DynamicObject newDo = new DynamicObject(newDoType);
            // Fields are filled only when the catalog object is 'A'. For any other value the row
            // is still added, carrying only the defaults of its type.
            if (priceObject == "A")
            {
                // Seq continues after the current last row: with 3 entries, the new one gets 4. It
                // is computed before the Add below, so the count does not yet include the new row.
                newDo["Seq"] = catalogEntry.Count + 1;
                newDo["MaterialId_Id"] = purchaseOrderEntry["MaterialId_Id"];
                newDo["MaterialId"] = purchaseOrderEntry["MaterialId"];
                // The unit comes from the material's first purchase sub-record. It stays unset
                // when the material carries no MaterialPurchase collection.
                DynamicObject material = purchaseOrderEntry["MaterialId"] as DynamicObject;
                DynamicObjectCollection materialPurchase = material["MaterialPurchase"] as DynamicObjectCollection;
                if (materialPurchase != null)
                {
                    newDo["UnitId_Id"] = materialPurchase[0]["PurchaseUnitID_Id"];
                    newDo["UnitId"] = materialPurchase[0]["PurchaseUnitID"];
                }
                newDo["EffectiveDate"] = billDate;
                newDo["ExpiryDate"] = expiryDate;
                newDo["ForbidStatus"] = "A";
                newDo["SrcBillNo"] = billno;
            }
            catalogEntry.Add(newDo);
        }

        /// <summary>
        /// Saves the catalogs against the PUR_CATALOG business info. On failure it writes one
        /// server log per validation error and then throws.
        /// </summary>
        private void SaveCataloList(Context ctx, DynamicObject[] doCatalogArray)
        {
            ISaveService service = ServiceHelper.GetService<ISaveService>();
            IMetaDataService metaData = ServiceHelper.GetService<IMetaDataService>();
            ILogService logSer = ServiceHelper.GetService<ILogService>();

            FormMetadata formMetadataCatalog = (FormMetadata)metaData.Load(ctx, "PUR_CATALOG", true);
            Kingdee.BOS.Core.Metadata.BusinessInfo infoCatalog = formMetadataCatalog.BusinessInfo;
            IOperationResult result = service.Save(ctx, infoCatalog, doCatalogArray, null, "");
            if (!result.IsSuccess)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in result.ValidationErrors)
                {
                    sb.Append(item.Message);
                    sb.Append("\r\n");

                    LogObject logObj = new LogObject()
                    {
                        Description = item.Message,
                        Environment = OperatingEnvironment.Server,
                        OperateName = ResManager.LoadKDString("采购订单更新采购目录失败！", "005116030003739", SubSystemType.SCM),
                        ObjectTypeId = "PUR_CATALOG"
                    };
                    logSer.WriteLog(ctx, logObj);
                }

                // The exception message is the localized prefix followed by every validation
                // message, one per line. This stops the caller and surfaces each error that was
                // logged above.
                throw new KDException("", ResManager.LoadKDString("采购订单更新采购目录失败！原因如下：", "005116030003742", SubSystemType.SCM) + sb);
            }
        }

        #endregion

        #region 预付管理账单交互
        /// <summary>
        /// 获取预付款付款单对应采购订单剩余预付金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="apentryId"></param>
        public decimal GetActualRemainAPAmount(Context ctx, long apentryId)
        {
            // The remaining prepaid amount is the total paid minus the amount already associated.
            // For example, 1000 paid with 400 associated gives 600.
            string strSQL = "select FPAYTOTALAMOUNTFOR - FASSTOTALAMOUNTFOR as FRemainAmount from T_AP_PAYBILLENTRY WHERE FENTRYID = @EntryId";
            SqlParam[] entry = new SqlParam[] { new SqlParam("@EntryId", KDDbType.Int64, apentryId) };
            // Passes 0 as the default value, so an entry id that yields no value returns 0.
            return DBUtils.ExecuteScalar<decimal>(ctx, strSQL, 0, entry);
        }

        /// <summary>
        /// 查询付款单列表，获取订单对应的付款信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPayBillList(Context ctx, long billId)
        {
            #region 构建sql
            // Three UNION ALL branches collect payment rows whose bill has FDOCUMENTSTATUS 'C'.
            // The first finds entries that point at the order through FPURCHASEORDERID with a
            // fixed FPURPOSEID. The second goes through T_AP_ASSPURCHASEORDER. The third follows
            // payment-application links to T_PUR_POORDERINSTALLMENT rows of the order. UNION ALL
            // keeps duplicates, so a bill reached by two branches appears twice. The third branch
            // reports FREALPAYAMOUNT under the FREALPAYAMOUNTFOR alias and takes its currency from
            // the source entry.
            string sql = string.Format(@" SELECT T0.FBILLNO,TBC.FAMOUNTDIGITS,TBCL.FNAME FCURRENCY ,T0.FDATE,TOOL.FNAME FORGNAME ,T1.FREALPAYAMOUNTFOR
                            FROM T_AP_PAYBILL T0 INNER JOIN T_AP_PAYBILLENTRY T1 ON T0.FID=T1.FID
                            INNER JOIN T_BD_CURRENCY TBC ON T0.FCURRENCYID = TBC.FCURRENCYID
                            LEFT JOIN T_BD_CURRENCY_L TBCL ON T0.FCURRENCYID=TBCL.FCURRENCYID AND TBCL.FLOCALEID= @LOCALEID_ONE
                            LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON T0.FSETTLEORGID =TOOL.FORGID AND TOOL.FLOCALEID=@LOCALEID_TWO
                        WHERE  T1.FPURCHASEORDERID=@PURCHASEORDERID_ONE AND T1.FPURPOSEID=20018 AND T0.FDOCUMENTSTATUS='C' 
                        UNION ALL
                        SELECT T0.FBILLNO,TBC.FAMOUNTDIGITS,TBCL.FNAME FCURRENCY ,T0.FDATE,TOOL.FNAME FORGNAME ,T1.FREALPAYAMOUNTFOR
                            FROM T_AP_PAYBILL T0 INNER JOIN T_AP_PAYBILLENTRY T1 ON T0.FID=T1.FID
                            INNER JOIN T_AP_ASSPURCHASEORDER T2 ON T1.FENTRYID=T2.FENTRYID
                            INNER JOIN T_BD_CURRENCY TBC ON T0.FCURRENCYID = TBC.FCURRENCYID
                            LEFT JOIN T_BD_CURRENCY_L TBCL ON T0.FCURRENCYID=TBCL.FCURRENCYID AND TBCL.FLOCALEID=@LOCALEID_THREE
                            LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON T0.FSETTLEORGID =TOOL.FORGID AND TOOL.FLOCALEID=@LOCALEID_FOUR
                        WHERE  T2.FASSBILLID=@PURCHASEORDERID_TWO  AND T0.FDOCUMENTSTATUS='C'
                        UNION ALL
                        SELECT T0.FBILLNO,TBC.FAMOUNTDIGITS,TBCL.FNAME FCURRENCY ,T0.FDATE,TOOL.FNAME FORGNAME ,T1.FREALPAYAMOUNT AS FREALPAYAMOUNTFOR
                            FROM T_AP_PAYBILL T0 
							INNER JOIN T_AP_PAYBILLSRCENTRY T1 ON T0.FID=T1.FID AND T1.FSOURCETYPE = 'CN_PAYAPPLY'
							INNER JOIN T_AP_PAYBILLSRCENTRY_LK TLK ON T1.FENTRYID = TLK.FENTRYID
							INNER JOIN T_CN_PAYAPPLYENTRY_LK TCNLK ON TLK.FSID = TCNLK.FENTRYID AND TCNLK.FSTABLENAME = 'T_PUR_POORDERINSTALLMENT'
                            INNER JOIN T_BD_CURRENCY TBC ON T1.FSRCCURRENCYID = TBC.FCURRENCYID
                            LEFT JOIN T_BD_CURRENCY_L TBCL ON T1.FSRCCURRENCYID=TBCL.FCURRENCYID AND TBCL.FLOCALEID=@LOCALEID_5
                            LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON T0.FSETTLEORGID =TOOL.FORGID AND TOOL.FLOCALEID=@LOCALEID_6
                        WHERE  TCNLK.FSBILLID=@PURCHASEORDERID_3  AND T0.FDOCUMENTSTATUS='C' ");
            #endregion

            // Every placeholder has its own name, so the user's LCID is bound six times and billId
            // three times. The nine parameters must match the nine names used in the SQL.
            List<SqlParam> sqlParams=new List<SqlParam>();
            sqlParams.Add(new SqlParam("@LOCALEID_ONE",KDDbType.Int64, ctx.UserLocale.LCID));
            sqlParams.Add(new SqlParam("@LOCALEID_TWO",KDDbType.Int64, ctx.UserLocale.LCID));
            sqlParams.Add(new SqlParam("@PURCHASEORDERID_ONE",KDDbType.Int64, billId));
            sqlParams.Add(new SqlParam("@LOCALEID_THREE",KDDbType.Int64, ctx.UserLocale.LCID));
            sqlParams.Add(new SqlParam("@LOCALEID_FOUR",KDDbType.Int64, ctx.UserLocale.LCID));
            sqlParams.Add(new SqlParam("@PURCHASEORDERID_TWO",KDDbType.Int64, billId));
            sqlParams.Add(new SqlParam("@LOCALEID_5",KDDbType.Int64, ctx.UserLocale.LCID));
            sqlParams.Add(new SqlParam("@LOCALEID_6",KDDbType.Int64, ctx.UserLocale.LCID));
            sqlParams.Add(new SqlParam("@PURCHASEORDERID_3",KDDbType.Int64, billId));
            return DBUtils.ExecuteDynamicObject(ctx, sql,null,null, CommandType.Text,sqlParams.ToArray());
        }

        /// <summary>
        /// 付款单选单数据收集
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="supplierId"></param>
        /// <param name="currencyId"></param>
        /// <param name="purchaseOrgId"></param>
        /// <param name="settleOrgIdList"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPayBillData(Context ctx, long orderId, long[] supplierId, long currencyId, long purchaseOrgId, List<long> settleOrgIdList)
        {
            // Reads the supplier base-data strategy type, with 2 as the default. When the value is
            // not 1, the join below also requires the supplier's use-org to equal the bill's
            // FPAYORG.
            string strSql = "select FSTRATEGYTYPE from T_META_BASEDATATYPE where FBASEDATATYPEID = 'BD_Supplier'";
            int strategyType = DBUtils.ExecuteScalar<int>(ctx, strSql, 2);     // 基础资料类型-供应商

            #region 构建sql
            StringBuilder sqlBuilder = new StringBuilder();
            // Subquery c sums the written-off amounts of joint-match log entries for each source
            // payment entry. It is left-joined, so entries that were never matched get a null
            // FPREMATCHAMOUNTFOR_E.
            sqlBuilder.Append(@"select a.FID, b.FEntryID FEntryID_E, a.FDATE, a.FBILLNO, a.FCURRENCYID,
                                b.FPAYTOTALAMOUNTFOR  FPAYTOTALAMOUNTFOR_E, b.FREALPAYAMOUNTFOR FREALPAYAMOUNTFOR_E, b.FASSTOTALAMOUNTFOR FASSTOTALAMOUNTFOR_E,
                                b.FWRITTENOFFAMOUNTFOR FWRITTENOFFAMOUNTFOR_E, c.FPREMATCHAMOUNTFOR FPREMATCHAMOUNTFOR_E,
                                 t1.FACTUALAMOUNTSUM, t1.FPREAMOUNTSUM, a.FSETTLEORGID, a.FCONTACTUNIT
                         from  T_AP_PAYBILLENTRY b inner join T_AP_PAYBILL a on a.fid = b.fid
                         left join 
                         (select y.FSRCROWID FENTRYID,sum(y.FCURWRITTENOFFAMOUNTFOR) FPREMATCHAMOUNTFOR from T_AP_PAYMATCHLOG x 
                          inner join T_AP_PAYMATCHLOGENTRY y on x.fid=y.fid and x.FISJOINMATCH='1' and y.FBILLCONFIGID=4
                          inner join T_AP_PAYBILLENTRY z on y.FSRCBILLID=z.FID AND  y.FSRCROWID=z.FENTRYID AND y.FSOURCEFROMID='AP_PAYBILL'
                          group by y.FSRCROWID)
                         c on c.FENTRYID = b.FENTRYID ");
            // Widens the given supplier ids to every supplier row that shares the same master id,
            // so bills against any org's copy of a supplier qualify. The cardinality hint is the
            // distinct id count, which matches the distinct array bound to @FID.
            sqlBuilder.AppendFormat(@" inner join (select tb.fsupplierid, tb.Fuseorgid from T_BD_SUPPLIER ta 
                                             inner join T_BD_SUPPLIER tb on ta.fmasterid = tb.fmasterid 
                                             inner join  (select /*+ cardinality(tmp1 {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp1 ) tc on tc.FID = ta.fsupplierid) t 
                              on t.fsupplierid = a.FCONTACTUNIT ", supplierId.Distinct().Count());
            if (strategyType != 1) 
            {
                sqlBuilder.AppendLine("and t.Fuseorgid = a.FPAYORGID");
            }
            // Keeps only bills from the listed settle orgs. t1 totals the actual-prepay usage per
            // payment entry from other orders only, skipping zero-amount rows, so the current
            // order's own allocations are not counted against it. Only entries whose total minus
            // associated amount is above zero are returned, ordered by date, then bill id, then
            // entry id.
            sqlBuilder.AppendFormat(@" inner join (select /*+ cardinality(tmp2 {0})*/fid from  TABLE(fn_StrSplit(@FORGID, ',', 1)) tmp2 ) tbo on tbo.FID = a.FSETTLEORGID
                              left join (select FPAYADVANCEBILLID, FPAYBILLENTITYID, sum(FAMOUNT) FACTUALAMOUNTSUM, sum(FPREAMOUNT) FPREAMOUNTSUM 
                                         from T_PUR_POORDERACTUALPAY where FAMOUNT != 0 and FPOORDERID != @POORDERID group by FPAYADVANCEBILLID, FPAYBILLENTITYID) t1 
                              on b.fid = t1.FPAYADVANCEBILLID and b.fentryid = t1.FPAYBILLENTITYID
                              where a.FDOCUMENTSTATUS = 'C' and FCANCELSTATUS = 'A' and b.FPURPOSEID = 20018 and b.FPAYITEMTYPE ='1' and b.FPAYTOTALAMOUNTFOR - b.FASSTOTALAMOUNTFOR > 0
                                    and a.FSETTLECUR = @CURRENCYID and a.FCONTACTUNITTYPE = 'BD_Supplier' and a.FPURCHASEORGID = @PURCHASEORGID
                              order by a.FDATE, a.FID, b.FEntryID ", settleOrgIdList.Distinct().Count());
            #endregion

            List<SqlParam> sqlParams = new List<SqlParam>();
            // Both id lists are de-duplicated before binding so that the table values agree with
            // the counts written into the hints.
            sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, supplierId.Distinct().ToArray()));
            sqlParams.Add(new SqlParam("@FORGID", KDDbType.udt_inttable, settleOrgIdList.Distinct().ToArray()));
            sqlParams.Add(new SqlParam("@POORDERID", KDDbType.Int64, orderId));
            sqlParams.Add(new SqlParam("@CURRENCYID", KDDbType.Int64, currencyId));
            sqlParams.Add(new SqlParam("@PURCHASEORGID", KDDbType.Int64, purchaseOrgId));
            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// 获取partialpay2表数据
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetPOOrderActualPay(Context ctx)
        {
            // Reads every actual-prepay row, with no filter on order or bill.
            string strSQL = " select FENTRYID,FDETAILID,FPOORDERID,FPAYADVANCEBILLID,FPAYBILLENTITYID,FAMOUNT from T_PUR_POORDERACTUALPAY  ";
            return DBUtils.ExecuteDynamicObject(ctx, strSQL);
        }

        /// <summary>
        /// 更新付款通知实际预付表
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="installmentId"></param>
        /// <param name="payBillInfos"></param>
        public void UpdatePOOrderActualPay(Context ctx, long orderId, long installmentId,
            List<PayBillInfo> payBillInfos)
        {
            // 删除该分期原有的实际预付记录，再重新插入
            String deleteSql = " DELETE FROM T_PUR_POORDERACTUALPAY WHERE FPOORDERID=@FPOORDERID and FENTRYID=@FENTRYID ";
            // RequiresNew gives the delete and re-insert their own transaction, apart from any
            // ambient one. If InsertPOOrderActualPay throws, Complete is skipped and disposing the
            // scope rolls the delete back.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                SqlParam[] deleteParams = new SqlParam[] {
                        new SqlParam("@FPOORDERID", KDDbType.Int64, orderId),
                        new SqlParam("@FENTRYID", KDDbType.Int64, installmentId) };
                DBUtils.Execute(ctx, deleteSql, deleteParams);
                InsertPOOrderActualPay(ctx, orderId, installmentId, payBillInfos);
                scope.Complete();
            }
        }

        #endregion

    }
}
