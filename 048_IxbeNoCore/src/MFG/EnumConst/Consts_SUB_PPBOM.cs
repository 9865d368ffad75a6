/*
 * Holds string constants for the outsourcing feed-list bill (投料清单): physical table names, header
 * and entry field keys, ORM property names, and the form id SUB_PPBOM. The entry data is split
 * across T_SUB_PPBOMENTRY and the side tables with suffixes _C, _L and _Q. The _C_ and _Q_ in many
 * constant names echo those suffixes. Most quantity fields come in a base-unit column and a plain
 * column, for example FBASEPICKEDQTY and FPICKEDQTY. Keys appear in three casings (FBILLNO,
 * FBillNo style and BillNo), and several values repeat under different names, so trace a field by
 * its value.
 */
using Kingdee.BOS;

namespace IxbeNo.Core.MFG.EnumConst
{
    /* 
     * 投料清单
     */
    public static class Consts_SUB_PPBOM
    {
        #region 表名
        /// <summary>
        /// 投料清单关联单表
        /// </summary>
        public const string T_PPBOM_HEAD = "T_SUB_PPBOM";

        /// <summary>
        /// 投料清单关联单表,中文描述表
        /// </summary>
        public const string T_PPBOM_HEAD_L = "T_SUB_PPBOM_L";


        /// <summary>
        /// 投料清单关联单明细表
        /// </summary>
        public const string T_PPBOM_ENTRY = "T_SUB_PPBOMENTRY";


        /// <summary>
        /// 投料清单关联单明细表_C
        /// </summary>
        public const string T_PPBOMENTRY_C = "T_SUB_PPBOMENTRY_C";

        /// <summary>
        /// 投料清单关联单明细表_L
        /// </summary>
        public const string T_PPBOMENTRY_L = "T_SUB_PPBOMENTRY_L";

        /// <summary>
        /// 投料清单关联单明细表_Q
        /// </summary>
        public const string T_PPBOMENTRY_Q = "T_SUB_PPBOMENTRY_Q";
        #endregion 表名

        #region 关键属性字段标识 表头HeadFormatKey
        /// <summary>
        /// 投料清单ID
        /// </summary>
        public const string FKEY_FID = "FID";

        /// <summary>
        /// 分录ID
        /// </summary>
        public const string FKEY_FENTRYID = "FENTRYID";

        /// <summary>
        /// 单据编码
        /// </summary>
        public const string FKEY_FBILLNO = "FBILLNO";

        /// <summary>
        /// 物料
        /// </summary>
        public const string FKEY_FMATERIALID = "FMATERIALID";

        /// <summary>
        /// 委外组织
        /// </summary>
        public const string FKEY_FSUBORGID = "FSUBORGID";

        /// <summary>
        /// BOM
        /// </summary>
        public const string FKEY_FBOMID = "FBOMID";

        /// <summary>
        /// 供应商
        /// </summary>
        public const string FKEY_FSUPPLIERID = "FSUPPLIERID";

        /// <summary>
        /// 备注
        /// </summary>
        public const string FKEY_FDESCRIPTION = "FDESCRIPTION";


        /// <summary>
        /// 物料的单选标准用量--数量
        /// </summary>
        public const string FKEY_FQTY = "FQTY";

        /// <summary>
        /// 物料的基本计量用量--数量
        /// </summary>
        public const string FKEY_FBASEQTY = "FBASEQTY";

        /// <summary>
        /// 物料的单选标准用量--单位
        /// </summary>
        public const string FKEY_FUNITID = "FUNITID";

        /// <summary>
        /// 物料的基本计量用量--单位
        /// </summary>
        public const string FKEY_FBASEUNITID = "FBASEUNITID";

        /// <summary>
        /// MO的状态
        /// </summary>
        public const string FKEY_FMOSTATUS = "FMOSTATUS";

        /// <summary>
        /// 子工单类型
        /// </summary>
        public const string FKEY_SUBREQTYPE = "FSUBREQTYPE";

        /// <summary>
        /// 子工单ID
        /// </summary>
        public const string FKEY_FSUBREQID = "FSUBREQID";

        /// <summary>
        /// 子工单单据编号
        /// </summary>
        public const string FKEY_FSUBBILLNO = "FSUBBILLNO";

