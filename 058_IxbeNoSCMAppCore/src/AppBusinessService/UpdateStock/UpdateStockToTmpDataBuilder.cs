/*
 * Turns bill entry rows into rows of two in-memory DataTables, one for updating stock and one for
 * recording reservation dimensions. The constructor maps each stock dimension and quantity to the
 * bill field named in the update-stock service metadata. Then, for each entry row, ReadRowData
 * loads the values into the shared description properties, CheckRowData reports missing data, and
 * BuildTmpData or BuildPreInvData appends a row. One row's values stay in those properties until
 * the next ReadRowData overwrites them, so reading and building must alternate row by row. The two
 * static methods create the table schemas, and the fill methods write their columns by position.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using System;
using System.Data;
using System.Text;

namespace IxbeNo.SCM.App.Core.AppBusinessService.UpdateStock
{
    /// <summary>
    /// 用于更新库存数据准备使用的数据集构造类
    /// </summary>
    internal class UpdateStockToTmpDataBuilder
    {
        #region ==== 业务字段值描述对象 ====

        /// <summary>
        /// 库存组织字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription StockOrgId { get; set; }

        /// <summary>
        /// 保管者类型字段值描述对象
        /// </summary>
        protected StringFieldDescription KeeperTypeId { get; set; }

        /// <summary>
        /// 保管者字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription KeeperId { get; set; }

        /// <summary>
        /// 货主类型字段值描述对象
        /// </summary>
        protected StringFieldDescription OwnerTypeId { get; set; }

        /// <summary>
        /// 货主字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription OwnerId { get; set; }

        /// <summary>
        /// 仓库字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription StockId { get; set; }

        /// <summary>
        /// 仓位字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription StockLocId { get; set; }

        /// <summary>
        /// 物料ID字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription MaterialId { get; set; }

        /// <summary>
        /// 辅助属性字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription AuxPropId { get; set; }

        /// <summary>
        /// 库存状态字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription StockStatusId { get; set; }

        /// <summary>
        /// BOM字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription BomId { get; set; }

        /// <summary>
        /// 计划跟踪号字段值描述对象
        /// </summary>
        protected StringFieldDescription MtoNo { get; set; }

        /// <summary>
        /// 项目号字段值描述对象
        /// </summary>
        protected StringFieldDescription ProjectNo { get; set; }

        /// <summary>
        /// 批次字段值描述对象
        /// </summary>
        protected BaseDataFieldDescription Lot { get; set; }


        /// <summary>
        /// 生产日期字段值描述对象
        /// </summary>
        protected DateFieldDescription ProduceDate { get; set; }

        /// <summary>
        /// 失效日期字段值描述对象
        /// </summary>
        protected DateFieldDescription ExpiryDate { get; set; }

        /// <summary>
        /// 库存更新基本单位ID 值描述对象
        /// </summary>
        protected BaseDataFieldDescription BaseUnitId { get; set; }

        /// <summary>
        /// 库存更新辅助单位ID 值描述对象
        /// </summary>
        protected BaseDataFieldDescription SecUnitId { get; set; }

        /// <summary>
        /// 库存更新的基本数量 值描述对象
        /// </summary>
        public DecimalFieldDescription BaseQty { get; set; }

        /// <summary>
        /// 库存更新的辅助数量 值描述对象
        /// </summary>
        public DecimalFieldDescription SecQty { get; set; }

        #endregion ==== 业务字段值描述对象 ====

        #region ==== 其它信息 ====

        /// <summary>
        /// 源单标识
        /// </summary>
        protected string SourFormId { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public long SourBillId { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string SourBillNo { get; set; }
        /// <summary>
        /// 源单分录内码 
        /// </summary>
        protected long SourEntryId { get; set; }
        /// <summary>
        /// 源单分录序号 
        /// </summary>
        protected long SourBillEntrySeq { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        protected FieldDescription.SQLDriverType SQLDriverType { get; set; }

        /// <summary>
        /// 本次修改操作的操作编码
        /// </summary>
        protected string OperationNumber { get; set; }

        /// <summary>
        /// 更新明细事务标识
        /// </summary>
        protected string TransId { get; set; }

        /// <summary>
        /// 受影响的库存单据中的更新货查开关/更新冻结的字段KEY
        /// </summary>
        protected string UpStockFlagFieldKey { set; get; }
        /// <summary>
        /// Written into FISCHARGEOFF by FillInsertRow as "1" when true and "0" when false; the
        /// reservation table has no such column.
        /// </summary>
        public bool ChargeOff { set; get; }

        /// <summary>
        /// 单据分录序号所在的属性名
        /// </summary>
        public string BillEntrySeqPtyName { set; get; }


        #endregion ==== 其它信息 ====

        #region ==== 生成用于更新数据的临时表的方法 ====

        /// <summary>
        /// 构造用来存放实库存的临时数据表
        /// </summary>
        /// <returns>用来存放实库存的临时数据表</returns>
        internal static DataTable GetTmpDataTable(DatabaseType dbType)
        {
            // Builds the empty 37-column schema that BuildTmpData fills. FillInsertRow writes
            // columns by index 0 to 36, so the column order below must match it exactly. Text
            // columns are non-null and default to an empty string on Oracle and to a single space
            // on other databases; numeric columns default to 0, and only the two date columns
            // accept DBNull.
            string strColDef = dbType == DatabaseType.Oracle ? "" : " ";
            DataTable dt = new DataTable("T_STK_INVMINUSCHECK")
            {
                Columns =
                {
                    new DataColumn
                    {
                        // Index 0; each following column is one index higher, ending with
                        // FBILLENTRYSEQ at index 36.
                        ColumnName = "FID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FINVLOGID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FINVENTORYID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FTRANID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FBILLFORMID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FBILLENTITYKEY",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FSOURQTYFIELDKEY",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FSOURSECQTYFIELDKEY",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FUPSTOCKFLAGKEY",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FBILLID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FBILLENTRYID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FOPERATIONNUMBER",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 30
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKORGID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FKEEPERTYPEID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FKEEPERID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FOWNERTYPEID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FOWNERID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKLOCID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FAUXPROPID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKSTATUSID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FLOT",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FBOMID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMTONO",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 255
                    },
                    new DataColumn
                    {
                        ColumnName = "FPROJECTNO",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 30
                    },
                    new DataColumn
                    {
                        ColumnName = "FPRODUCEDATE",
                        DataType = typeof(DateTime),
                        AllowDBNull = true
                    },
                    new DataColumn
                    {
                        ColumnName = "FEXPIRYDATE",
                        DataType = typeof(DateTime),
                        AllowDBNull = true
                    },
                    new DataColumn
                    {
                        ColumnName = "FBASEUNITID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FUPDATEBASEQTY",
                        DataType = typeof(decimal),
                        AllowDBNull = false,
                        DefaultValue = 0m
                    },
                    new DataColumn
                    {
                        ColumnName = "FUPDATESECQTY",
                        DataType = typeof(decimal),
                        AllowDBNull = false,
                        DefaultValue = 0m
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKUNITID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMATERIALID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSECUNITID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FISCHARGEOFF",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = '0',
                        MaxLength = 1
                    },
                    new DataColumn
                    {
                        ColumnName = "FOBJECTTYPEID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                     new DataColumn
                    {
                        ColumnName = "FBILLNO",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 80
                    },
                    new DataColumn
                    {
                        ColumnName = "FBILLENTRYSEQ",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    }
                }
            };
            // No rows are added here; BuildTmpData later appends one row per bill entry.
            return dt;
        }

     
        /// <summary>
        /// 构造用来存放预留的临时数据表
        /// </summary>
        /// <returns>用来存放预留的临时数据表</returns>
        internal static DataTable GetDimensionTmpDataTable(DatabaseType dbType)
        {
            // Builds the empty 22-column reservation dimension schema that BuildPreInvData fills.
            // FillPreInvInsertRow writes columns by index 0 to 21, so the column order below must
            // not change on its own. The table holds the stock dimensions and units but no
            // quantities or source bill keys, and it uses the same per-database text default as
            // GetTmpDataTable.
            string strColDef = dbType == DatabaseType.Oracle ? "" : " ";
            DataTable dt = new DataTable("T_STK_PREINVDIMENSION")
            {
                Columns =
                {
                    new DataColumn
                    {
                        // Index 0. FINVENTORYID at index 1 links a row here to the FINVENTORYID of
                        // a stock update row when the same id is passed to BuildPreInvData.
                        ColumnName = "FID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FINVENTORYID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FTRANID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },

                    new DataColumn
                    {
                        ColumnName = "FSTOCKORGID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FKEEPERTYPEID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FKEEPERID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FOWNERTYPEID",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 36
                    },
                    new DataColumn
                    {
                        ColumnName = "FOWNERID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKLOCID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FAUXPROPID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKSTATUSID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FLOT",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FBOMID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMTONO",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 255
                    },
                    new DataColumn
                    {
                        ColumnName = "FPROJECTNO",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = strColDef,
                        MaxLength = 30
                    },
                    new DataColumn
                    {
                        ColumnName = "FPRODUCEDATE",
                        DataType = typeof(DateTime),
                        AllowDBNull = true
                    },
                    new DataColumn
                    {
                        ColumnName = "FEXPIRYDATE",
                        DataType = typeof(DateTime),
                        AllowDBNull = true
                    },

                    new DataColumn
                    {
                        ColumnName = "FMATERIALID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FBASEUNITID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSTOCKUNITID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSECUNITID",
                        DataType = typeof(Int64),
                        AllowDBNull = false,
                        DefaultValue = 0
                    }
                }
            };
            // Returned without rows.
            return dt;
        }

        #endregion ==== 生成用于更新数据的临时表的方法 ====

        #region ==== 构造提供给公共预留及出库超发更新库存使用的数据集合 ====

        /// <summary>
        /// Message template with a single {0} placeholder, loaded in the constructor; CheckRowData
        /// formats one copy of it for each failed check.
        /// </summary>
        string _strErrModel = "";

        /// <summary>
        /// 库存更新临时数据生成器的构造函数
        /// </summary>
        /// <param name="info">服务插件所属的单据的BusinessInfo(可以通过ServiceContext.GetBusinessInfo()方法来获取)</param>
        /// <param name="serviceElement">A service </param>
        public UpdateStockToTmpDataBuilder(BusinessInfo info, UpdateStockBusinessServiceMeta serviceElement)
        {
            // The field mapping must come first, because every later read and write goes through
            // the description objects created here.
            this.InitFieldDescription(info, serviceElement);
            // The template ends with a line break, so several failures returned together by
            // CheckRowData read as separate lines.
            _strErrModel = ResManager.LoadKDString("单据存在{0}的分录，请检查单据数据或库存更新服务配置!\n\r", "004001030001762", SubSystemType.SCM);
        }

        /// <summary>
        /// 从给定的单据数据行中读取出需要的业务字段值
        /// </summary>
        /// <param name="fieldvaluereader">业务字段值读取器</param>
        /// <param name="rowData">表示单据数据行的动态数据对象</param>
        /// <param name="curEntity">当前单据体类型</param>
        public void ReadRowData(
            EntityFieldValueReader fieldvaluereader,
            DynamicObject rowData,
            Entity curEntity,
            DatabaseType dbType)
        {
            // Loads one entry row into the description properties, overwriting the previous row's
            // values; it must run before CheckRowData and the Build methods. Text fields default
            // to an empty string on Oracle and a single space elsewhere, matching the temp table
            // column defaults. Base data fields default to null, quantities to 0 and dates to
            // DateTime.MinValue.
            string strColDef = dbType == DatabaseType.Oracle ? "" : " ";
            // The entry's own Id becomes FBILLENTRYID in the stock update row.
            this.SourEntryId = Convert.ToInt64(rowData["Id"]);

            // The sequence is read only when the caller has set BillEntrySeqPtyName; otherwise
            // SourBillEntrySeq keeps its previous value.
            if (!string.IsNullOrWhiteSpace(this.BillEntrySeqPtyName))
                this.SourBillEntrySeq = Convert.ToInt64(rowData[this.BillEntrySeqPtyName]);
            // ReadFieldValue skips any description whose bill field is not configured, and that
            // description keeps its current value.
            this.ReadFieldValue<decimal>(fieldvaluereader, rowData, curEntity, 0, this.BaseQty);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.BaseUnitId);
            this.ReadFieldValue<decimal>(fieldvaluereader, rowData, curEntity, 0, this.SecQty);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.SecUnitId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.StockOrgId);
            this.ReadFieldValue<string>(fieldvaluereader, rowData, curEntity, strColDef, this.KeeperTypeId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.KeeperId);
            this.ReadFieldValue<string>(fieldvaluereader, rowData, curEntity, strColDef, this.OwnerTypeId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.OwnerId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.StockId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.StockLocId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.MaterialId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.AuxPropId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.StockStatusId);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.BomId);
            this.ReadFieldValue<string>(fieldvaluereader, rowData, curEntity, strColDef, this.MtoNo);
            this.ReadFieldValue<string>(fieldvaluereader, rowData, curEntity, strColDef, this.ProjectNo);
            this.ReadFieldValue<DynamicObject>(fieldvaluereader, rowData, curEntity, null, this.Lot);
            // DateTime.MinValue marks an absent date so that the next two checks can turn it into
            // null.
            this.ReadFieldValue<DateTime>(fieldvaluereader, rowData, curEntity, DateTime.MinValue, this.ProduceDate);
            this.ReadFieldValue<DateTime>(fieldvaluereader, rowData, curEntity, DateTime.MinValue, this.ExpiryDate);
            // A MinValue date becomes null, which the fill methods skip, leaving the nullable date
            // column as DBNull. For example, an entry with no production date stores DBNull in
            // FPRODUCEDATE.
            if (this.ProduceDate.FieldValue is DateTime && (DateTime)this.ProduceDate.FieldValue == DateTime.MinValue)
                this.ProduceDate.FieldValue = null;
            if (this.ExpiryDate.FieldValue is DateTime && (DateTime)this.ExpiryDate.FieldValue == DateTime.MinValue)
                this.ExpiryDate.FieldValue = null;
            // Runs last so that the material flag can clear both dates even when the entry
            // supplied them.
            CheckExpriseDate();
        }

        /// <summary>
        /// 检查给定的单据数据行中的业务字段值是否合法
        /// </summary>
        /// <returns></returns>
        public string CheckRowData()
        {
            // Checks the values loaded by the latest ReadRowData and returns every problem found,
            // each formatted into the error template; an empty string means the row passed. Stock
            // location, lot, BOM, auxiliary property and the units are not checked.
            StringBuilder sbError = new StringBuilder();
            // Fails only when both quantities are 0, so a row with base quantity 0 and secondary
            // quantity 5 passes.
            if (Convert.ToDecimal(BaseQty.FieldValue) == 0 && Convert.ToDecimal(SecQty.FieldValue) == 0)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("基本单位数量和辅助单位数量同时为0", "004001030006049", SubSystemType.SCM));
            // A base data value counts as missing when it is not a DynamicObject or its Id is 0;
            // the same test is repeated for owner, material, warehouse, stock organization and
            // stock status.
            DynamicObject dyMaster = this.KeeperId.FieldValue as DynamicObject;
            if (dyMaster == null || Convert.ToInt64(dyMaster["Id"]) == 0L)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("保管者为空", "004001030001768", SubSystemType.SCM));
            // Type fields are plain strings, so null, empty and whitespace all count as missing,
            // including the empty or single-space default that ReadRowData passes.
            if (KeeperTypeId.FieldValue == null || string.IsNullOrWhiteSpace(KeeperTypeId.FieldValue.ToString()))
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("保管者类型为空", "004001030001771", SubSystemType.SCM));
            dyMaster = this.OwnerId.FieldValue as DynamicObject;
            if (dyMaster == null || Convert.ToInt64(dyMaster["Id"]) == 0L)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("货主为空", "004001030001774", SubSystemType.SCM));
            if (OwnerTypeId.FieldValue == null || string.IsNullOrWhiteSpace(OwnerTypeId.FieldValue.ToString()))
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("货主类型为空", "004001030001777", SubSystemType.SCM));
            dyMaster = this.MaterialId.FieldValue as DynamicObject;
            if (dyMaster == null || Convert.ToInt64(dyMaster["Id"]) == 0L)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("物料为空", "004001030001780", SubSystemType.SCM));
            dyMaster = this.StockId.FieldValue as DynamicObject;
            if (dyMaster == null || Convert.ToInt64(dyMaster["Id"]) == 0L)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("仓库为空", "004001030001783", SubSystemType.SCM));
            dyMaster = this.StockOrgId.FieldValue as DynamicObject;
            if (dyMaster == null || Convert.ToInt64(dyMaster["Id"]) == 0L)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("库存组织为空", "004001030001786", SubSystemType.SCM));
            dyMaster = this.StockStatusId.FieldValue as DynamicObject;
            if (dyMaster == null || Convert.ToInt64(dyMaster["Id"]) == 0L)
                sbError.AppendFormat(_strErrModel, ResManager.LoadKDString("库存状态为空", "004001030001789", SubSystemType.SCM));
            // Messages are concatenated in check order, so the caller receives all of the row's
            // failures at once.
            return sbError.ToString();
        }

        /// <summary>
        /// 依次生成数量集合中几个不同表头的临时更新库存数据行的方法(暂时没有判断关联方式)
        /// </summary>
        /// <param name="operationNumber">String value</param>
        public void BuildTmpData(Context ctx, string operationNumber, string transId, string upStockFlagKey, ref string invId,
            ref DataTable dtTmpTable)
        {
            // Stores the operation data on the instance before filling, because FillInsertRow
            // reads it from these properties.
            this.OperationNumber = operationNumber;
            this.TransId = transId;
            this.UpStockFlagFieldKey = upStockFlagKey;
            // NewRow gives a row with the target table's schema and defaults, so dtTmpTable should
            // come from GetTmpDataTable.
            DataRow tmpRow = dtTmpTable.NewRow();
            // invId receives the new FINVENTORYID GUID as a string, which the caller can pass to
            // BuildPreInvData to link the reservation row to this one.
            this.FillInsertRow(tmpRow, ref invId);
            // The row joins the table only after every column has been written.
            dtTmpTable.Rows.Add(tmpRow);
        }
        /// <summary>
        /// 依次生成数量集合中几个不同表头的临时预留库存数据行的方法(暂时没有判断关联方式)
        /// </summary>
        /// <param name="operationNumber">String value</param>
        public void BuildPreInvData(Context ctx, string operationNumber, string transId, string upStockFlagKey, 
          string invId,  ref DataTable dtTmpTable)
        {
            // Unlike BuildTmpData, transId is passed straight to the fill method instead of being
            // stored, so the TransId property keeps its earlier value.
            this.OperationNumber = operationNumber;
            this.UpStockFlagFieldKey = upStockFlagKey;
            // dtTmpTable should come from GetDimensionTmpDataTable, whose 22-column layout
            // FillPreInvInsertRow writes by position.
            DataRow tmpRow = dtTmpTable.NewRow();
            // When invId is blank, the fill method generates a new id for this row only, and the
            // caller does not get it back.
            this.FillPreInvInsertRow(tmpRow, transId, invId);
            dtTmpTable.Rows.Add(tmpRow);
        }

        #endregion ==== 构造提供给公共预留及出库超发更新库存使用的数据集合 ====


        #region ==== "私有"方法 ====

        /// <summary>
        /// 初始化内部使用的业务字段值描述对象
        /// </summary>
        /// <param name="info">服务插件所属的单据的BusinessInfo(可以通过ServiceContext.GetBusinessInfo()方法来获取)</param>
        /// <param name="serviceElement">A service </param>
        private void InitFieldDescription(BusinessInfo info, UpdateStockBusinessServiceMeta serviceElement)
        {
            // Maps each business value to its temp-table column name, its database type and the
            // bill field named in the service metadata. A blank metadata key yields a null
            // BillField, which makes ReadFieldValue skip that value. The form Id stored first
            // becomes FBILLFORMID in every stock update row.
            this.SourFormId = info.GetForm().Id;
            // BaseQty and SecQty need configured bill fields, because FillInsertRow reads their
            // keys, and the entity key of BaseQty, without a null check.
            this.BaseQty = new DecimalFieldDescription("FBASEQTY", DbType.Decimal, 0)
            {
                BillField = this.GetField(info, serviceElement.BaseQtyField)
            };
            // Base data descriptions are marked IsDynamicValue and are written to the rows through
            // GetItemId.
            this.BaseUnitId = new BaseDataFieldDescription("FBASEUNITID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.BaseUnitIdField)
            };
            this.SecQty = new DecimalFieldDescription("FSECQTY", DbType.Decimal, 0)
            {
                BillField = this.GetField(info, serviceElement.SecQtyField)
            };
            // The secondary unit is mapped like the base unit; it is written to FSECUNITID in both
            // tables.
            this.SecUnitId = new BaseDataFieldDescription("FSECUNITID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.SecUnitIdField)
            };
            this.StockOrgId = new BaseDataFieldDescription("FSTOCKORGID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.StockOrgField)
            };
            // Type descriptions are strings and are written to the rows as read, without
            // GetItemId.
            this.KeeperTypeId = new StringFieldDescription("FKEEPERTYPEID", DbType.String, "")
            {
                BillField = this.GetField(info, serviceElement.KeeperTypeField)
            };
            this.KeeperId = new BaseDataFieldDescription("FKEEPERID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.KeeperField)
            };
            this.OwnerTypeId = new StringFieldDescription("FOWNERTYPEID", DbType.String, "")
            {
                BillField = this.GetField(info, serviceElement.OwnerTypeField)
            };
            this.OwnerId = new BaseDataFieldDescription("FOWNERID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.OwnerField)
            };
            this.StockId = new BaseDataFieldDescription("FSTOCKID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.StockField)
            };
            // The warehouse location comes from the StockPlaceField setting of the service
            // metadata.
            this.StockLocId = new BaseDataFieldDescription("FSTOCKLOCID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.StockPlaceField)
            };
            this.MaterialId = new BaseDataFieldDescription("FMATERIALID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.MaterialField)
            };
            this.AuxPropId = new BaseDataFieldDescription("FAUXPROPID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.AuxPropertyField)
            };
            this.StockStatusId = new BaseDataFieldDescription("FSTOCKSTATUSID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.StockStatusField)
            };
            this.BomId = new BaseDataFieldDescription("FBOMID", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.BomIdField)
            };
            // MtoNo and ProjectNo are read as text using the per-database default that ReadRowData
            // supplies.
            this.MtoNo = new StringFieldDescription("FMTONO", DbType.String, "")
            {
                BillField = this.GetField(info, serviceElement.MtoNoField)
            };
            this.ProjectNo = new StringFieldDescription("FPROJECTNO", DbType.String, "")
            {
                BillField = this.GetField(info, serviceElement.ProjectNoField)
            };
            // Lot is a base data description, so the Int64 column FLOT is filled from GetItemId
            // rather than from text.
            this.Lot = new BaseDataFieldDescription("FLOT", DbType.Int64, 0)
            {
                IsDynamicValue = true,
                BillField = this.GetField(info, serviceElement.LotField)
            };
            // Dates have a null default; the production date uses ProductDateField and the expiry
            // date uses ValidateToField from the service metadata.
            this.ProduceDate = new DateFieldDescription("FPRODUCEDATE", DbType.Date, null)
            {
                BillField = this.GetField(info, serviceElement.ProductDateField)
            };
            this.ExpiryDate = new DateFieldDescription("FEXPIRYDATE", DbType.Date, null)
            {
                BillField = this.GetField(info, serviceElement.ValidateToField)
            };
        }
        /// <summary>
        /// Clears both dates when the material's IsExpParToFlot flag is true, reading the flag from
        /// the first row of the material's MaterialStock collection; nothing happens when no
        /// material was read. The fill methods then leave both date columns as DBNull.
        /// </summary>
        private void CheckExpriseDate()
        {
            DynamicObject dyMaster = this.MaterialId.FieldValue as DynamicObject;
            if (dyMaster != null)
            {
                // Only row 0 of MaterialStock is consulted, and the same row supplies the stock
                // unit in the fill methods.
                bool isExp = Convert.ToBoolean(((DynamicObjectCollection)dyMaster["MaterialStock"])[0]["IsExpParToFlot"]);
                //如果物料存货属性中的失效推测生产开关为是，则数据中心中的生产日期和失效日期自动清除。
                if (isExp) {
                    this.ProduceDate.FieldValue = null;
                    this.ExpiryDate.FieldValue = null;
                }
            }
        }
        /// <summary>
        /// 通过给定的对象键返回对应的字段对象
        /// </summary>
        /// <param name="info">BusinessInfo</param>
        /// <param name="key">字段对象的标识</param>
        /// <returns>字段对象</returns>
        private Field GetField(BusinessInfo info, string key)
        {
            // A blank key means the service metadata leaves that value unmapped; returning null
            // lets the description exist without a bill field.
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            // Any non-blank key is looked up in the bill's BusinessInfo.
            return info.GetField(key);
        }

        /// <summary>
        /// 从单据体数据行中读取业务字段值
        /// </summary>
        /// <param name="fieldvaluereader">EntityFieldValueReader</param>
        /// <param name="rowData">DynamicObject</param>
        /// <param name="curEntity">Entity</param>
        /// <param name="defValue">TResult</param>
        /// <param name="fieldDescription">FieldDescription</param>
        /// <typeparam name="TResult">类型参数</typeparam>
        private void ReadFieldValue<TResult>(
            EntityFieldValueReader fieldvaluereader,
            DynamicObject rowData,
            Entity curEntity,
            TResult defValue,
            FieldDescription fieldDescription)
        {
            // Without a bound bill field nothing is read and FieldValue is left as it was, so an
            // unmapped value keeps whatever it held before this row.
            if (fieldDescription.BillField != null)
            {
                // defValue is handed to the reader for the case where the row holds no value;
                // ReadRowData passes 0, null, the text default or DateTime.MinValue according to
                // the field kind.
                fieldDescription.FieldValue = fieldvaluereader.ReadFieldValue(
                    rowData,
                    fieldDescription.BillField,
                    curEntity,
                    defValue,
                    null);
                // For a related flex group field the reference id is also read, with 0 as its
                // default, and stored in RefIdValue; the cast requires such fields to be mapped to
                // a BaseDataFieldDescription.
                if (fieldDescription.BillField is RelatedFlexGroupField)
                {
                    ((BaseDataFieldDescription)fieldDescription).RefIdValue = fieldvaluereader.ReadRelatedFieldRefIdValue(
                        rowData,
                        (RelatedFlexGroupField)fieldDescription.BillField,
                        curEntity,
                        0L,
                        null);
                }
            }
        }

        /// <summary>
        /// 填写更新库存任务标识前缀带有Insert的临时数据行
        /// </summary>
        /// <param name="tmpRow">tmpRow</param>
        private void FillInsertRow(DataRow tmpRow, ref string invId)
        {
            // Fills one stock update row by column index, so each index below must match the
            // column order of GetTmpDataTable. BeginEdit and EndEdit group the writes into one
            // edit of the row.
            tmpRow.BeginEdit();
            // The row id and the log id are separate new GUIDs for every row.
            tmpRow[0] = SequentialGuid.NewGuid();//ID
            tmpRow[1] = SequentialGuid.NewGuid();//FINVLOGID
            // The inventory id is generated here and handed back through invId so the caller can
            // link the reservation row.
            invId = SequentialGuid.NewGuid().ToString();//FINVENTORYID
            tmpRow[2] = invId;
            // TransId, OperationNumber and UpStockFlagFieldKey are the values that BuildTmpData
            // stored just before this call.
            tmpRow[3] = this.TransId;
            tmpRow[4] = this.SourFormId;
            // The entity that owns the base quantity field supplies FBILLENTITYKEY, and the two
            // quantity field keys record which bill fields carried the quantities.
            tmpRow[5] = this.BaseQty.BillField.Entity.Key;
            tmpRow[6] = this.BaseQty.BillField.Key;
            tmpRow[7] = this.SecQty.BillField.Key;
            tmpRow[8] = this.UpStockFlagFieldKey;
            // SourBillId is set by the caller, while SourEntryId comes from ReadRowData.
            tmpRow[9] = this.SourBillId;
            tmpRow[10] = this.SourEntryId;
            tmpRow[11] = this.OperationNumber;
            // Base data values are written through GetItemId with the SQLDriverType property.
            tmpRow[12] = this.StockOrgId.GetItemId(this.SQLDriverType);
            // Type values are written as read; ReadRowData gives them a text default when the row
            // has no value.
            tmpRow[13] = this.KeeperTypeId.FieldValue;
            tmpRow[14] = this.KeeperId.GetItemId(this.SQLDriverType);
            tmpRow[15] = this.OwnerTypeId.FieldValue;
            tmpRow[16] = this.OwnerId.GetItemId(this.SQLDriverType);
            tmpRow[17] = this.StockId.GetItemId(this.SQLDriverType);
            tmpRow[18] = this.StockLocId.GetItemId(this.SQLDriverType);
            tmpRow[19] = this.AuxPropId.GetItemId(this.SQLDriverType);
            tmpRow[20] = this.StockStatusId.GetItemId(this.SQLDriverType);
            tmpRow[21] = this.Lot.GetItemId(this.SQLDriverType);
            tmpRow[22] = this.BomId.GetItemId(this.SQLDriverType);
            // A blank MtoNo or project number is not written, leaving the column default of an
            // empty string or a single space.
            if (MtoNo.FieldValue != null && !string.IsNullOrWhiteSpace(MtoNo.FieldValue.ToString()))
            {
                tmpRow[23] = MtoNo.FieldValue;
            }
            if (ProjectNo.FieldValue != null && !string.IsNullOrWhiteSpace(ProjectNo.FieldValue.ToString()))
            {
                tmpRow[24] = ProjectNo.FieldValue;
            }
            // Dates are written only when present; after ReadRowData and CheckExpriseDate an
            // absent date is null, so the column stays DBNull.
            if (ProduceDate.FieldValue is DateTime)
            {
                tmpRow[25] = ProduceDate.FieldValue;
            }
            if (ExpiryDate.FieldValue is DateTime)
            {
                tmpRow[26] = ExpiryDate.FieldValue;
            }
            tmpRow[27] = this.BaseUnitId.GetItemId(this.SQLDriverType);
            // Both quantities are written through GetDecimalValue with SQLDriverType.
            tmpRow[28] = this.BaseQty.GetDecimalValue(this.SQLDriverType);
            tmpRow[29] = this.SecQty.GetDecimalValue(this.SQLDriverType);
            // The stock unit is not a bill field. It is taken from StoreUnitID_Id of the first
            // MaterialStock row, so MaterialId must hold a material DynamicObject, which
            // CheckRowData verifies.
            var dm = ((DynamicObjectCollection)((DynamicObject)MaterialId.FieldValue)["MaterialStock"])[0];
            var sku = Convert.ToInt64(dm["StoreUnitID_Id"]);
            tmpRow[30] = sku;
            tmpRow[31] = this.MaterialId.GetItemId(this.SQLDriverType);
            tmpRow[32] = SecUnitId.GetItemId(SQLDriverType);
            // ChargeOff is stored as the text "1" or "0" in the one-character column.
            tmpRow[33] = this.ChargeOff ? "1" : "0";
            // Every row gets the fixed object type STK_Inventory.
            tmpRow[34] = "STK_Inventory";
            // A blank bill number leaves the column default in place.
            if (!string.IsNullOrWhiteSpace(this.SourBillNo))
                tmpRow[35] = this.SourBillNo;
            // This is the value ReadRowData read, which it reads only when BillEntrySeqPtyName is
            // set.
            tmpRow[36] = this.SourBillEntrySeq;
            // Ends the edit begun above, before BuildTmpData adds the row.
            tmpRow.EndEdit();
        }

        /// <summary>
        /// 填写预留维度的临时数据行
        /// </summary>
        /// <param name="tmpRow">tmpRow</param>
        private void FillPreInvInsertRow(DataRow tmpRow, string transId, string invId)
        {
            // Fills one reservation dimension row by index, in the column order of
            // GetDimensionTmpDataTable. It carries the same dimension values as FillInsertRow but
            // no quantities, bill keys or operation data.
            tmpRow.BeginEdit();
            tmpRow[0] = SequentialGuid.NewGuid();//ID
            // A blank invId gets a new GUID so FINVENTORYID is never left at its default; a
            // non-blank one links this row to the stock update row that produced it.
            if (string.IsNullOrWhiteSpace(invId)) invId = SequentialGuid.NewGuid().ToString();
            tmpRow[1] = invId;//FINVENTORYID
            // transId comes straight from the caller, not from the TransId property.
            tmpRow[2] = transId;

            // Dimension values are written exactly as in the stock update row, so both rows
            // describe the same stock.
            tmpRow[3] = this.StockOrgId.GetItemId(this.SQLDriverType);
            tmpRow[4] = this.KeeperTypeId.FieldValue;
            tmpRow[5] = this.KeeperId.GetItemId(this.SQLDriverType);
            tmpRow[6] = this.OwnerTypeId.FieldValue;
            tmpRow[7] = this.OwnerId.GetItemId(this.SQLDriverType);
            tmpRow[8] = this.StockId.GetItemId(this.SQLDriverType);
            tmpRow[9] = this.StockLocId.GetItemId(this.SQLDriverType);
            tmpRow[10] = this.AuxPropId.GetItemId(this.SQLDriverType);
            tmpRow[11] = this.StockStatusId.GetItemId(this.SQLDriverType);
            tmpRow[12] = this.Lot.GetItemId(this.SQLDriverType);
            tmpRow[13] = this.BomId.GetItemId(this.SQLDriverType);
            // The same rules apply as in FillInsertRow: a blank MtoNo or project number keeps the
            // column default, and absent dates stay DBNull.
            if (MtoNo.FieldValue != null && !string.IsNullOrWhiteSpace(MtoNo.FieldValue.ToString()))
            {
                tmpRow[14] = MtoNo.FieldValue;
            }
            if (ProjectNo.FieldValue != null && !string.IsNullOrWhiteSpace(ProjectNo.FieldValue.ToString()))
            {
                tmpRow[15] = ProjectNo.FieldValue;
            }
            if (ProduceDate.FieldValue is DateTime)
            {
                tmpRow[16] = ProduceDate.FieldValue;
            }
            if (ExpiryDate.FieldValue is DateTime)
            {
                tmpRow[17] = ExpiryDate.FieldValue;
            }
            // Material and unit ids occupy indexes 18 to 21 here, in a different order from the
            // stock update table.
            tmpRow[18] = this.MaterialId.GetItemId(this.SQLDriverType);
            tmpRow[19] = this.BaseUnitId.GetItemId(this.SQLDriverType);
            // The stock unit is read from the first MaterialStock row of the material, as in
            // FillInsertRow.
            var dm = ((DynamicObjectCollection)((DynamicObject)MaterialId.FieldValue)["MaterialStock"])[0];
            var sku = Convert.ToInt64(dm["StoreUnitID_Id"]);
            tmpRow[20] = sku;
            tmpRow[21] = this.SecUnitId.GetItemId(this.SQLDriverType);

            // Ends the edit; BuildPreInvData then adds the row to the table.
            tmpRow.EndEdit();
        }
        #endregion ==== "私有"方法 ====
    }
}
