/*
 * Builds, without running it, the SQL script that resets three MRP supply-side data policies in
 * T_MRP_DATAPOLICY, T_MRP_DATAPOLICYENTRY and T_MRP_DATAPOLICY_L. There is one block for each FID:
 * 40071 and 40072 target the BOM forms PRD_PPBOM and SUB_PPBOM, and 40073 targets
 * PUR_PurchaseOrder. Each block first deletes the policy's header, mapping and locale-2052 rows
 * and then inserts them again, so running a block twice leaves one copy of each row instead of
 * two. Every block pairs 37 fields of FSupplyEntity on PLN_MRPCALCBILL with fields of its
 * destination form. A single StringBuilder carries all three blocks, and isGetAll decides whether
 * each block goes into the caller's dictionary as it is finished or all of them build up into the
 * returned string.
 */
using IxbeNo.MFG.Contracts.PLN;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class MrpModelService : IMrpModelService
    {
        /// <summary>
        /// The method has two modes. With isGetAll true it leaves the dictionary untouched and
        /// returns all three blocks joined into one string. With isGetAll false it stores each
        /// block under its FID as a string key and returns an empty string. In the second mode
        /// dicDataPolicySql must not be null and must not already contain "40071", "40072" or
        /// "40073", because Dictionary.Add throws ArgumentException on a duplicate key. If the
        /// throw happens on a later key, the keys added before it stay in the dictionary. The ref
        /// parameter is never reassigned, so the caller sees the additions through its own
        /// dictionary object.
        /// </summary>
        private string GetDataPolicyDataSql71To73(ref Dictionary<string, string> dicDataPolicySql, bool isGetAll)
        {
            // One builder is reused for all three blocks. In per-policy mode it is cleared after
            // each block, so each dictionary value holds only the statements of its own policy.
            StringBuilder stringBuilder = new StringBuilder();
            // SQL Server's T-SQL accepts DELETE without FROM. Deleting the header and entry rows
            // for FID 40071 before inserting them is what makes the block repeatable: a rerun
            // replaces the rows and does not add a second copy. Each statement ends in a semicolon
            // and is added with AppendLine, so the block is one batch of separate statements.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40071;");
            // Entry rows are removed by FID alone, so this also removes any mapping row stored
            // under 40071 that the inserts below do not recreate.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40071;");
            // The header row names PLN_MRPCALCBILL with control entity FSupplyEntity as the source
            // and PRD_PPBOM with control entity FEntity as the destination. Inside the C# literal
            // the doubled quotes are SQL escapes, so FDSTFILTER is stored as FMaterialType='2'.
            // FDATAPOLICY stores an assembly-qualified type name as plain text. The {ts'...'}
            // values are ODBC timestamp escapes for the create and modify dates, and the approver
            // and forbidder columns are NULL.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40071,N'MRP_DP_PrdPPBOM_S','C','A',110,{ts'2012-08-21  02:37:39'},110,{ts'2012-11-14  16:02:14'},null,null,null,null,'PLN_MRPCALCBILL','FSupplyEntity','PRD_PPBOM','FMaterialType=''2''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PrdPPBOMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FEntity','1') ;");
            // Every entry row has the same layout. FSEQ numbers the rows 1 to 37 within the
            // policy, the FSRC* columns name a field of FSupplyEntity, and the FDST* columns name
            // the matching destination entity and field. The *NAME columns hold N'' Unicode
            // display text. FENTRYID does not follow FSEQ order, and no FENTRYID is repeated
            // across the three blocks. Because the deletes clear rows only by FID, a new row
            // should take an FENTRYID that no other policy uses.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42236,40071,1,'FSupplyEntity',N'供给数据信息','FSAuxPropId',N'辅助属性','0','FEntity',N'子项明细','FAuxPropID',N'辅助属性') ;");
            // FDSTFIELDKEY can hold an arithmetic expression over destination fields instead of a
            // single field name. Taken as arithmetic, a line with 100 picked in base units and
            // returns of 10, 5 and 3 gives 100 - 10 - 5 - 3 = 82.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42581,40071,2,'FSupplyEntity',N'供给数据信息','FSBaseQty',N'单据基本单位数量','0','FEntity',N'子项明细','FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty',N'基本单位标准用量') ;");
            // FSEQ 3 and 4 use FMAPTYPE '2' with the same base-unit expression. FSEQ 3 leaves the
            // destination entity as a single space, while FSEQ 4 names FEntity.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41433,40071,3,'FSupplyEntity',N'供给数据信息','FSBaseSupplyQty',N'基本单位可用供给数量','2',' ',N' ','FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty',N'基本单位已领数量-基本单位退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41434,40071,4,'FSupplyEntity',N'供给数据信息','FSBaseTotalQty',N'基本单位总供给数量','2','FEntity',N'子项明细','FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty',N'基本单位已领数量-基本单位退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42582,40071,5,'FSupplyEntity',N'供给数据信息','FSBaseUnitID',N'基本计量单位','0','FEntity',N'子项明细','FBaseUnitID1',N'子项基本单位') ;");
            // Where the destination entity and field are a single space, as for FSDate, no
            // destination field is paired. The display column labels several of these rows as
            // system-maintained.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42583,40071,6,'FSupplyEntity',N'供给数据信息','FSDate',N'单据业务日期','0',' ',N' ',' ',N'由系统维护') ;");
            // FSOrgId here and FSSupplyOrgId at FSEQ 12 both map to the header field FPrdOrgId, so
            // one organisation value serves both supply fields.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42584,40071,7,'FSupplyEntity',N'供给数据信息','FSOrgId',N'单据主业务组织','0','FBillHead',N'单据头','FPrdOrgId',N'生产组织') ;");
            // FSPlanFinishDate, FSPlanStartDate (FSEQ 9) and FSSupplyDate (FSEQ 15) all map to
            // FNeedDate2 on FEntity, so all three supply dates come from one destination date.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42585,40071,8,'FSupplyEntity',N'供给数据信息','FSPlanFinishDate',N'计划完成日期','0','FEntity',N'子项明细','FNeedDate2',N'需求日期') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42586,40071,9,'FSupplyEntity',N'供给数据信息','FSPlanStartDate',N'计划开始日期','0','FEntity',N'子项明细','FNeedDate2',N'需求日期') ;");
            // FSRelationBillTypeId is paired with nothing in this policy: every destination
            // column, including the display name, is a single space.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42830,40071,10,'FSupplyEntity',N'供给数据信息','FSRelationBillTypeId',N'供应单据类型','0',' ',N' ',' ',N' ') ;");
            // FEntity_FSeq here and FEntity_FEntryID at FSEQ 27 are written as entity_field,
            // naming the row sequence and entry id of the FEntity entity. The FDSTENTITYKEY column
            // holds the entity name by itself.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42587,40071,11,'FSupplyEntity',N'供给数据信息','FSRelationEntrySeq',N'单据分录行号','0','FEntity',N'子项明细','FEntity_FSeq',N'子项明细内码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41435,40071,12,'FSupplyEntity',N'供给数据信息','FSSupplyOrgId',N'供给组织','0','FBillHead',N'单据头','FPrdOrgId',N'生产组织') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42237,40071,13,'FSupplyEntity',N'供给数据信息','FSBomId',N'BOM编码','0','FEntity',N'子项明细','FBomId2',N'BOM编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42238,40071,14,'FSupplyEntity',N'供给数据信息','FSComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41436,40071,15,'FSupplyEntity',N'供给数据信息','FSSupplyDate',N'供给日期','0','FEntity',N'子项明细','FNeedDate2',N'需求日期') ;");
            // Rows with FMAPTYPE '1' (FSEQ 16 to 19, 23, 30, 31 and 34) leave the destination
            // entity blank. Their FDSTFIELDKEY is either the constant '0' or a single space, never
            // a field name.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41437,40071,16,'FSupplyEntity',N'供给数据信息','FSSupplyDayId',N'供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41438,40071,17,'FSupplyEntity',N'供给数据信息','FSEndDate',N'最晚供给日期','1',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41439,40071,18,'FSupplyEntity',N'供给数据信息','FSEndDayId',N'最晚供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41440,40071,19,'FSupplyEntity',N'供给数据信息','FSExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42239,40071,20,'FSupplyEntity',N'供给数据信息','FSLot',N'批号','0','FEntity',N'子项明细','FLot',N'批号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41441,40071,21,'FSupplyEntity',N'供给数据信息','FSMaterialId',N'物料代码','0','FEntity',N'子项明细','FMaterialID2',N'子项物料编码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42240,40071,22,'FSupplyEntity',N'供给数据信息','FSMtoNo',N'计划跟踪号','0','FEntity',N'子项明细','FMTONO',N'计划跟踪号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41442,40071,23,'FSupplyEntity',N'供给数据信息','FSPriority',N'优先级','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42241,40071,24,'FSupplyEntity',N'供给数据信息','FSProjectNo',N'项目号','0','FEntity',N'子项明细','FProjectNO',N'项目编号') ;");
            // FSQty and FSTotalQty (FSEQ 35) use the non-base-unit version of the quantity
            // expression in FSEQ 2 to 4. They carry FMAPTYPE '0' and have no destination entity.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42242,40071,25,'FSupplyEntity',N'供给数据信息','FSQty',N'可用供给数量','0',' ',N' ','FPickedQty-FGoodReturnQty-FIncDefectReturnQty-FProcessDefectReturnQty',N'已领数量-退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41443,40071,26,'FSupplyEntity',N'供给数据信息','FSRelationBillNo',N'单据编号','0','FBillHead',N'单据头','FBillNo',N'单据编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41444,40071,27,'FSupplyEntity',N'供给数据信息','FSRelationEntryId',N'单据分录内码','0','FEntity',N'子项明细','FEntity_FEntryID',N'子项明细内码') ;");
            // FSRelationFormId maps to the header's FFORMID, and FSRelationInterId on the next
            // line maps to the header FID. With FSRelationBillNo (FSEQ 26) and FSRelationEntryId
            // (FSEQ 27), these pair the FSRelation* fields with the document's number, entry id,
            // form id and header id.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41445,40071,28,'FSupplyEntity',N'供给数据信息','FSRelationFormId',N'单据','0','FBillHead',N'单据头','FFORMID',N'生产用料清单表单标识') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41446,40071,29,'FSupplyEntity',N'供给数据信息','FSRelationInterId',N'单据内码','0','FBillHead',N'单据头','FID',N'单据头内码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41447,40071,30,'FSupplyEntity',N'供给数据信息','FSStartDate',N'最早供给日期','1',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41448,40071,31,'FSupplyEntity',N'供给数据信息','FSStartDayId',N'最早供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42243,40071,32,'FSupplyEntity',N'供给数据信息','FSStockId',N'仓库','0','FEntity',N'子项明细','FStockID',N'仓库') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42244,40071,33,'FSupplyEntity',N'供给数据信息','FSStockLocId',N'仓位','0','FEntity',N'子项明细','FStockLOCID',N'仓位') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42588,40071,34,'FSupplyEntity',N'供给数据信息','FSSUPPLYQty',N'可用供给数量','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42245,40071,35,'FSupplyEntity',N'供给数据信息','FSTotalQty',N'总供给数量','0',' ',N' ','FPickedQty-FGoodReturnQty-FIncDefectReturnQty-FProcessDefectReturnQty',N'已领数量-退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42246,40071,36,'FSupplyEntity',N'供给数据信息','FSUnitId',N'计量单位','0','FEntity',N'子项明细','FUnitID2',N'子项单位') ;");
            // FSEQ 37 is the last mapping in the block. It pairs FSInStockOrgId with FSupplyOrg on
            // FEntity.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (40777,40071,37,'FSupplyEntity',N'供给数据信息','FSInStockOrgId',N'入库组织','0','FEntity',N'子项明细','FSupplyOrg',N'发料组织') ;");
            // The locale delete also filters on FLOCALEID 2052, the Windows LCID for Simplified
            // Chinese. Names stored under other locale ids for this FID are left alone by a rerun.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40071 AND FLOCALEID=2052;");
            // FPKID 40105 is the key of the locale row itself and is separate from the policy FID
            // 40071. FNAME and FDESCRIPTION are Unicode display text.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40105,40071,2052,N'MRP供给模型字段映射(生产用料清单)',N'生产用料清单(返还件)与MRP计算模型之供给模型的字段映射') ;");

            // In per-policy mode the finished 40071 block is handed off here. When isGetAll is
            // true this step is skipped, and the 40072 statements are appended right after the
            // 40071 ones.
            if (!isGetAll)
            {
                // The key is the FID written as a string. Add throws if the key is already
                // present, so a dictionary that already holds this policy stops the method at this
                // point.
                dicDataPolicySql.Add("40071", stringBuilder.ToString());
                // Without this Clear, the value stored for 40072 would begin with every 40071
                // statement as well.
                stringBuilder.Clear();
            }

            // The second block, FID 40072, runs in the same order as the first: header and entry
            // deletes, header insert, 37 entry inserts, then the locale delete and insert.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40072;");
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40072;");
            // The header targets SUB_PPBOM with the same FMaterialType='2' filter and FEntity
            // control entity. FNUMBER, the timestamps and the FDATAPOLICY type name differ from
            // 40071.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40072,N'MRP_DP_SubPPBOM_S','C','A',110,{ts'2012-08-21  03:39:00'},110,{ts'2012-11-14  16:02:48'},null,null,null,null,'PLN_MRPCALCBILL','FSupplyEntity','SUB_PPBOM','FMaterialType=''2''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.SubPPBOMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FEntity','1') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42247,40072,1,'FSupplyEntity',N'供给数据信息','FSAuxPropId',N'辅助属性','0','FEntity',N'子项明细','FAuxPropID',N'辅助属性') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42573,40072,2,'FSupplyEntity',N'供给数据信息','FSBaseQty',N'单据基本单位数量','0','FEntity',N'子项明细','FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty',N'基本单位标准用量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41449,40072,3,'FSupplyEntity',N'供给数据信息','FSBaseSupplyQty',N'基本单位可用供给数量','2',' ',N' ','FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty',N'基本单位已领数量-基本单位退料数量') ;");
            // In this block the FSBaseTotalQty row leaves the destination entity as a single
            // space, whereas FSEQ 4 of 40071 names FEntity.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41450,40072,4,'FSupplyEntity',N'供给数据信息','FSBaseTotalQty',N'基本单位总供给数量','2',' ',N' ','FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty',N'基本单位已领数量-基本单位退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42574,40072,5,'FSupplyEntity',N'供给数据信息','FSBaseUnitID',N'基本计量单位','0','FEntity',N'子项明细','FBaseUnitID1',N'子项基本单位') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42575,40072,6,'FSupplyEntity',N'供给数据信息','FSDate',N'单据业务日期','0',' ',N' ',' ',N'由系统维护') ;");
            // The organisation rows here (FSEQ 7 and 12) map to FSubOrgId where 40071 uses
            // FPrdOrgId. Apart from that and FSEQ 4, the field keys match 40071 row for row.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42576,40072,7,'FSupplyEntity',N'供给数据信息','FSOrgId',N'单据主业务组织','0','FBillHead',N'单据头','FSubOrgId',N'委外组织') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42577,40072,8,'FSupplyEntity',N'供给数据信息','FSPlanFinishDate',N'计划完成日期','0','FEntity',N'子项明细','FNeedDate2',N'需求日期') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42578,40072,9,'FSupplyEntity',N'供给数据信息','FSPlanStartDate',N'计划开始日期','0','FEntity',N'子项明细','FNeedDate2',N'需求日期') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42831,40072,10,'FSupplyEntity',N'供给数据信息','FSRelationBillTypeId',N'供应单据类型','0',' ',N' ',' ',N' ') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42579,40072,11,'FSupplyEntity',N'供给数据信息','FSRelationEntrySeq',N'单据分录行号','0','FEntity',N'子项明细','FEntity_FSeq',N'子项明细内码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41451,40072,12,'FSupplyEntity',N'供给数据信息','FSSupplyOrgId',N'供给组织','0','FBillHead',N'单据头','FSubOrgId',N'委外组织') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42248,40072,13,'FSupplyEntity',N'供给数据信息','FSBomId',N'BOM编码','0','FEntity',N'子项明细','FBomId2',N'BOM编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42249,40072,14,'FSupplyEntity',N'供给数据信息','FSComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41452,40072,15,'FSupplyEntity',N'供给数据信息','FSSupplyDate',N'供给日期','0','FEntity',N'子项明细','FNeedDate2',N'需求日期') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41453,40072,16,'FSupplyEntity',N'供给数据信息','FSSupplyDayId',N'供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41454,40072,17,'FSupplyEntity',N'供给数据信息','FSEndDate',N'最晚供给日期','1',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41455,40072,18,'FSupplyEntity',N'供给数据信息','FSEndDayId',N'最晚供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41456,40072,19,'FSupplyEntity',N'供给数据信息','FSExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42250,40072,20,'FSupplyEntity',N'供给数据信息','FSLot',N'批号','0','FEntity',N'子项明细','FLot',N'批号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41457,40072,21,'FSupplyEntity',N'供给数据信息','FSMaterialId',N'物料代码','0','FEntity',N'子项明细','FMaterialID2',N'子项物料编码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42251,40072,22,'FSupplyEntity',N'供给数据信息','FSMtoNo',N'计划跟踪号','0','FEntity',N'子项明细','FMTONO',N'计划跟踪号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41458,40072,23,'FSupplyEntity',N'供给数据信息','FSPriority',N'优先级','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42252,40072,24,'FSupplyEntity',N'供给数据信息','FSProjectNo',N'项目号','0','FEntity',N'子项明细','FProjectNO',N'项目编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42253,40072,25,'FSupplyEntity',N'供给数据信息','FSQty',N'可用供给数量','0',' ',N' ','FPickedQty-FGoodReturnQty-FIncDefectReturnQty-FProcessDefectReturnQty',N'已领数量-退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41459,40072,26,'FSupplyEntity',N'供给数据信息','FSRelationBillNo',N'单据编号','0','FBillHead',N'单据头','FBillNo',N'单据编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41460,40072,27,'FSupplyEntity',N'供给数据信息','FSRelationEntryId',N'单据分录内码','0','FEntity',N'子项明细','FEntity_FEntryID',N'子项明细内码') ;");
            // Only the display name of the FFORMID mapping differs from the 40071 row. The field
            // key is the same.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41461,40072,28,'FSupplyEntity',N'供给数据信息','FSRelationFormId',N'单据','0','FBillHead',N'单据头','FFORMID',N'委外用料清单表单标识') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41462,40072,29,'FSupplyEntity',N'供给数据信息','FSRelationInterId',N'单据内码','0','FBillHead',N'单据头','FID',N'单据头内码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41463,40072,30,'FSupplyEntity',N'供给数据信息','FSStartDate',N'最早供给日期','1',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41464,40072,31,'FSupplyEntity',N'供给数据信息','FSStartDayId',N'最早供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42254,40072,32,'FSupplyEntity',N'供给数据信息','FSStockId',N'仓库','0','FEntity',N'子项明细','FStockID',N'仓库') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42255,40072,33,'FSupplyEntity',N'供给数据信息','FSStockLocId',N'仓位','0','FEntity',N'子项明细','FStockLOCID',N'仓位') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42580,40072,34,'FSupplyEntity',N'供给数据信息','FSSUPPLYQty',N'可用供给数量','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42256,40072,35,'FSupplyEntity',N'供给数据信息','FSTotalQty',N'总供给数量','0',' ',N' ','FPickedQty-FGoodReturnQty-FIncDefectReturnQty-FProcessDefectReturnQty',N'已领数量-退料数量') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42257,40072,36,'FSupplyEntity',N'供给数据信息','FSUnitId',N'计量单位','0','FEntity',N'子项明细','FUnitID2',N'子项单位') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (40779,40072,37,'FSupplyEntity',N'供给数据信息','FSInStockOrgId',N'入库组织','0','FEntity',N'子项明细','FSupplyOrg',N'发料组织') ;");
            // As in the first block, only the FLOCALEID 2052 row for this FID is replaced.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40072 AND FLOCALEID=2052;");
            // The locale row has its own key, FPKID 40106, and belongs to policy 40072.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40106,40072,2052,N'MRP供给模型字段映射(委外用料清单)',N'委外用料清单(返还件)与MRP计算模型之供给模型的字段映射') ;");

            // This is the same handoff for 40072. In combined mode the purchase-order block is
            // appended straight after it.
            if (!isGetAll)
            {
                // A duplicate "40072" key throws here, after "40071" has already been added.
                dicDataPolicySql.Add("40072", stringBuilder.ToString());
                // Clearing here keeps the 40072 statements out of the 40073 value.
                stringBuilder.Clear();
            }

            // The third block, FID 40073, maps supply fields to purchase order lines instead of a
            // BOM child entity. The statement order is the same as in the other blocks.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40073;");
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40073;");
            // The header targets PUR_PurchaseOrder with control entity FPOOrderEntry. Once the
            // doubled quotes are unescaped, FDSTFILTER requires FMRPTerminateStatus,
            // FMRPCloseStatus, FCloseStatus and FMRPFreezeStatus each to equal 'A'. The four
            // conditions are joined with and, so all of them must hold.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40073,N'MRP_DP_PO_S','C','A',110,{ts'2012-05-30  07:10:28'},110,{ts'2012-11-14  16:14:18'},null,null,null,null,'PLN_MRPCALCBILL','FSupplyEntity','PUR_PurchaseOrder','FMRPTerminateStatus=''A'' and FMRPCloseStatus=''A'' and FCloseStatus=''A'' and FMRPFreezeStatus =''A''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PODataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FPOOrderEntry','1') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42258,40073,1,'FSupplyEntity',N'供给数据信息','FSAuxPropId',N'辅助属性','0','FPOOrderEntry',N'明细信息','FAuxPropId',N'辅助属性') ;");
            // FSBaseQty maps to FStockBaseQty on its own, while FSEQ 3 and 4 subtract
            // FSTOCKBASESTOCKINQTY from it.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42589,40073,2,'FSupplyEntity',N'供给数据信息','FSBaseQty',N'单据基本单位数量','0','FPOOrderEntry',N'明细信息','FStockBaseQty',N'库存基本数量') ;");
            // Taken as arithmetic, an order line with FStockBaseQty 500 and FSTOCKBASESTOCKINQTY
            // 200 gives 500 - 200 = 300. This expression has spaces around the minus sign, unlike
            // the expressions in the BOM blocks.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41201,40073,3,'FSupplyEntity',N'供给数据信息','FSBaseSupplyQty',N'可用供给数量','2','FPOOrderEntry',N'明细信息','FStockBaseQty - FSTOCKBASESTOCKINQTY',N'库存基本数量 - 累计入库数量(库存基本)') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41202,40073,4,'FSupplyEntity',N'供给数据信息','FSBaseTotalQty',N'总供给数量','2','FPOOrderEntry',N'明细信息','FStockBaseQty - FSTOCKBASESTOCKINQTY',N'库存基本数量 - 累计入库数量(库存基本)本)') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42590,40073,5,'FSupplyEntity',N'供给数据信息','FSBaseUnitID',N'基本计量单位','0','FPOOrderEntry',N'明细信息','FBaseUnitId',N'基本单位') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42591,40073,6,'FSupplyEntity',N'供给数据信息','FSDate',N'单据业务日期','0',' ',N' ',' ',N'由系统维护') ;");
            // Organisation rows here use the FBillHead entity and map to FPurchaseOrgId.
            // FSSupplyOrgId at FSEQ 12 maps to the same field.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42592,40073,7,'FSupplyEntity',N'供给数据信息','FSOrgId',N'单据主业务组织','0','FBillHead',N'基本信息','FPurchaseOrgId',N'采购组织') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42593,40073,8,'FSupplyEntity',N'供给数据信息','FSPlanFinishDate',N'计划完成日期','0','FPOOrderEntry',N'明细信息','FDeliveryDate',N'交货日期') ;");
            // FSPlanStartDate maps to the header FDate. FSPlanFinishDate and FSSupplyDate (FSEQ
            // 15) map to the entry's FDeliveryDate, so start and finish can come from different
            // entities.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42594,40073,9,'FSupplyEntity',N'供给数据信息','FSPlanStartDate',N'计划开始日期','0','FBillHead',N'基本信息','FDate',N'采购日期') ;");
            // Unlike the BOM blocks, this policy gives FSRelationBillTypeId a real mapping, to the
            // header FBillTypeID.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42832,40073,10,'FSupplyEntity',N'供给数据信息','FSRelationBillTypeId',N'供应单据类型','0','FBillHead',N'基本信息','FBillTypeID',N'单据类型') ;");
            // Row identity uses the FPOOrderEntry_ prefix in FDSTFIELDKEY, here and at FSEQ 27, in
            // place of FEntity_.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42595,40073,11,'FSupplyEntity',N'供给数据信息','FSRelationEntrySeq',N'单据分录行号','0','FPOOrderEntry',N'明细信息','FPOOrderEntry_FSeq',N'明细信息内码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41203,40073,12,'FSupplyEntity',N'供给数据信息','FSSupplyOrgId',N'供给组织','0','FBillHead',N'基本信息','FPurchaseOrgId',N'采购组织') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42259,40073,13,'FSupplyEntity',N'供给数据信息','FSBomId',N'BOM编码','0','FPOOrderEntry',N'明细信息','FBomId',N'BOM编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42260,40073,14,'FSupplyEntity',N'供给数据信息','FSComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41204,40073,15,'FSupplyEntity',N'供给数据信息','FSSupplyDate',N'供给日期','0','FPOOrderEntry',N'明细信息','FDeliveryDate',N'交货日期') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41205,40073,16,'FSupplyEntity',N'供给数据信息','FSSupplyDayId',N'供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41206,40073,17,'FSupplyEntity',N'供给数据信息','FSEndDate',N'最晚供给日期','1',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41207,40073,18,'FSupplyEntity',N'供给数据信息','FSEndDayId',N'最晚供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41208,40073,19,'FSupplyEntity',N'供给数据信息','FSExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42261,40073,20,'FSupplyEntity',N'供给数据信息','FSLot',N'批号','0','FPOOrderEntry',N'明细信息','FLot',N'批号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41209,40073,21,'FSupplyEntity',N'供给数据信息','FSMaterialId',N'物料代码','0','FPOOrderEntry',N'明细信息','FMaterialId',N'物料编码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42262,40073,22,'FSupplyEntity',N'供给数据信息','FSMtoNo',N'计划跟踪号','0','FPOOrderEntry',N'明细信息','FMtoNo',N'计划跟踪号') ;");
            // FSPriority's FDSTFIELDKEY constant is '60' here, compared with '0' in both BOM
            // blocks.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41210,40073,23,'FSupplyEntity',N'供给数据信息','FSPriority',N'优先级','1',' ',N' ','60',N'由系统维护') ;");
            // FSProjectNo, FSStockId and FSStockLocId (FSEQ 24, 32, 33) have no destination field
            // in this policy, although both BOM blocks map them.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42263,40073,24,'FSupplyEntity',N'供给数据信息','FSProjectNo',N'项目号','0',' ',N' ',' ',N'由系统维护') ;");
            // FSQty here and FSTotalQty at FSEQ 35 put the constant '0' in FDSTFIELDKEY under
            // FMAPTYPE '0'. The quantity expressions sit in the FSEQ 3 and 4 rows instead.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42264,40073,25,'FSupplyEntity',N'供给数据信息','FSQty',N'可用供给数量','0',' ',N' ','0',N' ') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41211,40073,26,'FSupplyEntity',N'供给数据信息','FSRelationBillNo',N'单据编号','0','FBillHead',N'基本信息','FBillNo',N'单据编号') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41212,40073,27,'FSupplyEntity',N'供给数据信息','FSRelationEntryId',N'单据分录内码','0','FPOOrderEntry',N'明细信息','FPOOrderEntry_FEntryID',N'明细信息内码') ;");
            // The form id comes from FOBJECTTYPEID in this policy, where the BOM blocks use
            // FFORMID.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41213,40073,28,'FSupplyEntity',N'供给数据信息','FSRelationFormId',N'单据','0','FBillHead',N'基本信息','FOBJECTTYPEID',N'采购订单表单标识') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41214,40073,29,'FSupplyEntity',N'供给数据信息','FSRelationInterId',N'单据内码','0','FBillHead',N'基本信息','FID',N'基本信息内码') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41215,40073,30,'FSupplyEntity',N'供给数据信息','FSStartDate',N'最早供给日期','1',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41216,40073,31,'FSupplyEntity',N'供给数据信息','FSStartDayId',N'最早供给日期内码','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42265,40073,32,'FSupplyEntity',N'供给数据信息','FSStockId',N'仓库','0',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42266,40073,33,'FSupplyEntity',N'供给数据信息','FSStockLocId',N'仓位','0',' ',N' ',' ',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42596,40073,34,'FSupplyEntity',N'供给数据信息','FSSUPPLYQty',N'可用供给数量','1',' ',N' ','0',N'由系统维护') ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42267,40073,35,'FSupplyEntity',N'供给数据信息','FSTotalQty',N'总供给数量','0',' ',N' ','0',N' ') ;");
            // FSUnitId maps to FStockUnitID here, where the BOM blocks use FUnitID2.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42268,40073,36,'FSupplyEntity',N'供给数据信息','FSUnitId',N'计量单位','0','FPOOrderEntry',N'明细信息','FStockUnitID',N'库存单位') ;");
            // FSInStockOrgId maps to FReceiveOrgId on the order entry, where the BOM blocks map it
            // to FSupplyOrg.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (40784,40073,37,'FSupplyEntity',N'供给数据信息','FSInStockOrgId',N'入库组织','0','FPOOrderEntry',N'明细信息','FReceiveOrgId',N'收料组织') ;");
            // Only the FLOCALEID 2052 name row for 40073 is replaced. Rows for other locales stay
            // as they are.
            stringBuilder.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40073 AND FLOCALEID=2052;");
            // FPKID 40089 is the locale row's own key and belongs to FID 40073.
            stringBuilder.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40089,40073,2052,N'MRP供给模型字段映射(采购订单)',N'采购订单到MRP计算模型之供给模型的字段映射') ;");

            // This is the final handoff. In per-policy mode the builder is empty once it finishes.
            if (!isGetAll)
            {
                // A duplicate "40073" key throws here, after the first two keys have already been
                // stored.
                dicDataPolicySql.Add("40073", stringBuilder.ToString());
                // This Clear is why per-policy mode returns an empty string below.
                stringBuilder.Clear();
            }

            // With isGetAll false this returns an empty string, because every block was moved into
            // the dictionary. With isGetAll true it returns one script holding the 40071, 40072
            // and 40073 blocks in that order.
            return stringBuilder.ToString();
        }
    }
}