        /// <summary>
        /// 子工单分录ID
        /// </summary>
        public const string FKEY_FSUBREQENTRYID = "FSUBREQENTRYID";
        /// <summary>
        /// 子工单分录行号
        /// </summary>
        public const string FKEY_FSUBREQENTRYSEQ = "FSUBREQENTRYSEQ";

        /// <summary>
        /// SubReqType is the object key, and SubReqType_Id on the next line is its _Id companion.
        /// The column form is FKEY_SUBREQTYPE (FSUBREQTYPE).
        /// </summary>
        public const string ORMKEY_SUBREQTYPE = "SubReqType";
        public const string ORMKEY_SUBREQTYPE_Id = "SubReqType_Id";

        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public const string FKEY_FAUXPROPID = "FAUXPROPID";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FKEY_FDOCUMENTSTATUS = "FDOCUMENTSTATUS";

        /// <summary>
        /// These are the audit columns for creator, modifier and approver, with their dates. The
        /// modifier also has ORM forms further down: ModifierId, ModifierId_Id and ModifyDate.
        /// </summary>
        public const string FKEY_FCREATORID = "FCREATORID";
        public const string FKEY_FCREATEDATE = "FCREATEDATE";
        public const string FKEY_FMODIFIERID = "FMODIFIERID";
        public const string FKEY_FMODIFYDATE = "FMODIFYDATE";
        public const string FKEY_FAPPROVERID = "FAPPROVERID";
        public const string FKEY_FAPPROVEDATE = "FAPPROVEDATE";

        /// <summary>
        /// This is the ORM pair for the supply organization. The entry key is Key_FSupplyOrg
        /// (FSupplyOrg) and the upper-case form is FKEY_ENTRY_C_FSUPPLYORG (FSUPPLYORG).
        /// </summary>
        public const string ORMKEY_SUPPLYORGID = "SupplyOrg";
        public const string ORMKEY_SUPPLYORGID_ID = "SupplyOrg_Id";

        /// <summary>
        /// The form id string SUB_PPBOM has no T_ prefix, which keeps it apart from the table names
        /// above.
        /// </summary>
        public const string FormId = "SUB_PPBOM";
        /// <summary>
        /// FKey_FDocumentStatus (FDocumentStatus) and FKEY_FDOCUMENTSTATUS (FDOCUMENTSTATUS) are
        /// the same name in two casings, and ordinal comparison does not treat them as equal.
        /// </summary>
        public const string FKey_FDocumentStatus = "FDocumentStatus";
        /// <summary>
        /// Header entity key. The entry entity key is FKEY_ENTITY_ENTITY just below, and the ORM
        /// entry collection is ORMKEY_ENTRY_ENTITYDATA (PPBomEntry).
        /// </summary>
        public const string FKEY_ENTITY_HEAD = "FBillHead";

        #endregion 关键属性字段标识 表头HeadFormatKey

