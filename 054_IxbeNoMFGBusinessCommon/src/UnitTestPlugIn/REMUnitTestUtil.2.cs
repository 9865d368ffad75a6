using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.UnitTestPlugIn
{
    /// <summary>
    /// 生产单元测试工具类
    /// </summary>
    public class REMUnitTestUtil
    {
        /// <summary>
        /// Each stock number is also used as its name. Only the first number is checked to decide
        /// whether seed data already exists.
        /// </summary>
        private const string UT_REM_STOCK_1_NUMBER = "UT_REM_STOCK_1";
        private const string UT_REM_STOCK_2_NUMBER = "UT_REM_STOCK_2";

        private const string UT_REM_FLEX_NUMBER = "UT_REM_FLEX";
        private const string UT_REM_LOC_1_NUMBER = "UT_REM_LOC_1";
        private const string UT_REM_LOC_2_NUMBER = "UT_REM_LOC_2";

        /// <summary>
        /// These fixed ids are written onto the stocks so tests can use them without a lookup. They
        /// must not match any existing stock row.
        /// </summary>
        private const long UT_REM_STOCK_1_ID = 40943;
        private const long UT_REM_STOCK_2_ID = 40944;

        /// <summary>
        /// The save does not assign these location ids. UpdateStockLocId rewrites the generated
        /// detail ids to these values afterwards.
        /// </summary>
        private const long UT_REM_STOCKLOC_1_ID = 40940;
        private const long UT_REM_STOCKLOC_2_ID = 40941;

        private const long UT_REM_STOCKBILL_MATERIAL_ID = 40997;

        /// <summary>
        ///  辅助属性
        /// </summary>
        private long lFlexId;

        /// <summary>
        /// Entry ids of the two flex value rows. They are read from the saved flex record and
        /// linked into each stock's location detail.
        /// </summary>
        private long lFlexEntry1Id;
        private long lFlexEntry2Id;

        /// <summary>
        /// 基础数据编辑上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 默认仓库
        /// </summary>
        public long Stock1Id {
            // Throws when Context is unset. While bInitialized is false it runs Initialize before
            // returning the fixed id.
            get {
                if (Context == null)
                    throw new KDException("UT_REM_ERROR", "REMUnitTestUtil's property Context must be initialized.");

                if (!bInitialized)
                    Initialize();

                return UT_REM_STOCK_1_ID;
            }
        }

        public long Stock2Id {
            get {
                if (Context == null)
                    throw new KDException("UT_REM_ERROR", "REMUnitTestUtil's property Context must be initialized.");

                if (!bInitialized)
                    Initialize();

                return UT_REM_STOCK_2_ID;
            }
        }

        /// <summary>
        /// 默认仓位
        /// </summary>
        public long StockLoc1Id {
            get {
                if (Context == null)
                    throw new KDException("UT_REM_ERROR", "REMUnitTestUtil's property Context must be initialized.");

                if (!bInitialized)
                    Initialize();

                return UT_REM_STOCKLOC_1_ID;
            }
        }

        public long StockLoc2Id {
            get {
                if (Context == null)
                    throw new KDException("UT_REM_ERROR", "REMUnitTestUtil's property Context must be initialized.");

                if (!bInitialized)
                    Initialize();

                return UT_REM_STOCKLOC_2_ID;
            }
        }

        /// <summary>
        /// 杂项入库单Id
        /// </summary>
        public long StockBillId {
            get {
                if (Context == null)
                    throw new KDException("UT_REM_ERROR", "REMTestUtil property Context must be initialized.");

                if (!bInitialized)
                    Initialize();

                return this.lStockBillId;
            }
        }

        /// <summary>
        /// 杂项入库单物料Id
        /// </summary>
        public long StockBillMaterialId {
            // Needs no Context and no seeding. The material is only referenced here, never
            // created.
            get {
                return UT_REM_STOCKBILL_MATERIAL_ID;
            }
        }

        /// <summary>
        /// 是否使用杂项入库单
        /// </summary>
        public bool IsUseStockBill {
            get {
                return bIsUseStockBill;
            }
            // Set this before the first Initialize or id read. Otherwise no bill is created and
            // CleanUp does nothing.
            set {
                bIsUseStockBill = value;
            }
        }

        private long lStockBillId;

        private bool bInitialized;

        private bool bIsUseStockBill;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // Stocks and locations come first because the bill row points at stock 1 and location
            // 1.
            InitStockAndLocData();

            InitStockBill();
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        public void CleanUp()
        {
            // Nothing to undo when bills are off or no bill was saved.
            if (!bIsUseStockBill || lStockBillId <= 0)
                return;

            BusinessInfo stkMiscInfo = MetaDataServiceHelper.GetFormMetaData(Context, "STK_MISCELLANEOUS").BusinessInfo;

            // 反审核
            List<KeyValuePair<object, object>> lstId = new List<KeyValuePair<object, object>>() { new KeyValuePair<object, object>(lStockBillId, "") };

            // An audited bill is unaudited before Delete is called. Stocks, locations and the flex
            // record are left in place.
            BusinessDataServiceHelper.SetBillStatus(Context, stkMiscInfo, lstId, null, "UnAudit", OperateOption.Create());

            // 删除
            BusinessDataServiceHelper.Delete(Context, stkMiscInfo, new object[] { lStockBillId });
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        private void ClearCache()
        {
            RCacheManagerFactory.Instance.ClearAllCache();
        }

        private void InitStockAndLocData()
        {
            // Clearing the cache lets the existence check and later metadata reads see current
            // database state.
            ClearCache();

            // If stock 1 exists, all seed data is taken to exist and nothing below runs.
            if (IsStockExist())
                return;

            // 仓位和仓位属性
            InitStockLocData();

            // 仓库
            InitStockData(UT_REM_STOCK_1_ID, UT_REM_STOCK_1_NUMBER);

            InitStockData(UT_REM_STOCK_2_ID, UT_REM_STOCK_2_NUMBER);

            // Runs last because the detail rows it renumbers are written when the stocks are
            // saved.
            UpdateStockLocId();
        }

        /// <summary>
        /// Builds, saves, submits and audits one stock under the given fixed id, with the number
        /// used as both code and name.
        /// </summary>
        private void InitStockData(long id, string number)
        {
            BusinessInfo stockInfo = MetaDataServiceHelper.GetFormMetaData(Context, "BD_STOCK").BusinessInfo;

            DynamicObject stock = new DynamicObject(stockInfo.GetDynamicObjectType());

            stock["Id"] = id;
            stock["CreateOrgId_Id"] = 1;
            stock["UseOrgId_Id"] = 1;
            stock["Number"] = number;
            stock["Name"] = number;
            stock["ForbidStatus"] = "A";
            stock["StockProperty"] = "2";
            stock["StockStatusType"] = "0,1,2,3,4,5,6,7";
            stock["DefStockStatusId_Id"] = 10000;
            stock["DefReceiveStatusId_Id"] = 10001;
            stock["AllowMinusQty"] = true;
            stock["AllowMRPPlan"] = true;
            stock["AllowLock"] = true;
            // Location tracking is switched on, which is why the flex rows below are filled.
            stock["IsOpenLocation"] = true;
            stock["AllowATPCheck"] = true;

            DynamicObjectCollection flexCol = stock["StockFlexItem"] as DynamicObjectCollection;

            // A new object may already hold an empty flex row. It is reused rather than adding a
            // second one.
            if (flexCol.Count == 0)
                flexCol.Add(new DynamicObject(flexCol.DynamicCollectionItemPropertyType));

            DynamicObject flexRow = flexCol.FirstOrDefault();

            flexRow["Seq"] = 1;
            // Needs InitStockLocData to have run first, or lFlexId and the entry ids are still
            // zero.
            flexRow["FlexId_Id"] = this.lFlexId;
            flexRow["IsMustInput"] = true;

            // 辅助属性仓位
            DynamicObjectCollection flexInfoCol = flexRow["StockFlexDetail"] as DynamicObjectCollection;

            // Each stock lists both locations, with Seq 1 and 2.
            flexInfoCol.Add(new DynamicObject(flexInfoCol.DynamicCollectionItemPropertyType));
            flexInfoCol.Add(new DynamicObject(flexInfoCol.DynamicCollectionItemPropertyType));

            DynamicObject flexInfoRow1 = flexInfoCol[0];

            flexInfoRow1["FlexEntryId_Id"] = lFlexEntry1Id;
            flexInfoRow1["Seq"] = 1;

            DynamicObject flexInfoRow2 = flexInfoCol[1];

            flexInfoRow2["FlexEntryId_Id"] = lFlexEntry2Id;
            flexInfoRow2["Seq"] = 2;

            // Loads the objects behind the _Id fields set above before saving.
            DBServiceHelper.LoadReferenceObject(Context, new[] { stock }, stockInfo.GetDynamicObjectType(), false);

            BusinessDataServiceHelper.Save(Context, stockInfo, stock);
            // Submit, then audit. CleanUp reverses this only for the bill, not for stocks.
            BusinessDataServiceHelper.Submit(Context, stockInfo, new object[] { id }, "Submit");
            List<KeyValuePair<object, object>> lstId = new List<KeyValuePair<object, object>> { new KeyValuePair<object, object>(id, "") };
            BusinessDataServiceHelper.SetBillStatus(Context, stockInfo, lstId, null, "Audit", OperateOption.Create());
        }

        /// <summary>
        /// Creates one stock-place flex record with two location entries and keeps the generated
        /// ids for the stocks.
        /// </summary>
        private void InitStockLocData()
        {
            BusinessInfo flexInfo = MetaDataServiceHelper.GetFormMetaData(Context, "BD_FLEXVALUES").BusinessInfo;

            DynamicObject flex = new DynamicObject(flexInfo.GetDynamicObjectType());

            flex["CreateOrgId_Id"] = 1;
            flex["UseOrgId_Id"] = 1;
            flex["NUMBER"] = UT_REM_FLEX_NUMBER;
            flex["Name"] = UT_REM_FLEX_NUMBER;
            flex["FlexTypeId"] = "StockPlace";

            DynamicObjectCollection flexInfoCol = flex["FLEXVALUESENTRY"] as DynamicObjectCollection;

            flexInfoCol.Add(new DynamicObject(flexInfoCol.DynamicCollectionItemPropertyType));
            flexInfoCol.Add(new DynamicObject(flexInfoCol.DynamicCollectionItemPropertyType));

            DynamicObject flexInfoRow1 = flexInfoCol[0];

            flexInfoRow1["Seq"] = 1;
            flexInfoRow1["Number"] = UT_REM_LOC_1_NUMBER;
            flexInfoRow1["Name"] = UT_REM_LOC_1_NUMBER;

            DynamicObject flexInfoRow2 = flexInfoCol[1];

            flexInfoRow2["Seq"] = 2;
            flexInfoRow2["Number"] = UT_REM_LOC_2_NUMBER;
            flexInfoRow2["Name"] = UT_REM_LOC_2_NUMBER;

            DBServiceHelper.LoadReferenceObject(Context, new[] { flex }, flexInfo.GetDynamicObjectType(), false);

            IOperationResult result = BusinessDataServiceHelper.Save(Context, flexInfo, flex);

            // The saved copy carries the generated ids used below.
            flex = result.SuccessDataEnity.FirstOrDefault();

            this.lFlexId = Convert.ToInt64(flex["Id"]);

            var toList = (flex["FLEXVALUESENTRY"] as DynamicObjectCollection).ToList();

            // Entries follow Seq order, so index 0 is location 1 and index 1 is location 2.
            this.lFlexEntry1Id = Convert.ToInt64(toList[0]["Id"]);
            this.lFlexEntry2Id = Convert.ToInt64(toList[1]["Id"]);

            BusinessDataServiceHelper.Submit(Context, flexInfo, new object[] { this.lFlexId }, "Submit");
            List<KeyValuePair<object, object>> lstId = new List<KeyValuePair<object, object>> { new KeyValuePair<object, object>(this.lFlexId, "") };
            BusinessDataServiceHelper.SetBillStatus(Context, flexInfo, lstId, null, "Audit", OperateOption.Create());
        }

        /// <summary>
        /// 是否存在仓库数据
        /// </summary>
        /// <returns> true: 存在； false: 不存在 </returns>
        private bool IsStockExist()
        {
            // Matched by number, because no generated id is known when this check runs.
            string queryStockSql = string.Format("SELECT FSTOCKID FROM T_BD_STOCK WHERE FNUMBER = '{0}'", UT_REM_STOCK_1_NUMBER);

            using (var iDataReader = DBServiceHelper.ExecuteReader(Context, queryStockSql))
            {
                if (iDataReader.Read())
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 仓库和仓位根据Id重新关联
        /// </summary>
        private void UpdateStockLocId()
        {
            // The detail link column name is read from the flex record, so the join below is built
            // from it.
            string flexNameString = string.Empty;

            string queryFlexNameSql = string.Format("SELECT FFLEXNUMBER FROM T_BAS_FLEXVALUES WHERE FNUMBER = '{0}'", UT_REM_FLEX_NUMBER);

            using (var iDataReader = DBServiceHelper.ExecuteReader(Context, queryFlexNameSql))
            {
                if (iDataReader.Read())
                    flexNameString = Convert.ToString(iDataReader[0]);
            }

            // Returns the detail ids under this flex record, expected as one row per location.
            string queryStockLocIdSql = string.Format("SELECT D.FID FROM T_BAS_FLEXVALUESDETAIL D JOIN T_BAS_FLEXVALUESENTRY E ON E.FENTRYID = D.{0} JOIN T_BAS_FLEXVALUES T ON T.FID = E.FID WHERE T.FNUMBER = '{1}'", flexNameString, UT_REM_FLEX_NUMBER);

            string updateFlexValueSql = "UPDATE T_BAS_FLEXVALUESDETAIL SET FID = {0} WHERE FID = {1}";

            string updateFlexValueComSql = "UPDATE T_BD_FLEXVALUESCOM SET FSTOCKLOCID = {0} WHERE FSTOCKLOCID = {1}";

            using (var iDataReader = DBServiceHelper.ExecuteReader(Context, queryStockLocIdSql))
            {
                if (iDataReader.Read())
                {
                    long locId = Convert.ToInt64(iDataReader[0]);

                    // The same id is also rewritten in the combination table so its references
                    // follow the new value.
                    DBServiceHelper.Execute(Context, string.Format(updateFlexValueSql, UT_REM_STOCKLOC_1_ID, locId));

                    DBServiceHelper.Execute(Context, string.Format(updateFlexValueComSql, UT_REM_STOCKLOC_1_ID, locId));

                    // The second row maps to location 2.
                    iDataReader.Read();

                    locId = Convert.ToInt64(iDataReader[0]);

                    DBServiceHelper.Execute(Context, string.Format(updateFlexValueSql, UT_REM_STOCKLOC_2_ID, locId));

                    DBServiceHelper.Execute(Context, string.Format(updateFlexValueComSql, UT_REM_STOCKLOC_2_ID, locId));
                }
            }
        }

        /// <summary>
        /// 创建杂项入库单
        /// </summary>
        private void InitStockBill()
        {
            // Returns early when bills are off or this instance already saved one, so each
            // instance makes at most one bill.
            ClearCache();

            if (!bIsUseStockBill)
                return;

            if (lStockBillId > 0)
                return;

            BusinessInfo stkMiscInfo = MetaDataServiceHelper.GetFormMetaData(Context, "STK_MISCELLANEOUS").BusinessInfo;

            DynamicObject entity = new DynamicObject(stkMiscInfo.GetDynamicObjectType());

            entity["BillTypeID_Id"] = "d772ead981e748d69dda1caac7583f8c";
            entity["FStockOrgId_Id"] = 1;
            entity["StockDirect"] = "GENERAL";
            // Dated today, so the bill date follows the run date.
            entity["FDate"] = DateTime.Today;
            entity["DEPTID_Id"] = 50107;
            entity["OwnerTypeIdHead"] = "BD_OwnerOrg";
            entity["OwnerIdHead_Id"] = 1;
            entity["CancelStatus"] = "A";
            entity["FFormId"] = "STK_MISCELLANEOUS";

            DynamicObjectCollection entryCol = entity["STK_MISCELLANEOUSENTRY"] as DynamicObjectCollection;

            if (entryCol.Count == 0)
                entryCol.Add(new DynamicObject(entryCol.DynamicCollectionItemPropertyType));

            DynamicObject row = entryCol.FirstOrDefault();

            row["Seq"] = 1;
            row["MATERIALID_Id"] = UT_REM_STOCKBILL_MATERIAL_ID;
            row["FUnitID_Id"] = 10101;
            row["BASEUNITID_Id"] = 10101;
            // Receipts 100 units, equal in base unit, into stock 1 at location 1.
            row["FQty"] = 100;
            row["FBaseQty"] = 100;
            row["FSTOCKID_Id"] = UT_REM_STOCK_1_ID;
            row["StockPlaceId_Id"] = UT_REM_STOCKLOC_1_ID;
            row["STOCKSTATUSID_Id"] = 10000;
            row["OWNERTYPEID"] = "BD_OwnerOrg";
            row["OWNERID_Id"] = 1;
            row["KEEPERTYPEID"] = "BD_KeeperOrg";
            row["KEEPERID_Id"] = 1;
            row["STOCKFLAG"] = false;
            
            DBServiceHelper.LoadReferenceObject(Context, new[] { entity }, stkMiscInfo.GetDynamicObjectType(), false);

            IOperationResult result = BusinessDataServiceHelper.Save(Context, stkMiscInfo, entity);

            entity = result.SuccessDataEnity.FirstOrDefault();

            // The generated id backs StockBillId and is what CleanUp removes.
            this.lStockBillId = Convert.ToInt64(entity["Id"]);

            BusinessDataServiceHelper.Submit(Context, stkMiscInfo, new object[] { this.lStockBillId }, "Submit");
            List<KeyValuePair<object, object>> lstId = new List<KeyValuePair<object, object>> { new KeyValuePair<object, object>(this.lStockBillId, "") };
            BusinessDataServiceHelper.SetBillStatus(Context, stkMiscInfo, lstId, null, "Audit", OperateOption.Create());
        }
    }
}
