/*
 * Holds string constants for the PRD_PPBOM production material list, so query and mapping code can
 * refer to tables, columns, entity keys and object-model properties by symbol instead of by
 * literal. The Fields region gives physical names: the table names, then header columns, entry
 * columns, the FKEY_ENTRY_Q_ and FKEY_ENTRY_C_ groups, and the two entity keys. The ORMFields
 * region gives keys read from business objects, keys of an intermediate result set, and property
 * names on the entity model. Several constants in different groups share one value, so two names
 * can stand for the same string. Each const value is copied into every assembly that uses it when
 * that assembly is compiled, so changing a value means rebuilding every caller.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// PRD_PPBOM常量类
    /// </summary>
    public static class Consts_PRD_PPBOM
    {
        /// <summary>
        /// --------------------------------和数据库直接相关--------------------------------
        /// </summary>
        #region Fields


        /// <summary>
        /// 表名
        /// </summary>
        public const string T_PPBOM_HEAD = "T_PRD_PPBOM";
        /// <summary>
        /// The header-language table and the entry tables below all start with the T_PRD_PPBOM
        /// stem. The _C and _Q suffixes on the entry tables match the FKEY_ENTRY_C_ and
        /// FKEY_ENTRY_Q_ prefixes of the column groups further down.
        /// </summary>
        public const string T_PPBOM_HEAD_L = "T_PRD_PPBOM_L";
        public const string T_PPBOM_ENTRY = "T_PRD_PPBOMENTRY";
        public const string T_PPBOMENTRY_C = "T_PRD_PPBOMENTRY_C";
        public const string T_PPBOMENTRY_L = "T_PRD_PPBOMENTRY_L";
        public const string T_PPBOMENTRY_Q = "T_PRD_PPBOMENTRY_Q";


        /// <summary>
        /// 主键
        /// </summary>
        public const string FKEY_FID = "FID";
        /// <summary>
        /// "FENTRYID" is also the value of FKEY_ENTRY_FENTRYID, FKEY_ENTRY_C_FENTRYID and
        /// FKey_EntryId. In the same way, FKEY_FID equals FKEY_ENTRY_FID and FKEY_ENTRY_C_FID.
        /// Which table a use refers to is set by the query, not by the constant.
        /// </summary>
        public const string FKEY_FENTRYID = "FENTRYID";

        /// <summary>
        /// 字段
        /// </summary>
        public const string FKEY_FBILLNO = "FBILLNO";
        public const string FKEY_FMATERIALID = "FMATERIALID";//主产品
        /// <summary>
        /// This value has a numeric suffix and mixed case, so it differs both from FKEY_FMATERIALID
        /// ("FMATERIALID") and from the entry key FKEY_ENTRY_FMATERIALID ("FMATERIALID2").
        /// </summary>
        public const string FKEY_FMATERIALIDCHILD = "FMaterialID1";//子项用料
        public const string FKEY_FPRODUCTORGID = "FPRDORGID";//生产组织
        public const string FKEY_FWORKSHOPID = "FWORKSHOPID";//车间
        public const string FKEY_FBOMID = "FBOMID";//主产品BOM
        /// <summary>
        /// The header carries both a base quantity/unit pair and a plain quantity/unit pair.
        /// FKEY_FBASEUNITID and FKEY_FUNITID hold the same strings as the entry constants
        /// FKEY_ENTRY_FBASEUNITID and FKEY_ENTRY_FUNITID.
        /// </summary>
        public const string FKEY_FBASEQTY = "FBASEQTY";//主产品基本数量
        public const string FKEY_FBASEUNITID = "FBASEUNITID";//主产品基本单位
        public const string FKEY_FQTY = "FQTY";//主产品数量
        public const string FKEY_FUNITID = "FUNITID";//主产品单位
        /// <summary>
        /// FKEY_FMOSTATUS, FKEY_FMOTYPE, FKEY_FMOID, FKEY_FMOBILLNO, FKEY_FMOENTRYID and
        /// FKEY_FMOENTRYSEQ hold the same strings as their FKEY_ENTRY_ counterparts below. Either
        /// name yields an identical column key.
        /// </summary>
        public const string FKEY_FMOSTATUS = "FMOSTATUS";//来源生产订单状态
        public const string FKEY_FMOTYPE = "FMOTYPE";//来源订单类型
        public const string FKEY_FMOID = "FMOID";//源单类型
        public const string FKEY_FMOBILLNO = "FMOBILLNO";//源单号
        public const string FKEY_FMOENTRYID = "FMOENTRYID";//源单行Id
        public const string FKEY_FMOENTRYSEQ = "FMOENTRYSEQ";//源单行号
        public const string FKEY_FAUXPROPID = "FAUXPROPID";//辅助属性
        public const string FKEY_FDOCUMENTSTATUS = "FDOCUMENTSTATUS";//单据关闭状态
        /// <summary>
        /// The creator, modifier and approver IDs and dates have no entry-level twin in this class.
        /// The object-model spelling of the modifier pair is ORMKEY_MODIFIERID and
        /// ORMKEY_MODIFYDATE.
        /// </summary>
        public const string FKEY_FCREATORID = "FCREATORID";
        public const string FKEY_FCREATEDATE = "FCREATEDATE";
        public const string FKEY_FMODIFIERID = "FMODIFIERID";
        public const string FKEY_FMODIFYDATE = "FMODIFYDATE";
        public const string FKEY_FAPPROVERID = "FAPPROVERID";
        public const string FKEY_FAPPROVEDATE = "FAPPROVEDATE";


        public const string FKEY_ENTRY_FMOID = "FMOID";//源单内码
        public const string FKEY_ENTRY_FMOENTRYID = "FMOENTRYID";//源单分录内码
        public const string FKEY_ENTRY_FMOBILLNO = "FMOBILLNO";//源单单号
        public const string FKEY_ENTRY_FID = "FID";//生产用料清单内码
        public const string FKEY_ENTRY_FENTRYID = "FENTRYID";//分录内码
        public const string FKEY_ENTRY_MOENTRYID1 = "FMoEntryId1";//生产用料清单的生产订单分录ID
        public const string FKEY_ENTRY_MOID1 = "FMoId1";//生产用料清单的生产订单（这个字段和表头的FMOID字段重了，用一个别名规避冲突）
        public const string FKEY_ENTRY_FSEQ = "FSEQ";//行号
        public const string FKEY_ENTRY_FMOSTATUS = "FMOSTATUS";//来源生产订单状态
        public const string FKEY_ENTRY_FMOTYPE = "FMOTYPE";//来源订单类型
        public const string FKEY_ENTRY_FMOENTRYSEQ = "FMOENTRYSEQ";//来源订单分录行号
        public const string FKEY_ENTRY_FBOMID = "FBOMID";//用料清单BOM内码
        public const string FKEY_ENTRY_FBOMENTRYID = "FBOMENTRYID";//BOM子项Id
        /// <summary>
        /// The value is "FMATERIALID2", not the header's "FMATERIALID".
        /// FFIELDNAME_ENTRY_FMATERIALID on the next line holds the plain name, so the two
        /// entry-material constants are not interchangeable.
        /// </summary>
        public const string FKEY_ENTRY_FMATERIALID = "FMATERIALID2";//用料物料ID
        public const string FFIELDNAME_ENTRY_FMATERIALID = "FMATERIALID";//用料物料对应的字段名
        public const string FKEY_ENTRY_FMATERIALTYPE = "FMATERIALTYPE";//材料类型(消耗性)
        public const string FKEY_ENTRY_FREPLACEGROUP = "FREPLACEGROUP";//替换组
        public const string FKEY_ENTRY_FOFFSETTIME = "FOFFSETTIME";//偏置时间
        public const string FKEY_ENTRY_FTIMEUNIT = "FTIMEUNIT";//偏置时间单位
        public const string FKEY_ENTRY_FAUXPROPID = "FAUXPROPID";//辅助属性
        public const string FKEY_ENTRY_FDOSAGETYPE = "FDOSAGETYPE";//用量类型
        /// <summary>
        /// FUSERATE is the column form. Its result-set key is Key_FUseRate, which has the same
        /// letters in mixed case.
        /// </summary>
        public const string FKEY_ENTRY_FUSERATE = "FUSERATE";//使用率(BOM -> SRC/SEQ类型的数量)
        /// <summary>
        /// Four numerator/denominator pairs follow: base BOM, base, BOM and plain. Each pair is a
        /// separate pair of columns.
        /// </summary>
        public const string FKEY_ENTRY_FBASEBOMNUMERATOR = "FBASEBOMNUMERATOR"; //BOM子项分子
        public const string FKEY_ENTRY_FBASEBOMDENOMINATOR = "FBASEBOMDENOMINATOR";//BOM子项分母
        public const string FKEY_ENTRY_FBASENUMERATOR = "FBASENUMERATOR";//基本子项单位分子
        public const string FKEY_ENTRY_FBASEDENOMINATOR = "FBASEDENOMINATOR";//基本子项单位分母
        public const string FKEY_ENTRY_FBOMNUMERATOR = "FBOMNUMERATOR"; //BOM单位分子
        public const string FKEY_ENTRY_FBOMDENOMINATOR = "FBOMDENOMINATOR";//BOM单位分母
        /// <summary>
        /// These two values equal FKey_BomNumerator and FKey_BomDenominator in the ORMFields
        /// region, so both names resolve to "FNUMERATOR" and "FDENOMINATOR".
        /// </summary>
        public const string FKEY_ENTRY_FNUMERATOR = "FNUMERATOR";//子项分子
        public const string FKEY_ENTRY_FDENOMINATOR = "FDENOMINATOR";//子项分母
        public const string FKEY_ENTRY_FUNITID = "FUNITID";//单位ID
        public const string FKEY_ENTRY_FBASEUNITID = "FBASEUNITID";//基本单位ID
        public const string FKEY_ENTRY_FFIXSCRAPQTY = "FFIXSCRAPQTY";//固定损耗数量
        public const string FKEY_ENTRY_FBASEFIXSCRAPQTY = "FBASEFIXSCRAPQTY";//基本单位固定损耗数量
        public const string FKEY_ENTRY_FSCRAPRATE = "FSCRAPRATE";//计划损耗率
        /// <summary>
        /// Operation, routing and need date each have a PascalCase property counterpart:
        /// ORMKEY_ENTRY_OPERID, ORMKEY_ENTRY_PROCESSID and ORMKEY_ENTRY_NEEDDATE.
        /// </summary>
        public const string FKEY_ENTRY_FOPERID = "FOPERID";//工序
        public const string FKEY_ENTRY_FPROCESSID = "FPROCESSID";//工艺路线
        public const string FKEY_ENTRY_FNEEDDATE = "FNEEDDATE";//需求日期
        /// <summary>
        /// Despite the HEAD prefix, this holds "FMOENTRYSEQ", the same string as FKEY_FMOENTRYSEQ
        /// and FKEY_ENTRY_FMOENTRYSEQ.
        /// </summary>
        public const string FKEY_HEAD_MOENTRYSEQ = "FMOENTRYSEQ";//来源订单行(多个行的时候是0;否则，是来源订单生产订单分录表的序号)
        /// <summary>
        /// Each base-unit quantity here (FBASESTDQTY, FBASENEEDQTY, FBASEMUSTQTY) is paired with a
        /// column of the same name without BASE on the following lines.
        /// </summary>
        public const string FKEY_ENTRY_FBASESTDQTY = "FBASESTDQTY";//基本标准用量
        public const string FKEY_ENTRY_FBASENEEDQTY = "FBASENEEDQTY";//基本需求用量
        public const string FKEY_ENTRY_FBASEMUSTQTY = "FBASEMUSTQTY";//基本应发用量
        public const string FKEY_ENTRY_FSTDQTY = "FSTDQTY";//标准用量
        public const string FKEY_ENTRY_FNEEDQTY = "FNEEDQTY";//需求用量
        public const string FKEY_ENTRY_FMUSTQTY = "FMUSTQTY";//应发用量
        /// <summary>
        /// MTO number and project number are plain string keys. The pick-material class uses the
        /// mixed-case forms "FMtoNo" and "FProjectNo".
        /// </summary>
        public const string FKEY_ENTRY_FMTONO = "FMTONO";//MTO号
        public const string FKEY_ENTRY_FPROJECTNO = "FPROJECTNO";//项目号

        /// <summary>
        /// The constants from here through FKEY_ENTRY_Q_FBASERETURNNOOKQTY use the FBASE prefix.
        /// The block starting at FKEY_ENTRY_Q_FPICKEDQTY repeats the same fifteen names, in the
        /// same order, without BASE.
        /// </summary>
        public const string FKEY_ENTRY_Q_FBASEPICKEDQTY = "FBASEPICKEDQTY";//累计补领数量
        public const string FKEY_ENTRY_Q_FBASEREPICKEDQTY = "FBASEREPICKEDQTY";//累计补领累计补领作废数量
        public const string FKEY_ENTRY_Q_FBASESCRAPQTY = "FBASESCRAPQTY";//累计报废数量
        public const string FKEY_ENTRY_Q_FBASEGOODRETURNQTY = "FBASEGOODRETURNQTY";//累计良品退器上件数
        public const string FKEY_ENTRY_Q_FBASEINCDEFECTRETURNQTY = "FBASEINCDEFECTRETURNQTY";//累计入库废品退料上件数
        public const string FKEY_ENTRY_Q_FBASEPRCDEFECTRETURNQTY = "FBASEPRCDEFECTRETURNQTY";//累计过程废品退料上件数
        public const string FKEY_ENTRY_Q_FBASECONSUMEQTY = "FBASECONSUMEQTY";//累计消耗上件数
        public const string FKEY_ENTRY_Q_FBASEWIPQTY = "FBASEWIPQTY";//在制数量
        /// <summary>
        /// The FBASESEL keys have no inline description. Their property forms, such as
        /// ORMKEY_ENTRY_BASESELGOODRETURNQTY, are described further down as accumulated designated
        /// return quantities.
        /// </summary>
        public const string FKEY_ENTRY_Q_FBASESELGOODRETURNQTY = "FBASESELGOODRETURNQTY";
        public const string FKEY_ENTRY_Q_FBASESELINCDEFECTRETURNQTY = "FBASESELINCDEFECTRETURNQTY";
        public const string FKEY_ENTRY_Q_FBASESELPRCDEFECTRETURNQTY = "FBASESELPRCDEFECTRETURNQTY";
        public const string FKEY_ENTRY_Q_FBASESELPICKEDQTY = "FBASESELPICKEDQTY";
        public const string FKEY_ENTRY_Q_FBASESELTRANSLATEQTY = "FBASESELTRANSLATEQTY";
        public const string FKEY_ENTRY_Q_FBASETRANSLATEQTY = "FBASETRANSLATEQTY";
        public const string FKEY_ENTRY_Q_FBASERETURNNOOKQTY = "FBASERETURNNOOKQTY";//补料退料形成的未关闭的退料数

        /// <summary>
        /// This is the non-base counterpart of the block above. When a quantity is added to one
        /// block, add it to the other at the same position so the two stay aligned.
        /// </summary>
        public const string FKEY_ENTRY_Q_FPICKEDQTY = "FPICKEDQTY";//累计补领数量
        public const string FKEY_ENTRY_Q_FREPICKEDQTY = "FREPICKEDQTY";//累计补领累计补领作废数量
        public const string FKEY_ENTRY_Q_FSCRAPQTY = "FSCRAPQTY";//累计报废数量
        public const string FKEY_ENTRY_Q_FGOODRETURNQTY = "FGOODRETURNQTY";//累计良品退器上件数
        public const string FKEY_ENTRY_Q_FINCDEFECTRETURNQTY = "FINCDEFECTRETURNQTY";//累计入库废品退料上件数
        public const string FKEY_ENTRY_Q_FPRCDEFECTRETURNQTY = "FPRCDEFECTRETURNQTY";//累计过程废品退料上件数
        public const string FKEY_ENTRY_Q_FCONSUMEQTY = "FCONSUMEQTY";//累计消耗上件数
        public const string FKEY_ENTRY_Q_FWIPQTY = "FWIPQTY";//在制数量
        public const string FKEY_ENTRY_Q_FSELGOODRETURNQTY = "FSELGOODRETURNQTY";
        public const string FKEY_ENTRY_Q_FSELINCDEFECTRETURNQTY = "FSELINCDEFECTRETURNQTY";
        public const string FKEY_ENTRY_Q_FSELPRCDEFECTRETURNQTY = "FSELPRCDEFECTRETURNQTY";
        public const string FKEY_ENTRY_Q_FSELPICKEDQTY = "FSELPICKEDQTY";
        public const string FKEY_ENTRY_Q_FSELTRANSLATEQTY = "FSELTRANSLATEQTY";
        public const string FKEY_ENTRY_Q_FTRANSLATEQTY = "FTRANSLATEQTY";
        public const string FKEY_ENTRY_Q_FRETURNNOOKQTY = "FRETURNNOOKQTY";//补料退料形成的未关闭的退料数


        /// <summary>
        /// The FKEY_ENTRY_C_ constants pair by name with T_PPBOMENTRY_C. The first two repeat the
        /// "FID" and "FENTRYID" strings used by the header and entry groups.
        /// </summary>
        public const string FKEY_ENTRY_C_FID = "FID";//发料信息子表ID
        public const string FKEY_ENTRY_C_FENTRYID = "FENTRYID";//分录内码
        public const string FKEY_ENTRY_C_FISSUETYPE = "FISSUETYPE";//领料方式
        public const string FKEY_ENTRY_C_FISGETSCRAP = "FISGETSCRAP";//是否计算损耗
        public const string FKEY_ENTRY_C_FBACKFLUSHTYPE = "FBACKFLUSHTYPE";
        public const string FKEY_ENTRY_C_FALLOWOVER = "FALLOWOVER";//允许超领
        public const string FKEY_ENTRY_C_FOVERRATE = "FOVERRATE";//超领比例%
        public const string FKEY_ENTRY_C_FOWNERTYPEID = "FOWNERTYPEID";//货主类型
        public const string FKEY_ENTRY_C_FOWNERID = "FOWNERID";//货主ID
        public const string FKEY_ENTRY_C_FSUPPLYORG = "FSUPPLYORG";//供料组织
        public const string FKEY_ENTRY_C_FSTOCKID = "FSTOCKID";//领料仓库Id
        public const string FKEY_ENTRY_C_FSTOCKLOCID = "FSTOCKLOCID";//领料仓位
        /// <summary>
        /// The value is the mixed-case "FLot". The same string is used by FIELDKEY_ENTRY_LOT in the
        /// pick-material class.
        /// </summary>
        public const string FKEY_ENTRY_C_FLOTNO = "FLot";//批号
        public const string FKEY_ENTRY_C_FPOSITIONNO = "FPOSITIONNO";//货位号
        public const string FKEY_ENTRY_C_FSRCTRANSORGID = "FSRCTRANSORGID";//产出库存仓库属性
        public const string FKEY_ENTRY_C_FSRCTRANSSTOCKID = "FSRCTRANSSTOCKID";//产出仓库ID
        /// <summary>
        /// The value is "FISKEYCOMPONENT". The result-set key Key_FIsKeyComponent spells it
        /// "FIsKeyComponent".
        /// </summary>
        public const string FKEY_ENTRY_C_FFISKEYCOMPONENT = "FISKEYCOMPONENT";//关键件
        public const string FKEY_ENTRY_C_FSRCTRANSSTOCKLOCID = "FSRCTRANSSTOCKLOCID";//产出仓位ID


        /// <summary>
        /// These are the entity keys for header and entry. "FEntity" is also the entry key
        /// FIELDKEY_ENTRY in the pick-material class.
        /// </summary>
        public const string FKEY_ENTITY_HEAD = "FBillHead";//表头实体
        public const string FKEY_ENTITY_ENTITY = "FEntity";//分录实体

        #endregion

        /// <summary>
        /// ORM映射
        /// </summary>
        #region ORMFields

        /// <summary>
        /// --------------------------------通过业务对象获取--------------------------------
        /// </summary>
        public const string FKey_FDocumentStatus = "FDocumentStatus";
        //BOM
        public const string FKey_BomNumerator = "FNUMERATOR"; //储存选中的分子
        /// <summary>
        /// FSTARTQTY and FENDQTY, on the next lines, are BOM keys with no column constant in the
        /// Fields region.
        /// </summary>
        public const string FKey_BomDenominator = "FDENOMINATOR";//储存选中的分母
        public const string FKey_BomStartQty = "FSTARTQTY";//起始数量
        public const string FKey_BomEndQty = "FENDQTY";//结束数量
        /// <summary>
        /// This is the same string as FKEY_FENTRYID, written in this region under a different name.
        /// </summary>
        public const string FKey_EntryId = "FENTRYID";//分录ID(FID)
        //上一步取数出来的结果集
        public const string Key_StdQty = "FStdQty"; //标准用量
        /// <summary>
        /// Unlike Key_StdQty and Key_MustQty, this key carries a "2" suffix, giving "FNeedQty2".
        /// The same suffix pattern appears in Key_FMaterialID2, Key_FNeedDate2, Key_FBomId2 and
        /// Key_FUnitID2.
        /// </summary>
        public const string Key_NeedQty = "FNeedQty2"; //需求用量
        public const string Key_MustQty = "FMustQty"; //应发用量
        public const string Key_FConsumeQty = "FConsumeQty"; //累计消耗上件数
        public const string Key_FWipQty = "FWipQty"; //在制数量
        /// <summary>
        /// "FQty" and "FBaseQty" have the same letters as FKEY_FQTY and FKEY_FBASEQTY but in mixed
        /// case. An ordinal string comparison treats the two spellings as different keys.
        /// </summary>
        public const string Key_MoEntryQty = "FQty"; //生产订单数量
        public const string Key_MoEntryBaseQty = "FBaseQty"; //(基本)生产订单数量
        /// <summary>
        /// Key_MOEntryID and Key_FMOEntryID both hold "FMOEntryID", so either name reads the same
        /// result-set column.
        /// </summary>
        public const string Key_MOEntryID = "FMOEntryID"; //生产订单分录Id
        public const string Key_FNumerator = "FNumerator";//使用率子项分子
        public const string Key_FDenominator = "FDenominator";//使用率子项分母
        public const string Key_FIsGetScrap = "FIsGetScrap";//是否计算损耗
        public const string Key_FUseRate = "FUseRate";//使用率(BOM -> SRC/SEQ类型的数量)
        public const string Key_FDosageType = "FDosageType";//用量类型
        public const string Key_FFixScrapQty = "FFixScrapQty";//固定损耗数量
        public const string Key_FScrapRate = "FScrapRate";//计划损耗率
        /// <summary>
        /// The result-set keys from here down to Key_FTranslateQty correspond to the FKEY_ENTRY_Q_
        /// columns, but in mixed case. Key_FProcessDefectReturnQty spells out "Process" where the
        /// column uses "PRC".
        /// </summary>
        public const string Key_FPickedQty = "FPickedQty";//累计补领数量
        public const string Key_FRePickedQty = "FRePickedQty";//累计补领累计补领作废数量
        public const string Key_FScrapQty = "FScrapQty";//累计报废数量
        public const string Key_FProcessDefectReturnQty = "FProcessDefectReturnQty";//累计过程废品退料上件数
        public const string Key_FINCDefectReturnQty = "FINCDefectReturnQty";//累计入库废品退料上件数
        public const string Key_FGoodReturnQty = "FGoodReturnQty";//累计良品退料上件数
        public const string Key_FSelPickedQty = "FSelPickedQty";//累计指定补领数量
        public const string Key_FSelTranslateQty = "FSelTranslateQty";//累计调出指定物料数量
        public const string Key_FTranslateQty = "FTranslateQty";//累计调出非指定物料数量
        /// <summary>
        /// Key_FMaterialID and Key_FMaterialID2 are distinct keys. Their letters match
        /// FKEY_FMATERIALID and FKEY_ENTRY_FMATERIALID.
        /// </summary>
        public const string Key_FMaterialID = "FMaterialID";// 物料ID
        public const string Key_FMaterialID2 = "FMaterialID2";//物料ID
        public const string Key_FMaterialType = "FMaterialType";//材料类型
        public const string Key_FReplaceGroup = "FReplaceGroup";//替换组
        public const string Key_FNeedDate2 = "FNeedDate2";// 需求日期
        public const string Key_FMoId = "FMoId"; //生产订单内码Id
        public const string Key_FMOEntryID = "FMOEntryID"; //生产订单分录内码Id
        public const string Key_FMOStatus = "FMOStatus"; //生产订单状态
        public const string Key_FWorkshopID = "FWorkshopID"; //车间
        public const string Key_FPrdOrgId = "FPrdOrgId"; //生产组织Id
        public const string Key_FBomId2 = "FBomId2";//BOM Id
        public const string Key_FUnitID = "FUnitID";//单位Id
        /// <summary>
        /// This differs from Key_FUnitID by its "2" suffix, so the two address different keys.
        /// </summary>
        public const string Key_FUnitID2 = "FUnitID2"; //单位Id
        public const string Key_FSupplyOrg = "FSupplyOrg";//供应组织
        public const string Key_FErpClsID = "FErpClsID";//物料的物料属性
        /// <summary>
        /// Key_FIsKeyItem and Key_FIsKeyComponent carry the same description but different strings,
        /// so they do not address the same key.
        /// </summary>
        public const string Key_FIsKeyItem = "FIsKeyItem";//是否关键件

        public const string Key_FIsKeyComponent = "FIsKeyComponent";//是否关键件
        public const string Key_FStockID = "FStockID"; //物料的仓库
        public const string Key_FBOMEntryID = "FBOMEntryID"; //物料清单分录的BOM表分录

        //BOM转PPBOM流程中BOM关联ppbom流程的iD保存
        public const string KEY_FBFLOWID = "FBFLowId"; //BOM表头关联ppbom流程的ID

        //生成的新行
        public const string ORMKEY_ENTRY_SEQ = "Seq"; //行号
        /// <summary>
        /// Property names below are PascalCase without the leading F. Reference properties come in
        /// pairs such as MaterialID and MaterialID_Id, ModifierId and ModifierId_Id, and MOType and
        /// MOType_Id.
        /// </summary>
        public const string ORMKEY_ENTRY_ENTITYDATA = "PPBomEntry"; //用料清单明细行
        public const string ORMKEY_ENTRY_ENTITYID = "EntityID"; //用料清单明细行Id
        public const string ORMKEY_ENTRY_ID = "Id";//用料清单投料ID
        public const string ORMKEY_ENTRY_MATERIALID = "MaterialID";//用料清单物料ID
        public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialID_Id";//用料清单物料ID（对象里的字段是MaterialID_Id）
        public const string ORMKEY_ENTRY_MATERIALTYPE = "MaterialType";//材料类型
        public const string ORMKEY_ENTRY_BOMID = "BOMID";//物料清单

        public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropID";//辅助属性ID
        public const string ORMKEY_ENTRY_UNITID = "UnitID";//单位ID
        /// <summary>
        /// RePickedQty has a capital P, while BaseRepickedQty below uses a lower-case p. The base
        /// name therefore cannot be built by prefixing "Base".
        /// </summary>
        public const string ORMKEY_ENTRY_REPICKEDQTY = "RePickedQty";//补领作废数量
        public const string ORMKEY_ENTRY_SCRAPQTY = "ScrapQty";//报废数量

        public const string ORMKEY_ENTRY_BASEUNITID = "BaseUnitID"; //基本单位Id
        public const string ORMKEY_ENTRY_BASEREPICKEDQTY = "BaseRepickedQty"; //基本补领作废数量
        public const string ORMKEY_ENTRY_BASESCRAPQTY = "BaseScrapQty"; //基本报废数量

        public const string ORMKEY_ENTRY_OPERID = "OperID"; //工序Id
        public const string ORMKEY_ENTRY_PROCESSID = "ProcessID"; //工艺路线Id
        public const string ORMKEY_ENTRY_NEEDDATE = "NeedDate"; //需求日期

        public const string ORMKEY_ENTRY_MEMO = "MEMO"; //备注
        public const string ORMKEY_ENTRY_SUPPLYORG = "SupplyOrgId"; //供料组织Id

        /// <summary>
        /// These four source-order properties correspond to the FMOID, FMOBILLNO, FMOENTRYID and
        /// FMOENTRYSEQ column keys.
        /// </summary>
        public const string ORMKEY_ENTRY_MOID = "MoId"; //来源订单Id
        public const string ORMKEY_ENTRY_MOBILLNO = "MoBillNo"; //来源订单编号
        public const string ORMKEY_ENTRY_MOENTRYID = "MoEntryId"; //来源订单分录Id
        public const string ORMKEY_ENTRY_MOENTRYSEQ = "MoEntrySeq"; //来源订单分录行序号

        /// <summary>
        /// "BillNo" is also the value of ORMKEY_BILLNO in the pick-material class.
        /// </summary>
        public const string ORMKEY_ENTRY_BILLNO = "BillNo"; //源单编号

        public const string ORMKEY_ENTRY_OWNERTYPEID = "OwnerTypeId"; //货主类型
        public const string ORMKEY_ENTRY_OWNERID = "OwnerID"; //货主
        public const string ORMKEY_ENTRY_ISSUETYPE = "IssueType"; //领料方式

        /// <summary>
        /// ORMKEY_MODIFIERID and ORMKEY_MODIFIERID_ID are the object and _Id forms of the same
        /// reference. MOType and MOType_Id follow the same pattern.
        /// </summary>
        public const string ORMKEY_MODIFIERID = "ModifierId"; //修改人
        public const string ORMKEY_MODIFIERID_ID = "ModifierId_Id"; //修改人
        public const string ORMKEY_MODIFYDATE = "ModifyDate"; //最后修改时间
        public const string ORMKEY_MOTYPE = "MOType"; //生产订单类型
        public const string ORMKEY_MOTYPE_Id = "MOType_Id"; //生产订单类型
        /// <summary>
        /// Each quantity from here to the end of the region has a base and a non-base property,
        /// except the three BaseSel returns, which have only the base form.
        /// </summary>
        public const string ORMKEY_ENTRY_BASEWIPQTY = "BaseWipQty"; //基本在制数量
        public const string ORMKEY_ENTRY_WIPQTY = "WipQty"; //在制数量
        public const string ORMKEY_ENTRY_BASEPICKEDQTY = "BasePickedQty"; //基本领料数量
        public const string ORMKEY_ENTRY_PICKEDQTY = "PickedQty"; //领料数量
        public const string ORMKEY_ENTRY_BASECONSUMEQTY = "BaseConsumeQty"; //基本消耗数量
        public const string ORMKEY_ENTRY_CONSUMEQTY = "ConsumeQty"; //消耗数量
        /// <summary>
        /// The base name uses "Prc" and the non-base name uses "Process". INCDefectReturnQty and
        /// BaseIncDefectReturnQty also differ in case. Look up each name rather than deriving one
        /// from the other.
        /// </summary>
        public const string ORMKEY_ENTRY_BASEPRCDEFECTRETURNQTY = "BasePrcDefectReturnQty"; //基本过程废品退料上件数
        public const string ORMKEY_ENTRY_PRCDEFECTRETURNQTY = "ProcessDefectReturnQty"; //过程废品退料上件数
        public const string ORMKEY_ENTRY_BASEMUSTQTY = "BaseMustQty"; //基本应发用量
        public const string ORMKEY_ENTRY_MUSTQTY = "MustQty"; //应发用量
        public const string ORMKEY_ENTRY_BASESELPRCDEFECTRETURNQTY = "BaseSelPrcDefectReturnQty"; //累计指定过程废品退料数
        public const string ORMKEY_ENTRY_BASESELINCDEFECTRETURNQTY = "BaseSelIncDefectReturnQty"; //累计指定入库废品退料数
        public const string ORMKEY_ENTRY_BASESELGOODRETURNQTY = "BaseSelGoodReturnQty"; //累计指定良品退料数
        public const string ORMKEY_ENTRY_GOODRETURNQTY = "GoodReturnQty"; //良品退器上件数
        public const string ORMKEY_ENTRY_BASEGOODRETURNQTY = "BaseGoodReturnQty"; //累计良品退器上件数
        public const string ORMKEY_ENTRY_INCDEFECTRETURNQTY = "INCDefectReturnQty"; //入库废品退料上件数
        public const string ORMKEY_ENTRY_BASEINCDEFECTRETURNQTY = "BaseIncDefectReturnQty"; //累计入库废品退料上件数

        #endregion

        #region LocalFormTable
        /// <summary>
        /// 用料清单列表单据标识--通过FormId判断操作单据-LocalFormTable
        /// </summary>
        public const string FormId = "PRD_PPBOM";
        #endregion
    }
}