        #region 关键属性字段标识 单据体
        /// <summary>
        /// FEntity equals Consts_SUB_PICKMTRL.FIELDKEY_ENTRY, so both bills name their entry entity
        /// the same way.
        /// </summary>
        public const string FKEY_ENTITY_ENTITY = "FEntity";           
        /// <summary>
        /// Keys ending in 2 are distinct from their unsuffixed forms. This covers FNeedDate2,
        /// FMaterialID2, FBomId2 and, further down, FNeedQty2 and FUnitID2; FKEY_ENTRY_FNEEDDATE is
        /// one of the unsuffixed forms.
        /// </summary>
        public const string Key_FNeedDate2 = "FNeedDate2";
        /// <summary>
        /// Key_FMoId holds FSubReqId, and Key_FMoId1 adds a trailing 1, as Key_FSubReqEntryId1 does
        /// further down.
        /// </summary>
        public const string Key_FMoId = "FSubReqId";
        public const string Key_FMoId1 = "FSubReqId1";
        /// <summary>
        /// Key_FMOStatus is the mixed-case form of the header column FKEY_FMOSTATUS (FMOSTATUS).
        /// </summary>
        public const string Key_FMOStatus = "FMOStatus";
        /// <summary>
        /// Key_FMOEntryID holds FSubReqEntryId. That is the mixed-case form of FKEY_FSUBREQENTRYID.
        /// </summary>
        public const string Key_FMOEntryID = "FSubReqEntryId";
        /// <summary>
        /// FSubOrgId has the same value as Consts_SUB_PICKMTRL.FIELDKEY_SUBORGID and
        /// Consts_SUB_ROEDF.Key_FSubOrgId.
        /// </summary>
        public const string Key_FSubOrgId = "FSubOrgId";
        public const string Key_FSupplyOrg = "FSupplyOrg";
        /// <summary>
        /// These three source transfer keys reappear with identical mixed-case values as
        /// FKEY_ENTRY_C_FSRCTRANSFER*. They also appear in upper case as FKEY_ENTRY_C_FSRCTRANS*.
        /// </summary>
        public const string Key_FSrcTransOrgId = "FSrcTransOrgId";
        public const string Key_FSrcTransStockId = "FSrcTransStockId";
        public const string Key_FSrcTransStockLocId = "FSrcTransStockLocId";
        public const string Key_FMaterialID2 = "FMaterialID2";
        /// <summary>
        /// The mixed-case Key_ constants that follow mostly have upper-case twins among the
        /// FKEY_ENTRY_ column names further down, for example Key_FNumerator and FNUMERATOR.
        /// </summary>
        public const string Key_FBomId2 = "FBomId2";
        /// <summary>
        /// 用量分子
        /// </summary>
        public const string Key_FNumerator = "FNumerator";
        /// <summary>
        /// 用量分母
        /// </summary>
        public const string Key_FDenominator = "FDenominator";
        /// <summary>
        /// 固定损耗
        /// </summary>
        public const string Key_FFixScrapQty = "FFixScrapQty";

        /// <summary>
        /// 损耗率
        /// </summary>
        public const string Key_FScrapRate = "FScrapRate";

        /// <summary>
        /// 是否计损耗
        /// </summary>
        public const string Key_FIsGetScrap = "FIsGetScrap";

        /// <summary>
        /// 必要量
        /// </summary>
        public const string Key_FMustQty = "FMustQty";

        /// <summary>
        /// 使用比例
        /// </summary>
        public const string Key_FUseRate = "FUseRate";

        /// <summary>
        /// 用量类型
        /// </summary>
        public const string Key_FDosageType = "FDosageType";

        /// <summary>
        /// 标准用量
        /// </summary>
        public const string Key_FStdQty = "FStdQty";

        /// <summary>
        /// 需求数量
        /// </summary>
        public const string Key_FQty = "FQty";

        /// <summary>
        /// 需求数量
        /// </summary>
        public const string Key_NeedQty = "FNeedQty2";

        /// <summary>
        /// 消耗数量
        /// </summary>
        public const string Key_FConsumeQty = "FConsumeQty";

        /// <summary>
        /// 已领数量
        /// </summary>
        public const string Key_FPickedQty = "FPickedQty";

        /// <summary>
        /// 补领数量
        /// </summary>
        public const string Key_FRePickedQty = "FRePickedQty";

        /// <summary>
        /// 报废数量
        /// </summary>
        public const string Key_FScrapQty = "FScrapQty";

        /// <summary>
        /// 工序不良退料数量
        /// </summary>
        public const string Key_FProcessDefectReturnQty = "FProcessDefectReturnQty";

        /// <summary>
        /// 来料不良退料数量
        /// </summary>
        public const string Key_FINCDefectReturnQty = "FINCDefectReturnQty";

        /// <summary>
        /// 良品退料数量
        /// </summary>
        public const string Key_FGoodReturnQty = "FGoodReturnQty";

        /// <summary>
        /// 在制数量
        /// </summary>
        public const string Key_FWipQty = "FWipQty";


        /// <summary>
        ///  是否关键件
        /// </summary>
        public const string Key_FIsKeyItem = "FIsKeyItem";

        /// <summary>
        /// Mixed-case form of FKEY_ENTRY_FMATERIALTYPE (FMATERIALTYPE).
        /// </summary>
        public const string Key_FMaterialType = "FMaterialType";


        /// <summary>
        /// 子工单分录ID
        /// </summary>
        public const string Key_FSubReqEntryId1 = "FSubReqEntryId1";

