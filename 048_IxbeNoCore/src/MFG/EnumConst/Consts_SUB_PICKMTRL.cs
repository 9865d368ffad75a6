/*
 * Holds the string constants that the rest of the program uses to refer to fields of the
 * outsourcing material-picking bill (委外领料单), so no caller has to write these names as literals.
 * The constants come in four groups: mixed-case field keys for the header and the entries, ORM
 * property names with the leading F dropped, upper-case FormKey names, and one table name. Some
 * names share a value, for example FIELDKEY_OWNERTYPE and FIELDKEY_OWNERTYPEID are both
 * FOwnerTypeId0, and ORMKEY_ID and ORMKEY_ENTRY_ID are both Id, so changing one leaves its twin
 * unchanged. Every member is const, so code in other assemblies copies the literal in at compile
 * time and has to be rebuilt after a value changes.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /* 
     * 委外领料单：数据库存储层的常量对象定义
     */

    public static class Consts_SUB_PICKMTRL
    {
        #region 主表标识

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FIELDKEY_FBILLNO = "FBillNo";

        /// <summary>
        /// 库存组织
        /// </summary>
        public const string FIELDKEY_STOCKORGID = "FStockOrgId";

        /// <summary>
        /// 生产组织
        /// </summary>
        public const string FIELDKEY_SUBORGID = "FSubOrgId";

        /// <summary>
        /// 货主类型
        /// </summary>
        public const string FIELDKEY_OWNERTYPE = "FOwnerTypeId0";

        /// <summary>
        /// 货主
        /// </summary>
        public const string FIELDKEY_OWNERID = "FOwnerId0";

        /// <summary>
        /// 供应商
        /// </summary>
        public const string FIELDKEY_SUPPLIERID = "FSupplierId";

        /// <summary>
        /// 币别
        /// </summary>
        public const string FIELDKEY_CURRID = "FCurrId";

        /// <summary>
        /// 日期
        /// </summary>
        public const string FIELDKEY_BILLDATE = "FDate";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 作废状态
        /// </summary>
        public const string FIELDKEY_CANCELSTATUS = "FCANCELSTATUS";

        /// <summary>
        /// 子工单单据编号
        /// </summary>
        public const string FIELDKEY_ENTRY_SUBREQBILLNO = "FSubReqBillNo";

        /// <summary>
        /// 子工单行seq
        /// </summary>
        public const string FIELDKEY_ENTRY_SUBREQENTRYSEQ = "FSubReqEntrySeq";

        /// <summary>
        /// 所有者类型
        /// </summary>
        public const string FIELDKEY_OWNERTYPEID = "FOwnerTypeId0";
        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FIELDKEY_BILLTYPE = "FBillType";
        #endregion 主表标识

        #region 明细表标识

        /// <summary>
        /// 分录ID(单据体列标识)
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYID = "FEntryId";

        /// <summary>
        /// 行流程ID
        /// </summary>
        public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";

        /// <summary>
        /// 单据体
        /// </summary>
        public const string FIELDKEY_ENTRY = "FEntity";

        /// <summary>
        /// 物料明细列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";

        /// <summary>
        /// 单位明细列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_UNITID = "FUnitID";

        /// <summary>
        /// 申请数量列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_APPQTY = "FAppQty";

        /// <summary>
        /// 实发数量列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_ACTUALQTY = "FActualQty";

        /// <summary>
        /// 基本单位ID
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";

        /// <summary>
        /// 基本单位申请数量
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";

        /// <summary>
        /// 基本单位实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEACTUALQTY = "FBaseActualQty";

        /// <summary>
        /// 库存单位ID
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKUNITID = "FStockUnitId";

        /// <summary>
        /// 库存单位申请数量
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKAPPQTY = "FStockAppQty";

        /// <summary>
        /// 库存单位实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKACTUALQTY = "FStockActualQty";

        /// <summary>
        /// 辅助单位ID
        /// </summary>
        public const string FIELDKEY_ENTRY_SECUNITID = "FSecUnitId";

        /// <summary>
        /// 辅助单位数量
        /// </summary>
        public const string FIELDKEY_ENTRY_SECAPPQTY = "FSecAppQty";

        /// <summary>
        /// 辅助实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_SECACTUALQTY = "FSecActualQty";

        /// <summary>
        /// 保管者类型列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_KEEPERTYPE = "FKeeperTypeId";

        /// <summary>
        /// 保管者列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_KEEPERID = "FKeeperId";

        /// <summary>
        /// 有效期列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";

        /// <summary>
        /// 生产日期列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_PRODDATE = "FProduceDate";

        /// <summary>
        /// 单据状态列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_DOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 供应商列标识
        /// </summary>
        public const string FIELDKEY_ENTRY_SUPPLIERID = "FSupplierId";

        /// <summary>
        /// This is the row sequence key in mixed case, FSeq. Its ORM form is ORMKEY_ENTRY_SEQ (Seq)
        /// and its upper-case FormKey is FKEY_ENTRY_SEQ (FSEQ).
        /// </summary>
        public const string FIELDKEY_ENTRY_SEQ = "FSeq";
        /// <summary>
        /// This is the sub work order id on each entry. ORMKEY_ENTRY_SUBREQID carries the same name
        /// with the leading F removed.
        /// </summary>
        public const string FIELDKEY_ENTRY_SUBREQID = "FSubReqId";
        /// <summary>
        /// The value is FSubReqEntryId, which is ORMKEY_ENTRY_SUBREQENTRYID with an F in front.
        /// Search for the value, not the constant name, when tracing where this field is used.
        /// </summary>
        public const string FIELDKEY_ENTRY_SUBENTRYID = "FSubReqEntryId";
        /// <summary>
        /// This is the feed-list bill number carried on each entry. Its ORM counterpart is
        /// ORMKEY_ENTRY_PPBOMBILLNO (PPBomBillNo).
        /// </summary>
        public const string FIELDKEY_ENTRY_PPBOMBILLNO = "FPPBomBillNo";
        /// <summary>
        /// 领料明细的投料清单entryid
        /// </summary>
        public const string FIELDKEY_ENTRY_FPPBOMENTRYID = "FPPbomEntryId";
        /// <summary>
        /// BOM
        /// </summary>
        public const string FIELDKEY_ENTRY_BOMID = "FBomId";
        /// <summary>
        /// FLot differs only in case from the upper-case FLOT in
        /// Consts_SUB_PPBOM.FKEY_ENTRY_C_FLOTNO.
        /// </summary>
        public const string FIELDKEY_ENTRY_LOT = "FLot";
        /// <summary>
        /// These are the entry-level parent owner type and parent owner. On the ORM side they map
        /// to ORMKEY_PARENTOWNERTYPEID and the ParentOwnerId pair.
        /// </summary>
        public const string FIELDKEY_ENTRY_PARENTOWNERTYPEID = "FParentOwnerTypeId";
        public const string FIELDKEY_ENTRY_PARENTOWNERID = "FParentOwnerId";
        /// <summary>
        /// The entry owner type key FOwnerTypeId has no trailing 0, and that is the only difference
        /// from the header key FOwnerTypeId0. The two strings are different keys, so swapping one
        /// for the other addresses a different field.
        /// </summary>
        public const string FIELDKEY_ENTRY_OWNERTYPEID = "FOwnerTypeId";
        public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";
        /// <summary>
        /// The entry auxiliary property key. Its ORM form is AuxPropId, whereas Consts_SUB_PPBOM
        /// uses AuxPropID with a capital D.
        /// </summary>
        public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";
        /// <summary>
        /// The value is FStockId. The ORM counterpart ORMKEY_ENTRY_STOCKID is StockID, with a
        /// capital D.
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRTYSTOCKID = "FStockId";
        /// <summary>
        /// A proxy stock status key and a plain stock status key sit side by side. Only the plain
        /// one has an ORM _Id form, ORMKEY_ENTRY_STOCKSTATUSID_ID.
        /// </summary>
        public const string FIELDKEY_ENTRY_PROXYSTOCKSTATUSID = "FProxyStockStatusId";
        public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";

        /// <summary>
        /// These are the source bill type and source entry id of each row. Neither has an ORM name
        /// in this class.
        /// </summary>
        public const string FIELDKEY_ENTRY_SRCBILLTYPE = "FSrcBillType";
        public const string FIELDKEY_ENTRY_SRCENTRYID = "FSrcEntryId";

        /// <summary>
        /// Mixed-case entry key. ORMKEY_ENTRY_ENTRYVMIBUSINESS is the same text without the leading
        /// F.
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYVMIBUSINESS = "FEntryVmiBusiness";
        #endregion 明细表标识

        #region 主表ORM


        /// <summary>
        /// 库存组织
        /// </summary>
        public const string ORMKEY_STOCKORGID = "StockOrgId";

        /// <summary>
        /// 生产组织
        /// </summary>
        public const string ORMKEY_PRDORGID = "SubOrgId";

        /// <summary>
        /// 库存组织ID
        /// </summary>
        public const string ORMKEY_STOCKORGID_ID = "StockOrgId_Id";

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string ORMKEY_BILLNO = "BillNo";

        /// <summary>
        /// 日期
        /// </summary>
        public const string ORMKEY_BILLDATE = "Date";

        /// <summary>
        /// 货主类型
        /// </summary>
        public const string ORMKEY_OWNERTYPE = "OwnerTypeId";

        /// <summary>
        /// 货主
        /// </summary>
        public const string ORMKEY_OWNERID = "OwnerId";

        /// <summary>
        /// 货主ID
        /// </summary>
        public const string ORMKEY_OWNERID_ID = "OwnerId_Id";

        /// <summary>
        /// 币别
        /// </summary>
        public const string ORMKEY_CURRID = "CurrId";

        /// <summary>
        /// 主键
        /// </summary>
        public const string ORMKEY_ID = "Id";

        /// <summary>
        /// 主键
        /// </summary>
        public const string ORMKEY_ENTRY_ID = "Id";

        /// <summary>
        /// 父单的所有者类型
        /// </summary>
        public const string ORMKEY_PARENTOWNERTYPEID = "ParentOwnerTypeId";

        /// <summary>
        /// 父单的所有者
        /// </summary>
        public const string ORMKEY_PARENTOWNERID_ID = "ParentOwnerId_Id";

        /// <summary>
        /// This is the object key for the parent owner. ORMKEY_PARENTOWNERID_ID above is its _Id
        /// companion, and the two strings differ only by that suffix.
        /// </summary>
        public const string ORMKEY_PARENTOWNERID = "ParentOwnerId";
        #endregion 主表ORM

        #region 明细ORM

        /// <summary>
        /// 分录
        /// </summary>
        public const string ORMKEY_ENTRY_ENTITYDATA = "Entity";

        /// <summary>
        /// 单据体辅助属性
        /// </summary>
        public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropId";

        /// <summary>
        /// 来源投料清单分录ID
        /// </summary>
        public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBomEntryId";

        /// <summary>
        /// The value BFLowId_Id also appears in Consts_SUB_PPBOM.ORMKEY_ENTRY_FBFLOWID_Id. Both
        /// classes also give the field key form FBFLowId.
        /// </summary>
        public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";
        /// <summary>
        /// 子工单的bomid
        /// </summary>
        public const string ORMKEY_ENTRY_BOMID_ID = "BomId_Id";
        /// <summary>
        /// BomId is the object key and BomId_Id above is its _Id companion. MaterialId and
        /// MaterialId_Id on the next lines follow the same pairing.
        /// </summary>
        public const string ORMKEY_ENTRY_BOMID = "BomId";
        public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";
        public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";
        /// <summary>
        /// ProjectNo has no field key in this class. The upper-case column form FPROJECTNO is in
        /// Consts_SUB_PPBOM.
        /// </summary>
        public const string ORMKEY_ENTRY_PROJECTNO = "ProjectNo";
        /// <summary>
        /// 子工单ID
        /// </summary>
        public const string ORMKEY_ENTRY_SUBREQID = "SubReqId";
        /// <summary>
        /// 子工单分录ID
        /// </summary>
        public const string ORMKEY_ENTRY_SUBREQENTRYID = "SubReqEntryId";

        /// <summary>
        /// ORM counterpart of FIELDKEY_ENTRY_PPBOMBILLNO, with the leading F removed.
        /// </summary>
        public const string ORMKEY_ENTRY_PPBOMBILLNO = "PPBomBillNo";
        /// <summary>
        /// 基本单位已发数量
        /// </summary>
        public const string ORMKEY_ENTRY_BASEACTUALQTY = "BaseActualQty";
        /// <summary>
        /// 基本单位申请数量
        /// </summary>
        public const string ORMKEY_ENTRY_BASEAPPQTY = "BaseAppQty";
        /// <summary>
        /// The ORM entry sequence. Consts_SUB_PPBOM.ORMKEY_ENTRY_SEQ holds the same value.
        /// </summary>
        public const string ORMKEY_ENTRY_SEQ = "Seq";
        /// <summary>
        /// ORMKEY_ENTRY_MOID repeats ORMKEY_ENTRY_SUBREQID (SubReqId), and the next line repeats
        /// ORMKEY_ENTRY_SUBREQENTRYID. Each pair of names therefore resolves to the same property.
        /// </summary>
        public const string ORMKEY_ENTRY_MOID = "SubReqId";
        public const string ORMKEY_ENTRY_MOENTRYID = "SubReqEntryId";
        /// <summary>
        /// MaterialStock, IsKFPeriod, ExpUnit and ExpPeriod appear with identical values in
        /// Consts_SUB_PPBOM.
        /// </summary>
        public const string ORMKEY_ENTRY_MATERIALSTOCK = "MaterialStock";
        public const string ORMKEY_ENTRY_ISKFPERIOD = "IsKFPeriod";
        public const string ORMKEY_ENTRY_EXPUNIT = "ExpUnit";
        public const string ORMKEY_ENTRY_EXPPERIOD = "ExpPeriod";
        /// <summary>
        /// 开领料单时默认申请数量
        /// </summary>
        public const string ORMKEY_ENTRY_APPQTY = "AppQty";
        /// <summary>
        /// 开领料单时默认实发数量
        /// </summary>
        public const string ORMKEY_ENTRY_ACTUALQTY = "ActualQty";
        /// <summary>
        /// 仓库
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKID = "StockID";
        /// <summary>
        /// This is the _Id companion of the entry stock status field FIELDKEY_ENTRY_STOCKSTATUSID.
        /// No object-level key is given for it.
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKSTATUSID_ID = "StockStatusId_Id";
        /// <summary>
        /// 生产日期
        /// </summary>
        public const string ORMKEY_ENTRY_PRODATE = "ProduceDate";
        /// <summary>
        /// 有效期
        /// </summary>
        public const string ORMKEY_ENTRY_EXPIRYDATE = "ExpiryDate";

        /// <summary>
        /// These are the ORM names of the header status and cancel status. Their field key forms
        /// are FDocumentStatus and FCANCELSTATUS, the latter written entirely in upper case.
        /// </summary>
        public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";
        public const string ORMKEY_CANCELSTATUS = "CancelStatus";

        /// <summary>
        /// ORM counterpart of FIELDKEY_ENTRY_ENTRYVMIBUSINESS.
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYVMIBUSINESS = "EntryVmiBusiness";
        #endregion 明细ORM

        #region 明细FormKey

        // 为了方便编写代码对于FormKey，参考ORMKey， 命名前缀修改一下，其他相同

        public const string FKEY_ENTRY_BILLNO = "FBILLNO";
        /// <summary>
        /// FormKeys are upper case, so this is FSEQ while FIELDKEY_ENTRY_SEQ is FSeq. C# ==
        /// compares strings ordinally and treats the two as different.
        /// </summary>
        public const string FKEY_ENTRY_SEQ = "FSEQ";
        /// <summary>
        /// 领料明细的投料清单entryid
        /// </summary>
        public const string FKEY_ENTRY_PPBOMENTRYID = "FPPBOMENTRYID";
        /// <summary>
        /// 基本单位已发数量
        /// </summary>
        public const string FKEY_ENTRY_BASEACTUALQTY = "FBASEACTUALQTY";
        /// <summary>
        /// 基本单位申请数量
        /// </summary>
        public const string FKEY_ENTRY_BASEAPPQTY = "FBASEAPPQTY";
        /// <summary>
        /// 子单分录ID
        /// </summary>
        public const string FKEY_ENTRY_MOENTRYID = "FSUBREQENTRYID";

        #endregion 明细FormKey

        /// <summary>
        /// 子工单物料需求建议单T表名称
        /// </summary>
        public const string T_SUB_PICKMTRLDATA = "T_SUB_PICKMTRLDATA";
    }
}
