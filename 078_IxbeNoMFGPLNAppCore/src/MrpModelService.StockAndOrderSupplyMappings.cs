/*
 * Builds the SQL script that reinstalls three MRP supply data policies, with FID 40068, 40069 and
 * 40070. Each maps fields of the FSupplyEntity entity of PLN_MRPCALCBILL onto a source document:
 * STK_Inventory, PRD_MO or SUB_SUBREQORDER. Every section first deletes its header, entry and
 * localized rows. It then inserts one header row, one entry row per mapped field and one localized
 * name row for locale 2052. The isGetAll flag chooses the output: when false, each section's text
 * goes into the caller's dictionary under its FID string; when true, all sections build up in one
 * builder that is returned whole. The method only assembles text and makes no database call.
 */
using IxbeNo.MFG.Contracts.PLN;
using System.Collections.Generic;
using System.Text;


namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 产品的核心计算逻辑，计算服务类
    /// </summary>
    public partial class MrpModelService : IMrpModelService
    {
        #region 获取数据策略的字段信息
        /// <summary>
        /// 获取数据策略表中的信息68-70行SQL
        /// </summary>
        /// <param name="dicDataPolicySql"></param>
        private string GetDataPolicyDataSql68To70(ref Dictionary<string, string> dicDataPolicySql,bool isGetAll)
        {
            // One builder is reused for all three sections. Whether it is cleared between sections
            // is the only thing that separates per-policy scripts from the single combined script
            // returned at the end, and it is cleared only when isGetAll is false. AppendLine adds
            // a line break after each statement, and each statement also ends in a semicolon. The
            // result is a multi-statement batch with one statement per line, in the order
            // appended.
            StringBuilder strSql = new StringBuilder();
            // Dictionary key for the inventory section. It has to equal the FID 40068 written into
            // every statement below, just as the literal keys "40069" and "40070" used later match
            // their own sections. If the FID in the SQL were changed without this key, the script
            // would be filed under a key that no longer names the policy it deletes and reinserts.
            string w_mrpModelDataPolicyKey = "40068";
            #region 即时库存
                #region 清理原始数据
                // The header row is deleted before it is inserted again with the same fixed FID. A
                // database that already holds policy 40068 therefore ends up with one header row
                // rather than two. T-SQL allows DELETE without FROM, so this form is accepted. The
                // header insert below leaves FDSTFILTER as a single space, so no row filter is
                // stored for inventory. FDATAPOLICY holds a type name in the .NET "Type, Assembly"
                // form, and the {ts'...'} values use the ODBC timestamp escape syntax.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40068;");
                // Entry rows are cleared by their parent FID, which removes every mapping row of
                // this policy, including any whose FENTRYID is not among those inserted below.
                // Without this step, a rerun would insert fixed FENTRYID values that already
                // exist. The entry rows that follow carry FSEQ 1 to 35. In FMAPTYPE '0' rows,
                // FDSTENTITYKEY and FDSTFIELDKEY name an inventory field. In '1' rows the entity
                // is blank and FDSTFIELDKEY holds a literal instead, for example '99' for
                // FSPriority and '0' for FSSupplyDayId.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40068;");
                #endregion
                #region 脚本方式写入插入数据策略
                /*
                 * MRP_DP_INV_S	C	A	110	2012-05-30 07:19:13	110	2012-10-08 02:37:29		PLN_MRPCALCBILL	FSupplyEntity	STK_Inventory		0	IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.InvDataPolicy,IxbeNo.MFG.PLN.App.MrpModel	FBillHead	1
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40068,N'MRP_DP_INV_S','C','A',110,{ts'2012-05-30  07:19:13'},110,{ts'2012-10-08  02:37:29'},null,null,null,null,'PLN_MRPCALCBILL','FSupplyEntity','STK_Inventory',' ','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.InvDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FBillHead','1') ;");

                /*
                 * MRP_DP_INV_S_1	42203	40068	1	FSupplyEntity	供给数据信息	FSAuxPropId	辅助属性	0	FBillHead	即时库存	FAuxPropId	辅助属性
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42203,40068,1,'FSupplyEntity',N'供给数据信息','FSAuxPropId',N'辅助属性','0','FBillHead',N'即时库存','FAuxPropId',N'辅助属性') ;");

                /*
                 * MRP_DP_INV_S_2	42557	40068	2	FSupplyEntity	供给数据信息	FSBaseQty	单据基本单位数量	0	FBillHead	即时库存	FBaseQty	库存量(基本单位)
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42557,40068,2,'FSupplyEntity',N'供给数据信息','FSBaseQty',N'单据基本单位数量','0','FBillHead',N'即时库存','FBaseQty',N'库存量(基本单位)') ;");

                /*
                 * MRP_DP_INV_S_3	41233	40068	3	FSupplyEntity	供给数据信息	FSBaseSupplyQty	基本单位可用供给数量	0	FBillHead	即时库存	FBaseQty	库存量(基本单位)
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41233,40068,3,'FSupplyEntity',N'供给数据信息','FSBaseSupplyQty',N'基本单位可用供给数量','0','FBillHead',N'即时库存','FBaseQty',N'库存量(基本单位)') ;");

                /*
                 * MRP_DP_INV_S_4	41234	40068	4	FSupplyEntity	供给数据信息	FSBaseTotalQty	基本单位总供给数量	0	FBillHead	即时库存	FBaseQty	库存量(基本单位)
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41234,40068,4,'FSupplyEntity',N'供给数据信息','FSBaseTotalQty',N'基本单位总供给数量','0','FBillHead',N'即时库存','FBaseQty',N'库存量(基本单位)') ;");

                /*
                 * MRP_DP_INV_S_5	42558	40068	5	FSupplyEntity	供给数据信息	FSBaseUnitID	基本计量单位	0	FBillHead	即时库存	FBaseUnitId	基本单位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42558,40068,5,'FSupplyEntity',N'供给数据信息','FSBaseUnitID',N'基本计量单位','0','FBillHead',N'即时库存','FBaseUnitId',N'基本单位') ;");

                /*
                 * MRP_DP_INV_S_6	42559	40068	6	FSupplyEntity	供给数据信息	FSDate	单据业务日期	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42559,40068,6,'FSupplyEntity',N'供给数据信息','FSDate',N'单据业务日期','0',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_7	42560	40068	7	FSupplyEntity	供给数据信息	FSOrgId	单据主业务组织	0	FBillHead	即时库存	FStockOrgId	库存组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42560,40068,7,'FSupplyEntity',N'供给数据信息','FSOrgId',N'单据主业务组织','0','FBillHead',N'即时库存','FStockOrgId',N'库存组织') ;");

                /*
                 * MRP_DP_INV_S_8	42561	40068	8	FSupplyEntity	供给数据信息	FSPlanFinishDate	计划完成日期	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42561,40068,8,'FSupplyEntity',N'供给数据信息','FSPlanFinishDate',N'计划完成日期','0',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_9	42562	40068	9	FSupplyEntity	供给数据信息	FSPlanStartDate	计划开始日期	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42562,40068,9,'FSupplyEntity',N'供给数据信息','FSPlanStartDate',N'计划开始日期','0',' ',N' ',' ',N'由系统维护') ;");
                /*
                 * MRP_DP_INV_S_10	42563	40068	10	FSupplyEntity	供给数据信息	FSRelationEntrySeq	单据分录行号	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42563,40068,10,'FSupplyEntity',N'供给数据信息','FSRelationEntrySeq',N'单据分录行号','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_11	41235	40068	11	FSupplyEntity	供给数据信息	FSSupplyOrgId	供给组织	0	FBillHead	即时库存	FStockOrgId	库存组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41235,40068,11,'FSupplyEntity',N'供给数据信息','FSSupplyOrgId',N'供给组织','0','FBillHead',N'即时库存','FStockOrgId',N'库存组织') ;");

                /*
                 * MRP_DP_INV_S_12	42204	40068	12	FSupplyEntity	供给数据信息	FSBomId	BOM编码	0	FBillHead	即时库存	FBomId	BOM编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42204,40068,12,'FSupplyEntity',N'供给数据信息','FSBomId',N'BOM编码','0','FBillHead',N'即时库存','FBomId',N'BOM编号') ;");

                /*
                 * MRP_DP_INV_S_13	42205	40068	13	FSupplyEntity	供给数据信息	FSComputeId	计算标识	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42205,40068,13,'FSupplyEntity',N'供给数据信息','FSComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_14	41236	40068	14	FSupplyEntity	供给数据信息	FSSupplyDate	供给日期	1	1993-08-08 00:00:00
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41236,40068,14,'FSupplyEntity',N'供给数据信息','FSSupplyDate',N'供给日期','1',' ',N' ','1993-08-08 00:00:00',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_15	41237	40068	15	FSupplyEntity	供给数据信息	FSSupplyDayId	供给日期内码	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41237,40068,15,'FSupplyEntity',N'供给数据信息','FSSupplyDayId',N'供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_16	41238	40068	16	FSupplyEntity	供给数据信息	FSEndDate	最晚供给日期	1	9999-12-30 23:59:59
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41238,40068,16,'FSupplyEntity',N'供给数据信息','FSEndDate',N'最晚供给日期','1',' ',N' ','9999-12-30 23:59:59',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_17	41239	40068	17	FSupplyEntity	供给数据信息	FSEndDayId	最晚供给日期内码	1	9999
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41239,40068,17,'FSupplyEntity',N'供给数据信息','FSEndDayId',N'最晚供给日期内码','1',' ',N' ','9999',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_18	41240	40068	18	FSupplyEntity	供给数据信息	FSExtendControl	扩展信息	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41240,40068,18,'FSupplyEntity',N'供给数据信息','FSExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_19	42206	40068	19	FSupplyEntity	供给数据信息	FSLot	批号	0	FBillHead	即时库存	FLot	批号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42206,40068,19,'FSupplyEntity',N'供给数据信息','FSLot',N'批号','0','FBillHead',N'即时库存','FLot',N'批号') ;");

                /*
                 * MRP_DP_INV_S_20	41241	40068	20	FSupplyEntity	供给数据信息	FSMaterialId	物料代码	0	FBillHead	即时库存	FMaterialId	物料编码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41241,40068,20,'FSupplyEntity',N'供给数据信息','FSMaterialId',N'物料代码','0','FBillHead',N'即时库存','FMaterialId',N'物料编码') ;");

                /*
                 * MRP_DP_INV_S_21	42207	40068	21	FSupplyEntity	供给数据信息	FSMtoNo	计划跟踪号	0	FBillHead	即时库存	FMtoNo	计划跟踪号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42207,40068,21,'FSupplyEntity',N'供给数据信息','FSMtoNo',N'计划跟踪号','0','FBillHead',N'即时库存','FMtoNo',N'计划跟踪号') ;");

                /*
                 * MRP_DP_INV_S_22	41242	40068	22	FSupplyEntity	供给数据信息	FSPriority	优先级	1	99
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41242,40068,22,'FSupplyEntity',N'供给数据信息','FSPriority',N'优先级','1',' ',N' ','99',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_23	42208	40068	23	FSupplyEntity	供给数据信息	FSProjectNo	项目号	0	FBillHead	即时库存	FProjectNo	项目编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42208,40068,23,'FSupplyEntity',N'供给数据信息','FSProjectNo',N'项目号','0','FBillHead',N'即时库存','FProjectNo',N'项目编号') ;");
                /*
                 * MRP_DP_INV_S_24	42209	40068	24	FSupplyEntity	供给数据信息	FSQty	可用供给数量	0	FBillHead	即时库存	FQty	库存量(主单位)
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42209,40068,24,'FSupplyEntity',N'供给数据信息','FSQty',N'可用供给数量','0','FBillHead',N'即时库存','FQty',N'库存量(主单位)') ;");

                /*
                 * MRP_DP_INV_S_25	41243	40068	25	FSupplyEntity	供给数据信息	FSRelationBillNo	单据编号	1
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41243,40068,25,'FSupplyEntity',N'供给数据信息','FSRelationBillNo',N'单据编号','1',' ',N' ',' ',N' ') ;");

                /*
                 * MRP_DP_INV_S_26	41244	40068	26	FSupplyEntity	供给数据信息	FSRelationEntryId	单据分录内码	1
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41244,40068,26,'FSupplyEntity',N'供给数据信息','FSRelationEntryId',N'单据分录内码','1',' ',N' ',' ',N' ') ;");

                /*
                 * MRP_DP_INV_S_27	41245	40068	27	FSupplyEntity	供给数据信息	FSRelationFormId	单据	0	FBillHead	即时库存	FOBJECTTYPEID	即时库存表单标识
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41245,40068,27,'FSupplyEntity',N'供给数据信息','FSRelationFormId',N'单据','0','FBillHead',N'即时库存','FOBJECTTYPEID',N'即时库存表单标识') ;");

                /*
                 * MRP_DP_INV_S_28	41246	40068	28	FSupplyEntity	供给数据信息	FSRelationInterId	单据内码	0	FBillHead	即时库存	FID	即时库存内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41246,40068,28,'FSupplyEntity',N'供给数据信息','FSRelationInterId',N'单据内码','0','FBillHead',N'即时库存','FID',N'即时库存内码') ;");

                /*
                 * MRP_DP_INV_S_29	41247	40068	29	FSupplyEntity	供给数据信息	FSStartDate	最早供给日期	1	1993-08-08 00:00:00
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41247,40068,29,'FSupplyEntity',N'供给数据信息','FSStartDate',N'最早供给日期','1',' ',N' ','1993-08-08 00:00:00',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_30	41248	40068	30	FSupplyEntity	供给数据信息	FSStartDayId	最早供给日期内码	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41248,40068,30,'FSupplyEntity',N'供给数据信息','FSStartDayId',N'最早供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_31	42210	40068	31	FSupplyEntity	供给数据信息	FSStockId	仓库	0	FBillHead	即时库存	FStockId	仓库编码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42210,40068,31,'FSupplyEntity',N'供给数据信息','FSStockId',N'仓库','0','FBillHead',N'即时库存','FStockId',N'仓库编码') ;");

                /*
                 * MRP_DP_INV_S_32	42211	40068	32	FSupplyEntity	供给数据信息	FSStockLocId	仓位	0	FBillHead	即时库存	FStockLocId	仓位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42211,40068,32,'FSupplyEntity',N'供给数据信息','FSStockLocId',N'仓位','0','FBillHead',N'即时库存','FStockLocId',N'仓位') ;");

                /*
                 * MRP_DP_INV_S_33	42564	40068	33	FSupplyEntity	供给数据信息	FSSUPPLYQty	可用供给数量	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42564,40068,33,'FSupplyEntity',N'供给数据信息','FSSUPPLYQty',N'可用供给数量','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_INV_S_34	42212	40068	34	FSupplyEntity	供给数据信息	FSTotalQty	总供给数量	0	FBillHead	即时库存	FQty	库存量(主单位)
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42212,40068,34,'FSupplyEntity',N'供给数据信息','FSTotalQty',N'总供给数量','0','FBillHead',N'即时库存','FQty',N'库存量(主单位)') ;");

                /*
                 * MRP_DP_INV_S_35	42213	40068	35	FSupplyEntity	供给数据信息	FSUnitId	计量单位	0	FBillHead	即时库存	FStockUnitId	库存主单位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42213,40068,35,'FSupplyEntity',N'供给数据信息','FSUnitId',N'计量单位','0','FBillHead',N'即时库存','FStockUnitId',N'库存主单位') ;");
                #endregion

            #region 多语言映射
                #region 清理原始数据
                // Only the locale 2052 row for this FID is removed, so localized rows for other
                // locales of policy 40068 stay in place and are not rewritten by this script. The
                // single insert that follows writes FPKID 40091 with the name and description of
                // the inventory mapping. Its N'' literals keep that text as Unicode strings in the
                // statement.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40068 AND FLOCALEID=2052;");
                #endregion
                #region  脚本方式写入插入数据策略
                /*
                 * MRP_DP_INV_S	40091	40068	2052	N'MRP供给模型字段映射(即时库存)'	N'即时库存字段到MRP计算模型之供给模型的字段映射'
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40091,40068,2052,N'MRP供给模型字段映射(即时库存)',N'即时库存字段到MRP计算模型之供给模型的字段映射') ;");
                #endregion
            #endregion
            // This is where the two output modes split for the inventory section. With isGetAll
            // false, the 40 statements appended so far become the dictionary value for "40068":
            // two deletes, the header insert, 35 entry inserts, and the localized delete and
            // insert. With isGetAll true, this block is skipped, and the production order
            // statements are appended after them in the same builder.
            if (!isGetAll)
            {
                // Dictionary.Add throws ArgumentException when the key is already present. The
                // caller's dictionary must therefore not yet hold "40068", "40069" or "40070" when
                // isGetAll is false. A null dictionary fails here with NullReferenceException,
                // while the isGetAll true path never touches the parameter. The method only calls
                // Add and never assigns the parameter, so every entry added is visible to the
                // caller through the same dictionary object.
                dicDataPolicySql.Add(w_mrpModelDataPolicyKey, strSql.ToString());
                // Clearing is what limits the next dictionary value to policy 40069. Without it,
                // the "40069" entry would also contain every inventory statement. Running all
                // three dictionary values would then delete and reinsert policy 40068 more than
                // once.
                strSql.Clear();
            }
            #endregion
            #region 生产订单
                #region 清理原始数据
                // Production order section, FID 40069. Its header's FDSTFILTER keeps only source
                // rows with FStatus above '1' and below '5' and with FReqType '1'. Inside the SQL
                // literal the quotes are doubled, so the stored filter text contains single
                // quotes. The header names FTreeEntity as the destination control entity, and the
                // mappings below read from both FTreeEntity (detail) and FBillHead (header).
                strSql.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40069;");
                // Entry rows below run FSEQ 1 to 38. This section adds FMAPTYPE '2' rows, in which
                // FDSTFIELDKEY holds an arithmetic expression over order fields instead of one
                // field name. FSBaseSupplyQty is
                // FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty. For example,
                // 100 base units of yield with 60 qualified, 5 failed and 5 scrapped already put
                // in stock gives 100-60-5-5 = 30. FSTotalQty applies the same shape to the
                // non-base fields. FSPriority is the literal '90' here, against '99' for
                // inventory.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40069;");
                #endregion
                #region 脚本方式写入插入数据策略
                /*
                 * MRP_DP_MO_S	C	A	110	2012-08-21 01:27:28	110	2012-11-14 15:53:42		PLN_MRPCALCBILL	FSupplyEntity	PRD_MO	FStatus>'1' and FStatus<'5' and FReqType='1'	0	IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.MODataPolicy,IxbeNo.MFG.PLN.App.MrpModel	FTreeEntity	1
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40069,N'MRP_DP_MO_S','C','A',110,{ts'2012-08-21  01:27:28'},110,{ts'2012-11-14  15:53:42'},null,null,null,null,'PLN_MRPCALCBILL','FSupplyEntity','PRD_MO','FStatus>''1'' and FStatus<''5'' and FReqType=''1''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.MODataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FTreeEntity','1') ;");

                /*
                 * MRP_DP_MO_S_36	42214	40069	1	FSupplyEntity	供给数据信息	FSAuxPropId	辅助属性	0	FTreeEntity	明细	FAuxPropId	辅助属性
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42214,40069,1,'FSupplyEntity',N'供给数据信息','FSAuxPropId',N'辅助属性','0','FTreeEntity',N'明细','FAuxPropId',N'辅助属性') ;");

                /*
                 * MRP_DP_MO_S_37	42549	40069	2	FSupplyEntity	供给数据信息	FSBaseQty	单据基本单位数量	0	FTreeEntity	明细	FBaseUnitQty	基本单位成品数量
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42549,40069,2,'FSupplyEntity',N'供给数据信息','FSBaseQty',N'单据基本单位数量','0','FTreeEntity',N'明细','FBaseUnitQty',N'基本单位成品数量') ;");

                /*
                 * MRP_DP_MO_S_38	41417	40069	3	FSupplyEntity	供给数据信息	FSBaseSupplyQty	基本单位可用供给数量	2	0		FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41417,40069,3,'FSupplyEntity',N'供给数据信息','FSBaseSupplyQty',N'基本单位可用供给数量','2',' ',N' ','FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty',N'基本单位成品数量-基本单位合格品入库数量-基本单位不合格品入库数量-基本单位报废品入库数量') ;");

                /*
                 * MRP_DP_MO_S_39	41418	40069	4	FSupplyEntity	供给数据信息	FSBaseTotalQty	基本单位总供给数量	2	0		FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41418,40069,4,'FSupplyEntity',N'供给数据信息','FSBaseTotalQty',N'基本单位总供给数量','2',' ',N' ','FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty',N'基本单位成品数量-基本单位合格品入库数量-基本单位不合格品入库数量-基本单位报废品入库数量') ;");

                /*
                 * MRP_DP_MO_S_40	42550	40069	5	FSupplyEntity	供给数据信息	FSBaseUnitID	基本计量单位	0	FTreeEntity	明细	FBaseUnitId	基本单位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42550,40069,5,'FSupplyEntity',N'供给数据信息','FSBaseUnitID',N'基本计量单位','0','FTreeEntity',N'明细','FBaseUnitId',N'基本单位') ;");

                /*
                 * MRP_DP_MO_S_41	42551	40069	6	FSupplyEntity	供给数据信息	FSDate	单据业务日期	0	FBillHead	单据头	FDate	单据日期
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42551,40069,6,'FSupplyEntity',N'供给数据信息','FSDate',N'单据业务日期','0','FBillHead',N'单据头','FDate',N'单据日期') ;");

                /*
                 * MRP_DP_MO_S_42	42552	40069	7	FSupplyEntity	供给数据信息	FSOrgId	单据主业务组织	0	FBillHead	单据头	FPrdOrgId	生产组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42552,40069,7,'FSupplyEntity',N'供给数据信息','FSOrgId',N'单据主业务组织','0','FBillHead',N'单据头','FPrdOrgId',N'生产组织') ;");

                /*
                 * MRP_DP_MO_S_43	42553	40069	8	FSupplyEntity	供给数据信息	FSPlanFinishDate	计划完成日期	0	FTreeEntity	明细	FPlanFinishDate	计划完工时间
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42553,40069,8,'FSupplyEntity',N'供给数据信息','FSPlanFinishDate',N'计划完成日期','0','FTreeEntity',N'明细','FPlanFinishDate',N'计划完工时间') ;");

                /*
                 * MRP_DP_MO_S_44	42554	40069	9	FSupplyEntity	供给数据信息	FSPlanStartDate	计划开始日期	0	FTreeEntity	明细	FPlanStartDate	计划开工时间
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42554,40069,9,'FSupplyEntity',N'供给数据信息','FSPlanStartDate',N'计划开始日期','0','FTreeEntity',N'明细','FPlanStartDate',N'计划开工时间') ;");

                /*
                 * MRP_DP_MO_S_45	42828	40069	10	FSupplyEntity	供给数据信息	FSRelationBillTypeId	供应单据类型	0	FBillHead	单据头	FBillType	单据类型
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42828,40069,10,'FSupplyEntity',N'供给数据信息','FSRelationBillTypeId',N'供应单据类型','0','FBillHead',N'单据头','FBillType',N'单据类型') ;");

                /*
                 * MRP_DP_MO_S_46	42555	40069	11	FSupplyEntity	供给数据信息	FSRelationEntrySeq	单据分录行号	0	FTreeEntity	明细	FTreeEntity_FSeq	明细内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42555,40069,11,'FSupplyEntity',N'供给数据信息','FSRelationEntrySeq',N'单据分录行号','0','FTreeEntity',N'明细','FTreeEntity_FSeq',N'明细内码') ;");

                /*
                 * MRP_DP_MO_S_47	41419	40069	12	FSupplyEntity	供给数据信息	FSSupplyOrgId	供给组织	0	FBillHead	单据头	FPrdOrgId	生产组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41419,40069,12,'FSupplyEntity',N'供给数据信息','FSSupplyOrgId',N'供给组织','0','FBillHead',N'单据头','FPrdOrgId',N'生产组织') ;");

                /*
                 * MRP_DP_MO_S_48	42215	40069	13	FSupplyEntity	供给数据信息	FSBomId	BOM编码	0	FTreeEntity	明细	FBomId	BOM编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42215,40069,13,'FSupplyEntity',N'供给数据信息','FSBomId',N'BOM编码','0','FTreeEntity',N'明细','FBomId',N'BOM编号') ;");

                /*
                 * MRP_DP_MO_S_49	42216	40069	14	FSupplyEntity	供给数据信息	FSComputeId	计算标识	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42216,40069,14,'FSupplyEntity',N'供给数据信息','FSComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_50	41420	40069	15	FSupplyEntity	供给数据信息	FSSupplyDate	供给日期	0	FTreeEntity	明细	FPlanFinishDate	计划完工时间
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41420,40069,15,'FSupplyEntity',N'供给数据信息','FSSupplyDate',N'供给日期','0','FTreeEntity',N'明细','FPlanFinishDate',N'计划完工时间') ;");

                /*
                 * MRP_DP_MO_S_51	41421	40069	16	FSupplyEntity	供给数据信息	FSSupplyDayId	供给日期内码	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41421,40069,16,'FSupplyEntity',N'供给数据信息','FSSupplyDayId',N'供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_52	41422	40069	17	FSupplyEntity	供给数据信息	FSEndDate	最晚供给日期	1		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41422,40069,17,'FSupplyEntity',N'供给数据信息','FSEndDate',N'最晚供给日期','1',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_53	41423	40069	18	FSupplyEntity	供给数据信息	FSEndDayId	最晚供给日期内码	1	0	由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41423,40069,18,'FSupplyEntity',N'供给数据信息','FSEndDayId',N'最晚供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_54	41424	40069	19	FSupplyEntity	供给数据信息	FSExtendControl	扩展信息	1	0	由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41424,40069,19,'FSupplyEntity',N'供给数据信息','FSExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_55	42217	40069	20	FSupplyEntity	供给数据信息	FSLot	批号	0	FTreeEntity	明细	FLot	批号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42217,40069,20,'FSupplyEntity',N'供给数据信息','FSLot',N'批号','0','FTreeEntity',N'明细','FLot',N'批号') ;");

                /*
                 * MRP_DP_MO_S_56	41425	40069	21	FSupplyEntity	供给数据信息	FSMaterialId	物料代码	0	FTreeEntity	明细	FMaterialId	物料编码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41425,40069,21,'FSupplyEntity',N'供给数据信息','FSMaterialId',N'物料代码','0','FTreeEntity',N'明细','FMaterialId',N'物料编码') ;");

                /*
                 * MRP_DP_MO_S_57	42218	40069	22	FSupplyEntity	供给数据信息	FSMtoNo	计划跟踪号	0	FTreeEntity	明细	FMTONO	计划跟踪号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42218,40069,22,'FSupplyEntity',N'供给数据信息','FSMtoNo',N'计划跟踪号','0','FTreeEntity',N'明细','FMTONO',N'计划跟踪号') ;");

                /*
                 * MRP_DP_MO_S_58	41426	40069	23	FSupplyEntity	供给数据信息	FSPriority	优先级	1	90		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41426,40069,23,'FSupplyEntity',N'供给数据信息','FSPriority',N'优先级','1',' ',N' ','90',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_59	42219	40069	24	FSupplyEntity	供给数据信息	FSProjectNo	项目号	0	FTreeEntity	明细	FProjectNo	项目编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42219,40069,24,'FSupplyEntity',N'供给数据信息','FSProjectNo',N'项目号','0','FTreeEntity',N'明细','FProjectNo',N'项目编号') ;");

                /*
                 * MRP_DP_MO_S_60	42220	40069	25	FSupplyEntity	供给数据信息	FSQty	单据单位数量	0	FTreeEntity	明细	FQty	数量
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42220,40069,25,'FSupplyEntity',N'供给数据信息','FSQty',N'单据单位数量','0','FTreeEntity',N'明细','FQty',N'数量') ;");

                /*
                 * MRP_DP_MO_S_61	41427	40069	26	FSupplyEntity	供给数据信息	FSRelationBillNo	单据编号	0	FBillHead	单据头	FBillNo	单据编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41427,40069,26,'FSupplyEntity',N'供给数据信息','FSRelationBillNo',N'单据编号','0','FBillHead',N'单据头','FBillNo',N'单据编号') ;");

                /*
                 * MRP_DP_MO_S_62	41428	40069	27	FSupplyEntity	供给数据信息	FSRelationEntryId	单据分录内码	0	FTreeEntity	明细	FTreeEntity_FEntryId	明细内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41428,40069,27,'FSupplyEntity',N'供给数据信息','FSRelationEntryId',N'单据分录内码','0','FTreeEntity',N'明细','FTreeEntity_FEntryId',N'明细内码') ;");

                /*
                 * MRP_DP_MO_S_63	41429	40069	28	FSupplyEntity	供给数据信息	FSRelationFormId	单据	0	FBillHead	单据头	FFORMID	生产订单表单标识
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41429,40069,28,'FSupplyEntity',N'供给数据信息','FSRelationFormId',N'单据','0','FBillHead',N'单据头','FFORMID',N'生产订单表单标识') ;");

                /*
                 * MRP_DP_MO_S_64	41430	40069	29	FSupplyEntity	供给数据信息	FSRelationInterId	单据内码	0	FBillHead	单据头	FID	单据头内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41430,40069,29,'FSupplyEntity',N'供给数据信息','FSRelationInterId',N'单据内码','0','FBillHead',N'单据头','FID',N'单据头内码') ;");

                /*
                 * MRP_DP_MO_S_65	41431	40069	30	FSupplyEntity	供给数据信息	FSStartDate	最早供给日期	1		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41431,40069,30,'FSupplyEntity',N'供给数据信息','FSStartDate',N'最早供给日期','1',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_66	41432	40069	31	FSupplyEntity	供给数据信息	FSStartDayId	最早供给日期内码	1	0	由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41432,40069,31,'FSupplyEntity',N'供给数据信息','FSStartDayId',N'最早供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_67	42221	40069	32	FSupplyEntity	供给数据信息	FSStockId	仓库	0	FTreeEntity	明细	FStockId	仓库
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42221,40069,32,'FSupplyEntity',N'供给数据信息','FSStockId',N'仓库','0','FTreeEntity',N'明细','FStockId',N'仓库') ;");

                /*
                 * MRP_DP_MO_S_68	42222	40069	33	FSupplyEntity	供给数据信息	FSStockLocId	仓位	0	FTreeEntity	明细	FStockLocId	仓位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42222,40069,33,'FSupplyEntity',N'供给数据信息','FSStockLocId',N'仓位','0','FTreeEntity',N'明细','FStockLocId',N'仓位') ;");

                /*
                 * MRP_DP_MO_S_69	42556	40069	34	FSupplyEntity	供给数据信息	FSSUPPLYQty	可用供给数量	1	0
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42556,40069,34,'FSupplyEntity',N'供给数据信息','FSSUPPLYQty',N'可用供给数量','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_MO_S_70	42223	40069	35	FSupplyEntity	供给数据信息	FSTotalQty	总供给数量	2		FYieldQty-FStockInQuaAuxQty-FStockInFailAuxQty-FStockInScrapQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42223,40069,35,'FSupplyEntity',N'供给数据信息','FSTotalQty',N'总供给数量','2',' ',N' ','FYieldQty-FStockInQuaAuxQty-FStockInFailAuxQty-FStockInScrapQty',N'成品数量-合格品入库数量-不合格品入库数量-报废品入库数量') ;");

                /*
                 * MRP_DP_MO_S_71	42224	40069	36	FSupplyEntity	供给数据信息	FSUnitId	计量单位	0	FTreeEntity	明细	FUnitId	单位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42224,40069,36,'FSupplyEntity',N'供给数据信息','FSUnitId',N'计量单位','0','FTreeEntity',N'明细','FUnitId',N'单位') ;");
                /*
                 * MRP_DP_MO_S_72	43031	40069	37	FSupplyEntity	供给数据信息	FSYieldRate	计量单位	0	FTreeEntity	明细	FYieldRate	成品率
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (43031,40069,37,'FSupplyEntity',N'供给数据信息','FSYieldRate',N'计量单位','0','FTreeEntity',N'明细','FYieldRate',N'成品率') ;");

                /*
                 * MRP_DP_MO_S_73	40776	40069	38	FSupplyEntity	供给数据信息	FSInStockOrgId	入库组织	0	FTreeEntity	明细	FStockInOrgId	入库组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (40776,40069,38,'FSupplyEntity',N'供给数据信息','FSInStockOrgId',N'入库组织','0','FTreeEntity',N'明细','FStockInOrgId',N'入库组织') ;");
                #endregion
            #region 多语言映射
                #region 清理原始数据
                // This repeats the inventory section's locale-limited cleanup for FID 40069, and
                // the insert that follows uses FPKID 40104. Putting the delete first means a rerun
                // does not write FPKID 40104 a second time. It also leaves localized rows for
                // other locales of this policy as they were.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40069 AND FLOCALEID=2052;");
                #endregion
                #region 脚本方式写入插入数据策略
                /*
                 * MRP_DP_MO_S	40104	40069	2052	N'MRP供给模型字段映射(生产订单)'	N'生产订单(需求类型为相关)到MRP计算模型之供给模型的字段映射'
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40104,40069,2052,N'MRP供给模型字段映射(生产订单)',N'生产订单(需求类型为相关)到MRP计算模型之供给模型的字段映射') ;");
                #endregion
            #endregion
            // With isGetAll false, the builder now holds only the 43 production order statements,
            // because it was emptied after the inventory block: two deletes, the header, 38
            // entries, and the localized delete and insert. With isGetAll true, it holds the 40
            // inventory statements followed by these 43, and this block is skipped.
            if (!isGetAll)
            {
                // The key is written as a literal rather than a variable, so it has to be kept
                // equal to the FID 40069 used in the statements by hand. Reusing one dictionary
                // for a second call with isGetAll false makes the first Add for "40068" throw,
                // before this line is reached, because Dictionary.Add rejects duplicate keys.
                dicDataPolicySql.Add("40069", strSql.ToString());
                // Empties the builder so the subcontract section starts from nothing and the
                // "40070" value holds only its own statements.
                strSql.Clear();
            }
            #endregion
            #region 委外订单
                #region 清理原始数据
                // Subcontract order section, FID 40070, reading SUB_SUBREQORDER. Its filter keeps
                // FStatus above '1' and below '5' but has no FReqType condition, unlike the
                // production order filter. The 38 mapping rows follow the same field list and FSEQ
                // order as the production order section. They differ in destination spellings
                // (FAuxPropID, FStockID, FStockLOCID, FUnitID), in the organisation field
                // FSubOrgId, and in the quantity expressions.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40070;");
                // Quantity rows here are FMAPTYPE '2' expressions of yield less purchased
                // quantity. FSBaseSupplyQty and FSBaseTotalQty use FBaseYieldQty-FBasePurSelQty,
                // while FSSUPPLYQty and FSTotalQty use FYieldQty-FPurQty. A line with yield 50 and
                // 20 already purchased gives 50-20 = 30. FSSUPPLYQty is an expression here,
                // whereas in the other two sections it is the literal '0'. FSPriority is '80',
                // below production orders at '90' and inventory at '99'.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40070;");
                #endregion
                #region 脚本方式写入插入数据策略
                /*
                 * MRP_DP_Subcon_S	C	A	110	2012-08-21 04:36:45	110	2012-11-14 15:58:19		PLN_MRPCALCBILL	FSupplyEntity	SUB_SUBREQORDER	FStatus>'1' and FStatus<'5'	0	IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.SubconDataPolicy,IxbeNo.MFG.PLN.App.MrpModel	FTreeEntity	1
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40070,N'MRP_DP_Subcon_S','C','A',110,{ts'2012-08-21  04:36:45'},110,{ts'2012-11-14  15:58:19'},null,null,null,null,'PLN_MRPCALCBILL','FSupplyEntity','SUB_SUBREQORDER','FStatus>''1'' and FStatus<''5''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.SubconDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FTreeEntity','1') ;");

                /*
                 * MRP_DP_Subcon_S_74	42225	40070	1	FSupplyEntity	供给数据信息	FSAuxPropId	辅助属性	0	FTreeEntity	明细	FAuxPropID	辅助属性
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42225,40070,1,'FSupplyEntity',N'供给数据信息','FSAuxPropId',N'辅助属性','0','FTreeEntity',N'明细','FAuxPropID',N'辅助属性') ;");

                /*
                 * MRP_DP_Subcon_S_75	42541	40070	2	FSupplyEntity	供给数据信息	FSBaseQty	单据基本单位数量	0	FTreeEntity	明细	FBaseUnitQty	基本单位数量
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42541,40070,2,'FSupplyEntity',N'供给数据信息','FSBaseQty',N'单据基本单位数量','0','FTreeEntity',N'明细','FBaseUnitQty',N'基本单位数量') ;");

                /*
                 * MRP_DP_Subcon_S_76	41561	40070	3	FSupplyEntity	供给数据信息	FSBaseSupplyQty	基本单位可用供给数量	2		FBaseYieldQty-FBasePurSelQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41561,40070,3,'FSupplyEntity',N'供给数据信息','FSBaseSupplyQty',N'基本单位可用供给数量','2',' ',N' ','FBaseYieldQty-FBasePurSelQty',N'基本单位成品数量-基本单位采购选单数量') ;");

                /*
                 * MRP_DP_Subcon_S_77	41562	40070	4	FSupplyEntity	供给数据信息	FSBaseTotalQty	基本单位总供给数量	2		FBaseYieldQty-FBasePurSelQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41562,40070,4,'FSupplyEntity',N'供给数据信息','FSBaseTotalQty',N'基本单位总供给数量','2',' ',N' ','FBaseYieldQty-FBasePurSelQty',N'基本单位成品数量-基本单位采购选单数量') ;");

                /*
                 * MRP_DP_Subcon_S_78	42542	40070	5	FSupplyEntity	供给数据信息	FSBaseUnitID	基本计量单位	0	FTreeEntity	明细	FBaseUnitId	基本单位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42542,40070,5,'FSupplyEntity',N'供给数据信息','FSBaseUnitID',N'基本计量单位','0','FTreeEntity',N'明细','FBaseUnitId',N'基本单位') ;");

                /*
                 * MRP_DP_Subcon_S_79	42543	40070	6	FSupplyEntity	供给数据信息	FSDate	单据业务日期	0	FBillHead	单据头	FDATE	单据日期
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42543,40070,6,'FSupplyEntity',N'供给数据信息','FSDate',N'单据业务日期','0','FBillHead',N'单据头','FDATE',N'单据日期') ;");

                /*
                 * MRP_DP_Subcon_S_80	42544	40070	7	FSupplyEntity	供给数据信息	FSOrgId	单据主业务组织	0	FBillHead	单据头	FSubOrgId	委外组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42544,40070,7,'FSupplyEntity',N'供给数据信息','FSOrgId',N'单据主业务组织','0','FBillHead',N'单据头','FSubOrgId',N'委外组织') ;");

                /*
                 * MRP_DP_Subcon_S_81	42545	40070	8	FSupplyEntity	供给数据信息	FSPlanFinishDate	计划完成日期	0	FTreeEntity	明细	FPlanFinishDate	计划完工时间
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42545,40070,8,'FSupplyEntity',N'供给数据信息','FSPlanFinishDate',N'计划完成日期','0','FTreeEntity',N'明细','FPlanFinishDate',N'计划完工时间') ;");

                /*
                 * MRP_DP_Subcon_S_82	42546	40070	9	FSupplyEntity	供给数据信息	FSPlanStartDate	计划开始日期	0	FTreeEntity	明细	FPlanStartDate	计划开工时间
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42546,40070,9,'FSupplyEntity',N'供给数据信息','FSPlanStartDate',N'计划开始日期','0','FTreeEntity',N'明细','FPlanStartDate',N'计划开工时间') ;");

                /*
                 * MRP_DP_Subcon_S_83	42829	40070	10	FSupplyEntity	供给数据信息	FSRelationBillTypeId	供应单据类型	0	FBillHead	单据头	FBillType	单据类型
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42829,40070,10,'FSupplyEntity',N'供给数据信息','FSRelationBillTypeId',N'供应单据类型','0','FBillHead',N'单据头','FBillType',N'单据类型') ;");

                /*
                 * MRP_DP_Subcon_S_84	42547	40070	11	FSupplyEntity	供给数据信息	FSRelationEntrySeq	单据分录行号	0	FTreeEntity	明细	FTreeEntity_FSeq	明细内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42547,40070,11,'FSupplyEntity',N'供给数据信息','FSRelationEntrySeq',N'单据分录行号','0','FTreeEntity',N'明细','FTreeEntity_FSeq',N'明细内码') ;");

                /*
                 * MRP_DP_Subcon_S_85	41563	40070	12	FSupplyEntity	供给数据信息	FSSupplyOrgId	供给组织	0	FBillHead	单据头	FSubOrgId	委外组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41563,40070,12,'FSupplyEntity',N'供给数据信息','FSSupplyOrgId',N'供给组织','0','FBillHead',N'单据头','FSubOrgId',N'委外组织') ;");

                /*
                 * MRP_DP_Subcon_S_86	42226	40070	13	FSupplyEntity	供给数据信息	FSBomId	BOM编码	0	FTreeEntity	明细	FBomId	BOM编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42226,40070,13,'FSupplyEntity',N'供给数据信息','FSBomId',N'BOM编码','0','FTreeEntity',N'明细','FBomId',N'BOM编号') ;");

                /*
                 * MRP_DP_Subcon_S_87	42227	40070	14	FSupplyEntity	供给数据信息	FSComputeId	计算标识	0		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42227,40070,14,'FSupplyEntity',N'供给数据信息','FSComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_88	41564	40070	15	FSupplyEntity	供给数据信息	FSSupplyDate	供给日期	0	FTreeEntity	明细	FPlanFinishDate	计划完工时间
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41564,40070,15,'FSupplyEntity',N'供给数据信息','FSSupplyDate',N'供给日期','0','FTreeEntity',N'明细','FPlanFinishDate',N'计划完工时间') ;");

                /*
                 * MRP_DP_Subcon_S_89	41565	40070	16	FSupplyEntity	供给数据信息	FSSupplyDayId	供给日期内码	1	0		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41565,40070,16,'FSupplyEntity',N'供给数据信息','FSSupplyDayId',N'供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_90	41566	40070	17	FSupplyEntity	供给数据信息	FSEndDate	最晚供给日期	1		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41566,40070,17,'FSupplyEntity',N'供给数据信息','FSEndDate',N'最晚供给日期','1',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_91	41567	40070	18	FSupplyEntity	供给数据信息	FSEndDayId	最晚供给日期内码	1	0	由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41567,40070,18,'FSupplyEntity',N'供给数据信息','FSEndDayId',N'最晚供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_92	41568	40070	19	FSupplyEntity	供给数据信息	FSExtendControl	扩展信息	1	0	由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41568,40070,19,'FSupplyEntity',N'供给数据信息','FSExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_93	42228	40070	20	FSupplyEntity	供给数据信息	FSLot	批号	0	FTreeEntity	明细	FLot	批号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42228,40070,20,'FSupplyEntity',N'供给数据信息','FSLot',N'批号','0','FTreeEntity',N'明细','FLot',N'批号') ;");

                /*
                 * MRP_DP_Subcon_S_94	41569	40070	21	FSupplyEntity	供给数据信息	FSMaterialId	物料代码	0	FTreeEntity	明细	FMaterialId	物料编码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41569,40070,21,'FSupplyEntity',N'供给数据信息','FSMaterialId',N'物料代码','0','FTreeEntity',N'明细','FMaterialId',N'物料编码') ;");
                /*
                 * MRP_DP_Subcon_S_95	42229	40070	22	FSupplyEntity	供给数据信息	FSMtoNo	计划跟踪号	0	FTreeEntity	明细	FMTONO	计划跟踪号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42229,40070,22,'FSupplyEntity',N'供给数据信息','FSMtoNo',N'计划跟踪号','0','FTreeEntity',N'明细','FMTONO',N'计划跟踪号') ;");

                /*
                 * MRP_DP_Subcon_S_96	41570	40070	23	FSupplyEntity	供给数据信息	FSPriority	优先级	1	80		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41570,40070,23,'FSupplyEntity',N'供给数据信息','FSPriority',N'优先级','1',' ',N' ','80',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_97	42230	40070	24	FSupplyEntity	供给数据信息	FSProjectNo	项目号	0	FTreeEntity	明细	FProjectNo	项目编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42230,40070,24,'FSupplyEntity',N'供给数据信息','FSProjectNo',N'项目号','0','FTreeEntity',N'明细','FProjectNo',N'项目编号') ;");

                /*
                 * MRP_DP_Subcon_S_98	42231	40070	25	FSupplyEntity	供给数据信息	FSQty	单据单位数量	0	FTreeEntity	明细	FQty	数量
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42231,40070,25,'FSupplyEntity',N'供给数据信息','FSQty',N'单据单位数量','0','FTreeEntity',N'明细','FQty',N'数量') ;");

                /*
                 * MRP_DP_Subcon_S_99	41571	40070	26	FSupplyEntity	供给数据信息	FSRelationBillNo	单据编号	0	FBillHead	单据头	FBillNo	单据编号
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41571,40070,26,'FSupplyEntity',N'供给数据信息','FSRelationBillNo',N'单据编号','0','FBillHead',N'单据头','FBillNo',N'单据编号') ;");

                /*
                 * MRP_DP_Subcon_S_100	41572	40070	27	FSupplyEntity	供给数据信息	FSRelationEntryId	单据分录内码	0	FTreeEntity	明细	FTreeEntity_FEntryId	明细内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41572,40070,27,'FSupplyEntity',N'供给数据信息','FSRelationEntryId',N'单据分录内码','0','FTreeEntity',N'明细','FTreeEntity_FEntryId',N'明细内码') ;");

                /*
                 * MRP_DP_Subcon_S_101	41573	40070	28	FSupplyEntity	供给数据信息	FSRelationFormId	单据	0	FBillHead	单据头	FFORMID	委外订单表单标识
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41573,40070,28,'FSupplyEntity',N'供给数据信息','FSRelationFormId',N'单据','0','FBillHead',N'单据头','FFORMID',N'委外订单表单标识') ;");

                /*
                 * MRP_DP_Subcon_S_102	41574	40070	29	FSupplyEntity	供给数据信息	FSRelationInterId	单据内码	0	FBillHead	单据头	FID	单据头内码
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41574,40070,29,'FSupplyEntity',N'供给数据信息','FSRelationInterId',N'单据内码','0','FBillHead',N'单据头','FID',N'单据头内码') ;");

                /*
                 * MRP_DP_Subcon_S_103	41575	40070	30	FSupplyEntity	供给数据信息	FSStartDate	最早供给日期	1		由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41575,40070,30,'FSupplyEntity',N'供给数据信息','FSStartDate',N'最早供给日期','1',' ',N' ',' ',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_104	41576	40070	31	FSupplyEntity	供给数据信息	FSStartDayId	最早供给日期内码	1	0	由系统维护
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41576,40070,31,'FSupplyEntity',N'供给数据信息','FSStartDayId',N'最早供给日期内码','1',' ',N' ','0',N'由系统维护') ;");

                /*
                 * MRP_DP_Subcon_S_105	42232	40070	32	FSupplyEntity	供给数据信息	FSStockId	仓库	0	FTreeEntity	明细	FStockID	仓库
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42232,40070,32,'FSupplyEntity',N'供给数据信息','FSStockId',N'仓库','0','FTreeEntity',N'明细','FStockID',N'仓库') ;");

                /*
                 * MRP_DP_Subcon_S_106	42233	40070	33	FSupplyEntity	供给数据信息	FSStockLocId	仓位	0	FTreeEntity	明细	FStockLOCID	仓位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42233,40070,33,'FSupplyEntity',N'供给数据信息','FSStockLocId',N'仓位','0','FTreeEntity',N'明细','FStockLOCID',N'仓位') ;");

                /*
                 * MRP_DP_Subcon_S_107	42548	40070	34	FSupplyEntity	供给数据信息	FSSUPPLYQty	可用供给数量	2	0	FYieldQty-FPurQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42548,40070,34,'FSupplyEntity',N'供给数据信息','FSSUPPLYQty',N'可用供给数量','2',' ',N' ','FYieldQty-FPurQty',N'成品数量-采购执行数量') ;");

                /*
                 * MRP_DP_Subcon_S_108	42234	40070	35	FSupplyEntity	供给数据信息	FSTotalQty	总供给数量	2	0	FYieldQty-FPurQty
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42234,40070,35,'FSupplyEntity',N'供给数据信息','FSTotalQty',N'总供给数量','2',' ',N' ','FYieldQty-FPurQty',N'成品数量-采购执行数量') ;");

                /*
                 * MRP_DP_Subcon_S_109	42235	40070	36	FSupplyEntity	供给数据信息	FSUnitId	计量单位	0	FTreeEntity	明细	FUnitID	单位
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42235,40070,36,'FSupplyEntity',N'供给数据信息','FSUnitId',N'计量单位','0','FTreeEntity',N'明细','FUnitID',N'单位') ;");
                /*
                 * MRP_DP_Subcon_S_110	43032	40070	37	FSupplyEntity	供给数据信息	FSYieldRate	计量单位	0	FTreeEntity	明细	FYieldRate	成品率
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (43032,40070,37,'FSupplyEntity',N'供给数据信息','FSYieldRate',N'计量单位','0','FTreeEntity',N'明细','FYieldRate',N'成品率') ;");

                /*
                 * MRP_DP_Subcon_S_111	40778	40070	38	FSupplyEntity	供给数据信息	FSInStockOrgId	入库组织	0	FTreeEntity	明细	FStockInOrgId	入库组织
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (40778,40070,38,'FSupplyEntity',N'供给数据信息','FSInStockOrgId',N'入库组织','0','FTreeEntity',N'明细','FStockInOrgId',N'入库组织') ;");
                #endregion
            #region 多语言映射
                #region 清理原始数据
                // Locale 2052 cleanup for FID 40070 before FPKID 40115 is inserted. Rows for other
                // locales of this policy are not touched.
                strSql.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40070 AND FLOCALEID=2052;");
                #endregion
                #region 脚本方式写入插入数据策略
                /*
                 * MRP_DP_Subcon_S	40115	40070	2052	N'MRP供给模型字段映射(委外订单)'	N'委外订单到MRP计算模型之供给模型的字段映射'
                 */
                strSql.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40115,40070,2052,N'MRP供给模型字段映射(委外订单)',N'委外订单到MRP计算模型之供给模型的字段映射') ;");
                #endregion
            #endregion
            // Last split point. With isGetAll false, the builder holds just the 43 subcontract
            // statements. With isGetAll true, it holds all 126 statements of the three sections in
            // the order 40068, 40069, 40070. Each section's deletes still come directly before its
            // own inserts.
            if (!isGetAll)
            {
                // After this Add, the call has put three entries into the dictionary: "40068",
                // "40069" and "40070". Each is a complete delete-then-insert script for one policy
                // and does not depend on the other two.
                dicDataPolicySql.Add("40070", strSql.ToString());
                // Clearing here makes the return value an empty string on the isGetAll false path.
                // On that path, the scripts reach the caller only through the dictionary.
                strSql.Clear();
            }
            #endregion
            
            // Returns the combined 126-statement script when isGetAll is true, leaving the
            // dictionary argument unchanged. When isGetAll is false it returns an empty string,
            // because the builder was emptied after the last section.
            return strSql.ToString();
        }
        #endregion
    }
}