        /// <summary>
        /// 选单领料数量
        /// </summary>
        public const string Key_FSelPickedQty = "FSelPickedQty";

        /// <summary>
        /// 选单转换数量
        /// </summary>
        public const string Key_FSelTranslateQty = "FSelTranslateQty";

        /// <summary>
        /// 转换数量
        /// </summary>
        public const string Key_FTranslateQty = "FTranslateQty";

        /// <summary>
        /// 库存单位ID
        /// </summary>
        public const string Key_FUnitID2 = "FUnitID2";

        /// <summary>
        /// 仓库
        /// </summary>
        public const string Key_FStockID = "FStockID";

        /// <summary>
        /// 子工单单据编号
        /// </summary>
        public const string Key_FSubReqBillNO = "FSubReqBillNO";

        /// <summary>
        /// 子工单分录行号
        /// </summary>
        public const string Key_FSubReqEntrySeq = "FSubReqEntrySeq";

        /// <summary>
        /// 替代组
        /// </summary>
        public const string Key_FReplaceGroup = "FReplaceGroup";

        /// <summary>
        /// 货主业务组织ID
        /// </summary>
        public const string Key_FOwnerID = "FOwnerID";

        /// <summary>
        /// 基本单位用量分子
        /// </summary>
        public const string Key_FBaseNumerator = "FBaseNumerator";

        /// <summary>
        /// 基本单位用量分母
        /// </summary>
        public const string Key_FBaseDenominator = "FBaseDenominator";
        #endregion 关键属性字段标识 单据体



        #region 关键属性字段标识  Ormkey

        /// <summary>
        /// This is the header bill number. ORMKEY_ENTRY_BILLNO below carries the same value,
        /// BillNo.
        /// </summary>
        public const string ORMKEY_BILLNO = "BillNo";


        /// <summary>
        /// The ORM entry collection is named PPBomEntry, while the entity key is FEntity. The
        /// picking bill's collection is named Entity.
        /// </summary>
        public const string ORMKEY_ENTRY_ENTITYDATA = "PPBomEntry";
        public const string ORMKEY_ENTRY_BILLNO = "BillNo";
        /// <summary>
        /// BFLowId_Id is the same value as Consts_SUB_PICKMTRL.ORMKEY_ENTRY_FBFLOWID_Id.
        /// </summary>
        public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";
        /// <summary>
        /// 来源投料清单分录ID
        /// </summary>
        public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBomEntryId";

        /// <summary>
        /// PPBomBillNo matches Consts_SUB_PICKMTRL.ORMKEY_ENTRY_PPBOMBILLNO.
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
        /// Seq, SubReqId, SubReqEntryId, MaterialStock, IsKFPeriod, ExpUnit and ExpPeriod copy the
        /// values in Consts_SUB_PICKMTRL, so both classes agree on these property names.
        /// </summary>
        public const string ORMKEY_ENTRY_SEQ = "Seq";
        public const string ORMKEY_ENTRY_MOID = "SubReqId";
        public const string ORMKEY_ENTRY_MOENTRYID = "SubReqEntryId";
        public const string ORMKEY_ENTRY_MATERIALSTOCK = "MaterialStock";
        public const string ORMKEY_ENTRY_ISKFPERIOD = "IsKFPeriod";
        public const string ORMKEY_ENTRY_EXPUNIT = "ExpUnit";
        public const string ORMKEY_ENTRY_EXPPERIOD = "ExpPeriod";
        /// <summary>
        /// Id, MaterialId_Id and MaterialId match the picking bill. AuxPropID on the next line ends
        /// in a capital D, while the picking bill's ORMKEY_ENTRY_AUXPROPID is AuxPropId.
        /// </summary>
        public const string ORMKEY_ENTRY_ID = "Id";
        public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";
        public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";
        public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropID";

        /// <summary>
        /// These are the ORM names for the modifier object, its _Id companion, and the modify date.
        /// They correspond to the columns FKEY_FMODIFIERID and FKEY_FMODIFYDATE.
        /// </summary>
        public const string ORMKEY_MODIFIERID = "ModifierId";
        public const string ORMKEY_MODIFIERID_ID = "ModifierId_Id";
        public const string ORMKEY_MODIFYDATE = "ModifyDate";
        /// <summary>
        /// 基本单位ID
        /// </summary>
        public const string ORMKEY_BASEUNITID = "BaseUnitID";


        /// <summary>
        /// 基本单位未领套量
        /// </summary>
        public const string ORMKEY_BASEWIPQTY = "BaseWipQty";

        /// <summary>
        /// 单位ID
        /// </summary>
        public const string ORMKEY_UNITID = "UnitID";

        /// <summary>
        /// 未领套量
        /// </summary>
        public const string ORMKEY_WIPQTY = "WipQty";

        /// <summary>
        /// 基本单位已领料数量
        /// </summary>
        public const string ORMKEY_BASEPICKEDQTY = "BasePickedQty";

        /// <summary>
        /// 基本单位已补料数量
        /// </summary>
        public const string ORMKEY_BASEREPICKEDQTY = "BaseRepickedQty";

        /// <summary>
        /// 基本单位报废数量
        /// </summary>
        public const string ORMKEY_BASESCRAPQTY = "BaseScrapQty";

        /// <summary>
        /// 基本单位倒冲消耗数量
        /// </summary>
        public const string ORMKEY_BASECONSUMEQTY = "BaseConsumeQty";

        /// <summary>
        /// 基本单位工序不良退回数量
        /// </summary>
        public const string ORMKEY_BASEPRCDEFECTRETURNQTY = "BasePrcDefectReturnQty";

        /// <summary>
        /// 基本单位完工不良退回数量
        /// </summary>
        public const string ORMKEY_BASEINCDEFECTRETURNQTY = "BaseIncDefectReturnQty";

        /// <summary>
        /// 基本单位生产退料数量
        /// </summary>
        public const string ORMKEY_BASEGOODRETURNQTY = "BaseGoodReturnQty";
        #endregion 关键属性字段标识  Ormkey



        #region 单据体字段标识 FormatKey
        /// <summary>
        /// FBFLowId is identical to Consts_SUB_PICKMTRL.FIELDKEY_ENTRY_FBFLOWID.
        /// </summary>
        public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";
        /// <summary>
        /// These are upper-case column names for the main entry table. FID and FSEQ repeat header
        /// FKEY_FID and the picking bill's FKEY_ENTRY_SEQ.
        /// </summary>
        public const string FKEY_ENTRY_FID = "FID";
        public const string FKEY_ENTRY_FSEQ = "FSEQ";
        /// <summary>
        /// These are the sub work order type, id, bill number, entry id and entry sequence columns.
        /// The entry bill number column is FSUBREQBILLNO, whereas the header FKEY_FSUBBILLNO is
        /// FSUBBILLNO, so the two are not interchangeable.
        /// </summary>
        public const string FKEY_ENTRY_FSUBREQTYPE = "FSUBREQTYPE";
        public const string FKEY_ENTRY_FSUBREQID = "FSUBREQID";
        public const string FKEY_ENTRY_FSUBREQBILLNO = "FSUBREQBILLNO";
        public const string FKEY_ENTRY_FSUBREQENTRYID = "FSUBREQENTRYID";
        public const string FKEY_ENTRY_FSUBREQENTRYSEQ = "FSUBREQENTRYSEQ";
        public const string FKEY_ENTRY_FBOMID = "FBOMID";
        /// <summary>
        /// The BOM and BOM entry id columns. The mixed-case BOM key on the entry is Key_FBomId2
        /// (FBomId2).
        /// </summary>
        public const string FKEY_ENTRY_FBOMENTRYID = "FBOMENTRYID";
        public const string FKEY_ENTRY_FMATERIALID = "FMATERIALID";
        public const string FKEY_ENTRY_FMATERIALTYPE = "FMATERIALTYPE";
        /// <summary>
        /// Offset time and its time unit are two separate columns.
        /// </summary>
        public const string FKEY_ENTRY_FOFFSETTIME = "FOFFSETTIME";
        public const string FKEY_ENTRY_FTIMEUNIT = "FTIMEUNIT";
        public const string FKEY_ENTRY_FAUXPROPID = "FAUXPROPID";
        /// <summary>
        /// These are the dosage type and use rate columns. Their mixed-case forms are
        /// Key_FDosageType and Key_FUseRate.
        /// </summary>
        public const string FKEY_ENTRY_FDOSAGETYPE = "FDOSAGETYPE";
        public const string FKEY_ENTRY_FUSERATE = "FUSERATE";
        /// <summary>
        /// Four numerator/denominator pairs follow: base BOM, base, BOM and plain. The mixed-case
        /// Key_FNumerator, Key_FDenominator, Key_FBaseNumerator and Key_FBaseDenominator cover only
        /// the plain and base pairs.
        /// </summary>
        public const string FKEY_ENTRY_FBASEBOMNUMERATOR = "FBASEBOMNUMERATOR";
        public const string FKEY_ENTRY_FBASEBOMDENOMINATOR = "FBASEBOMDENOMINATOR";
        public const string FKEY_ENTRY_FBASENUMERATOR = "FBASENUMERATOR";
        public const string FKEY_ENTRY_FBASEDENOMINATOR = "FBASEDENOMINATOR";
        public const string FKEY_ENTRY_FBOMNUMERATOR = "FBOMNUMERATOR";
        public const string FKEY_ENTRY_FBOMDENOMINATOR = "FBOMDENOMINATOR";
        public const string FKEY_ENTRY_FNUMERATOR = "FNUMERATOR";
        public const string FKEY_ENTRY_FDENOMINATOR = "FDENOMINATOR";
        /// <summary>
        /// These are the unit and base unit columns. The ORM forms are ORMKEY_UNITID (UnitID) and
        /// ORMKEY_BASEUNITID (BaseUnitID).
        /// </summary>
        public const string FKEY_ENTRY_FUNITID = "FUNITID";
        public const string FKEY_ENTRY_FBASEUNITID = "FBASEUNITID";
        /// <summary>
        /// These are the fixed scrap quantity and scrap rate columns. FKEY_ENTRY_FBASEFIXSCRAPQTY
        /// further down is the base-unit form of the fixed scrap quantity.
        /// </summary>
        public const string FKEY_ENTRY_FFIXSCRAPQTY = "FFIXSCRAPQTY";
        public const string FKEY_ENTRY_FSCRAPRATE = "FSCRAPRATE";
        /// <summary>
        /// The operation id and process id columns.
        /// </summary>
        public const string FKEY_ENTRY_FOPERID = "FOPERID";
        public const string FKEY_ENTRY_FPROCESSID = "FPROCESSID";
        /// <summary>
        /// This is FNEEDDATE without the 2 suffix that Key_FNeedDate2 carries.
        /// </summary>
        public const string FKEY_ENTRY_FNEEDDATE = "FNEEDDATE";
        /// <summary>
        /// The standard, need and must quantities each come as a plain column and a base column,
        /// for example FSTDQTY and FBASESTDQTY.
        /// </summary>
        public const string FKEY_ENTRY_FSTDQTY = "FSTDQTY";
        public const string FKEY_ENTRY_FBASESTDQTY = "FBASESTDQTY";
        public const string FKEY_ENTRY_FNEEDQTY = "FNEEDQTY";
        public const string FKEY_ENTRY_FBASENEEDQTY = "FBASENEEDQTY";
        public const string FKEY_ENTRY_FMUSTQTY = "FMUSTQTY";
        public const string FKEY_ENTRY_FBASEMUSTQTY = "FBASEMUSTQTY";
        /// <summary>
        /// The MTO number and project number columns.
        /// </summary>
        public const string FKEY_ENTRY_FMTONO = "FMTONO";
        public const string FKEY_ENTRY_FPROJECTNO = "FPROJECTNO";
        /// <summary>
        /// Upper-case forms of Key_FReplaceGroup and Key_FIsKeyItem.
        /// </summary>
        public const string FKEY_ENTRY_FREPLACEGROUP = "FREPLACEGROUP";
        public const string FKEY_ENTRY_FISKEYITEM = "FISKEYITEM";
        public const string FKEY_ENTRY_FBASEFIXSCRAPQTY = "FBASEFIXSCRAPQTY";
        /// <summary>
        /// The value is FISKEYCOMPONENT. The mixed-case form Key_FIsKeyComponent follows.
        /// </summary>
        public const string FKEY_ENTRY_C_FFISKEYCOMPONENT = "FISKEYCOMPONENT";

        /// <summary>
        /// 是否关键组件
        /// </summary>
        public const string Key_FIsKeyComponent = "FIsKeyComponent";

        /// <summary>
        /// FENTRYID has the same value as FKEY_FENTRYID and FKEY_ENTRY_C_FENTRYID. Because the
        /// strings are identical, only the constant name shows which table is meant.
        /// </summary>
        public const string FKEY_ENTRY_Q_FENTRYID = "FENTRYID";

        /// <summary>
        /// Fourteen base-unit columns run from here to FBASETRANSLATEQTY. Each one has a plain
        /// counterpart without BASE, starting at FKEY_ENTRY_Q_FPICKEDQTY.
        /// </summary>
        public const string FKEY_ENTRY_Q_FBASEPICKEDQTY = "FBASEPICKEDQTY";

        public const string FKEY_ENTRY_Q_FBASEREPICKEDQTY = "FBASEREPICKEDQTY"; 

        public const string FKEY_ENTRY_Q_FBASESCRAPQTY = "FBASESCRAPQTY"; 
        public const string FKEY_ENTRY_Q_FBASEGOODRETURNQTY = "FBASEGOODRETURNQTY"; 

        public const string FKEY_ENTRY_Q_FBASEINCDEFECTRETURNQTY = "FBASEINCDEFECTRETURNQTY"; 

        /// <summary>
        /// The column spells PRC. The mixed-case Key_FProcessDefectReturnQty is
        /// FProcessDefectReturnQty and the ORM form is BasePrcDefectReturnQty, so the three are
        /// different strings.
        /// </summary>
        public const string FKEY_ENTRY_Q_FBASEPRCDEFECTRETURNQTY = "FBASEPRCDEFECTRETURNQTY";

        public const string FKEY_ENTRY_Q_FBASECONSUMEQTY = "FBASECONSUMEQTY"; 

        public const string FKEY_ENTRY_Q_FBASEWIPQTY = "FBASEWIPQTY"; 

        /// <summary>
        /// These SEL columns mirror the return, pick and translate columns. Key_FSelPickedQty and
        /// Key_FSelTranslateQty are the mixed-case forms of two of them.
        /// </summary>
        public const string FKEY_ENTRY_Q_FBASESELGOODRETURNQTY = "FBASESELGOODRETURNQTY"; 

        public const string FKEY_ENTRY_Q_FBASESELINCDEFECTRETURNQTY = "FBASESELINCDEFECTRETURNQTY";

        public const string FKEY_ENTRY_Q_FBASESELPRCDEFECTRETURNQTY = "FBASESELPRCDEFECTRETURNQTY"; 

        public const string FKEY_ENTRY_Q_FBASESELPICKEDQTY = "FBASESELPICKEDQTY";

        public const string FKEY_ENTRY_Q_FBASESELTRANSLATEQTY = "FBASESELTRANSLATEQTY"; 

        /// <summary>
        /// Base form of FKEY_ENTRY_Q_FTRANSLATEQTY. The mixed-case plain form is Key_FTranslateQty.
        /// </summary>
        public const string FKEY_ENTRY_Q_FBASETRANSLATEQTY = "FBASETRANSLATEQTY"; 

        /// <summary>
        /// The plain-unit group starts here, in the same order as the base group above.
        /// </summary>
        public const string FKEY_ENTRY_Q_FPICKEDQTY = "FPICKEDQTY"; 

        public const string FKEY_ENTRY_Q_FREPICKEDQTY = "FREPICKEDQTY"; 

        public const string FKEY_ENTRY_Q_FSCRAPQTY = "FSCRAPQTY"; 
        public const string FKEY_ENTRY_Q_FGOODRETURNQTY = "FGOODRETURNQTY";

        public const string FKEY_ENTRY_Q_FINCDEFECTRETURNQTY = "FINCDEFECTRETURNQTY"; 

        public const string FKEY_ENTRY_Q_FPRCDEFECTRETURNQTY = "FPRCDEFECTRETURNQTY"; 

        public const string FKEY_ENTRY_Q_FCONSUMEQTY = "FCONSUMEQTY"; 

        /// <summary>
        /// The WIP column. Its mixed-case form is Key_FWipQty and its ORM forms are WipQty and
        /// BaseWipQty.
        /// </summary>
        public const string FKEY_ENTRY_Q_FWIPQTY = "FWIPQTY"; 

        public const string FKEY_ENTRY_Q_FSELGOODRETURNQTY = "FSELGOODRETURNQTY"; 

        public const string FKEY_ENTRY_Q_FSELINCDEFECTRETURNQTY = "FSELINCDEFECTRETURNQTY";

        public const string FKEY_ENTRY_Q_FSELPRCDEFECTRETURNQTY = "FSELPRCDEFECTRETURNQTY";

        public const string FKEY_ENTRY_Q_FSELPICKEDQTY = "FSELPICKEDQTY";

        public const string FKEY_ENTRY_Q_FSELTRANSLATEQTY = "FSELTRANSLATEQTY"; 

        public const string FKEY_ENTRY_Q_FTRANSLATEQTY = "FTRANSLATEQTY";



        /// <summary>
        /// These keys are for the _C side table. FID and FENTRYID repeat the values used for the
        /// header and _Q keys.
        /// </summary>
        public const string FKEY_ENTRY_C_FID = "FID";
        public const string FKEY_ENTRY_C_FENTRYID = "FENTRYID"; 

        /// <summary>
        /// The issue type column. FISGETSCRAP below is the upper-case form of Key_FIsGetScrap.
        /// </summary>
        public const string FKEY_ENTRY_C_FISSUETYPE= "FISSUETYPE";

        public const string FKEY_ENTRY_C_FISGETSCRAP= "FISGETSCRAP";

        public const string FKEY_ENTRY_C_FBACKFLUSHTYPE= "FBACKFLUSHTYPE";

        /// <summary>
        /// Over-issue permission and over rate are separate columns.
        /// </summary>
        public const string FKEY_ENTRY_C_FALLOWOVER= "FALLOWOVER"; 

        public const string FKEY_ENTRY_C_FOVERRATE= "FOVERRATE"; 

        /// <summary>
        /// The owner type column is FOWNERTYPEID, and the owner column FOWNERID has the mixed-case
        /// form Key_FOwnerID (FOwnerID).
        /// </summary>
        public const string FKEY_ENTRY_C_FOWNERTYPE= "FOWNERTYPEID";

        public const string FKEY_ENTRY_C_FOWNERID= "FOWNERID"; 

        public const string FKEY_ENTRY_C_FSUPPLYORG= "FSUPPLYORG";

        /// <summary>
        /// Upper-case form of Key_FStockID. The stock location column comes next.
        /// </summary>
        public const string FKEY_ENTRY_C_FSTOCKID= "FSTOCKID";

        public const string FKEY_ENTRY_C_FSTOCKLOCID= "FSTOCKLOCID"; 

        /// <summary>
        /// The value is FLOT. It matches Consts_SUB_PICKMTRL.FIELDKEY_ENTRY_LOT (FLot) apart from
        /// case.
        /// </summary>
        public const string FKEY_ENTRY_C_FLOTNO= "FLOT";

        public const string FKEY_ENTRY_C_FPOSITIONNO= "FPOSITIONNO"; 
        /// <summary>
        /// These mixed-case values equal Key_FSrcTransOrgId, Key_FSrcTransStockId and
        /// Key_FSrcTransStockLocId above.
        /// </summary>
        public const string FKEY_ENTRY_C_FSRCTRANSFERORGID = "FSrcTransOrgId";
        public const string FKEY_ENTRY_C_FSRCTRANSFERSTOCKID = "FSrcTransStockId";
        public const string FKEY_ENTRY_C_FSRCTRANSFERSTOCKLOCID = "FSrcTransStockLocId";
        /// <summary>
        /// These are the upper-case forms of the same three source transfer fields. Under ordinal
        /// comparison FSRCTRANSORGID and FSrcTransOrgId are different strings.
        /// </summary>
        public const string FKEY_ENTRY_C_FSRCTRANSORGID = "FSRCTRANSORGID";
        public const string FKEY_ENTRY_C_FSRCTRANSSTOCKID = "FSRCTRANSSTOCKID";
        public const string FKEY_ENTRY_C_FSRCTRANSSTOCKLOCID = "FSRCTRANSSTOCKLOCID";
        #endregion
    }
}
