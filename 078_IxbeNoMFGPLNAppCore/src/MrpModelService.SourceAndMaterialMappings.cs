/*
 * Builds SQL scripts that reset and reseed three MRP data-policy definitions. Each definition maps
 * fields into the MRP calculation bill from one source: sales orders (FID 40052), forecasts (FID
 * 40053) or materials (FID 40054). For each policy, the one method appends statements that delete
 * that FID's header, entry and localized-name rows and then reinsert them with fixed values. A
 * flag sets the output shape. Either each policy's script is stored in the caller's dictionary
 * under its FID and the builder is emptied, or all three scripts collect in one builder and are
 * returned together.
 */
using IxbeNo.MFG.Contracts.PLN;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class MrpModelService : IMrpModelService
    {
        /// <summary>
        /// 更新计划模型映射
        /// </summary>
        private string GetDataPolicyDataSql52To54(ref Dictionary<string, string> dicDataPolicySql, bool isGetAll)
        {
            // One builder is shared by all three policy blocks, and what it holds at each
            // checkpoint depends on isGetAll. Example: with isGetAll false and an empty
            // dictionary, the call leaves keys "40052", "40053" and "40054" holding 14, 14 and 71
            // statements and returns an empty string. With isGetAll true the dictionary is not
            // touched, and the returned text carries all 99 statements in sales-order, forecast,
            // material order. Each AppendLine adds a line break, so every statement sits on its
            // own line.
            StringBuilder result = new StringBuilder();
            #region 计划模型映射===================================
            #region 销售订单
            // The header and entry rows for FID 40052 are removed before anything is inserted, so
            // running the script again replaces the policy instead of meeting rows left by an
            // earlier run. The form "DELETE table WHERE" without FROM is accepted by T-SQL.
            result.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40052;");
            // Entries are deleted by their parent FID, not by FENTRYID, so every entry row under
            // 40052 goes, including rows this script does not insert again.
            result.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40052;");
            // The header takes PLN_MRPCALCBILL with control entity FComputeEntity as the source
            // side and SAL_SaleOrder with control entity FSaleOrderEntry as the destination side.
            // FDATAPOLICY stores a "Namespace.Type,Assembly" type name. Inside the filter literal
            // each ''A'' is stored as 'A', so the filter requires four status fields to equal 'A'.
            // Dates use the ODBC {ts'...'} escape.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40052,N'MRP_DP_SO_CS','C','A',110,{ts'2012-08-15  06:45:28'},110,{ts'2012-10-31  09:17:18'},null,null,null,null,'PLN_MRPCALCBILL','FComputeEntity','SAL_SaleOrder','FMRPTerminateStatus=''A'' and FMRPCloseStatus=''A'' and FCloseStatus=''A''  and FMRPFreezeStatus=''A''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd.SOIndDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FSaleOrderEntry','1') ;");
            
            // Each entry row pairs one source field of FComputeEntity with one destination entity
            // and field. FSEQ numbers the nine rows 1 to 9, but FENTRYID is fixed per row and does
            // not follow FSEQ (42956, 42957, then 41249 onward). Text columns use N'' literals so
            // the Chinese labels are stored as Unicode.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42956,40052,1,'FComputeEntity',N'计算来源数据','FBBomId',N'BOM编号','0','FSaleOrderEntry',N'订单明细','FBomId',N'BOM编号') ;");
            // FBComputeId has FMAPTYPE '0' but a blank destination entity and field, and its
            // destination name marks it as maintained by the system rather than read from the
            // order.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42957,40052,2,'FComputeEntity',N'计算来源数据','FBComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");
            // Bill number, header id and form id are read from the order header FBillHead. Entry
            // id, entry sequence, material and BOM are read from the FSaleOrderEntry rows.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41249,40052,3,'FComputeEntity',N'计算来源数据','FRelationBillNo',N'单据编号','0','FBillHead',N'基本信息','FBillNo',N'单据编号') ;");
            // FSaleOrderEntry_FEntryID follows an entity_field pattern that points at the entry
            // entity's own id column, and the next row uses the same pattern for the entry
            // sequence.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41250,40052,4,'FComputeEntity',N'计算来源数据','FRelationEntryId',N'分录内码','0','FSaleOrderEntry',N'订单明细','FSaleOrderEntry_FEntryID',N'订单明细内码') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41251,40052,5,'FComputeEntity',N'计算来源数据','FRelationEntrySeq',N'分录行号','0','FSaleOrderEntry',N'订单明细','FSaleOrderEntry_FSeq',N'订单明细内码') ;");
            // For sales orders the form identifier comes from FOBJECTTYPEID, whereas the forecast
            // policy takes it from FFORMID.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41252,40052,6,'FComputeEntity',N'计算来源数据','FRelationFormId',N'来源类型','0','FBillHead',N'基本信息','FOBJECTTYPEID',N'销售订单表单标识') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41253,40052,7,'FComputeEntity',N'计算来源数据','FRelationInterId',N'单据内码','0','FBillHead',N'基本信息','FID',N'基本信息内码') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41254,40052,8,'FComputeEntity',N'计算来源数据','FRelationMaterialId',N'物料编码','0','FSaleOrderEntry',N'订单明细','FMaterialId',N'物料编码') ;");
            // FRelationWorkCalId is the one FMAPTYPE '1' row in this policy. Like every '1' row in
            // the method it has a blank destination entity, and here its destination field key is
            // '0' rather than blank.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41255,40052,9,'FComputeEntity',N'计算来源数据','FRelationWorkCalId',N'关联工作日历','1',' ',N' ','0',N'由系统维护') ;");

            // Only the locale 2052 name row is deleted, so rows stored for other locales under FID
            // 40052 stay in place.
            result.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40052 AND FLOCALEID=2052;");
            // FPKID 40092 is the localized row's own key, and FID 40052 ties it to the header
            // inserted above.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40092,40052,2052,N'MRP计算来源模型字段映射(销售订单)',N'销售订单至MRP计算模型的计算来源数据表的字段映射') ;");

            // In per-policy mode the sales-order script is handed off here and the builder
            // emptied, so the forecast block starts from nothing. In all-at-once mode the builder
            // keeps growing.
            if (!isGetAll)
            {
                // Dictionary.Add throws ArgumentException if "40052" is already a key, and a null
                // dictionary fails here, so per-policy mode needs a dictionary without any of the
                // three keys. The ref variable is never reassigned, so the entries land in the
                // caller's own dictionary object.
                dicDataPolicySql.Add("40052", result.ToString());
                // Clearing is what keeps each dictionary value limited to one policy. Without it,
                // the forecast value would also carry the sales-order statements.
                result.Clear();
            }
            #endregion
            #region 预测单
            // The forecast policy repeats the delete-then-insert order for FID 40053, so a rerun
            // replaces its header and all its entries.
            result.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40053;");
            result.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40053;");
            // The forecast header keeps the same source side but targets PLN_FORECAST with control
            // entity FEntity. Its filter, again written with doubled quotes inside the literal,
            // only requires FCloseStatus to equal 'A'.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40053,N'MRP_DP_FO_CS','C','A',110,{ts'2012-08-15  07:04:28'},110,{ts'2012-10-31  09:17:40'},null,null,null,null,'PLN_MRPCALCBILL','FComputeEntity','PLN_FORECAST','FCloseStatus=''A''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd.FOIndDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FEntity','1') ;");
            
            // The nine forecast entries use the same nine source fields as the sales-order policy,
            // in a different FSEQ order: form id, bill number and header id come third to fifth.
            // The destination entry entity is FEntity instead of FSaleOrderEntry.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42958,40053,1,'FComputeEntity',N'计算来源数据','FBBomId',N'BOM编号','0','FEntity',N'分录明细','FBomID',N'BOM编号') ;");
            // FBComputeId is again a '0' row with a blank destination, marked as maintained by the
            // system.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42959,40053,2,'FComputeEntity',N'计算来源数据','FBComputeId',N'计算标识','0',' ',N' ',' ',N'由系统维护') ;");
            // Here the form identifier is read from FFORMID on the forecast header.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41155,40053,3,'FComputeEntity',N'计算来源数据','FRelationFormId',N'来源类型','0','FBillHead',N'单据头','FFORMID',N'预测单表单标识') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41156,40053,4,'FComputeEntity',N'计算来源数据','FRelationBillNo',N'单据编号','0','FBillHead',N'单据头','FBillNo',N'单据编号') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41157,40053,5,'FComputeEntity',N'计算来源数据','FRelationInterId',N'单据内码','0','FBillHead',N'单据头','FID',N'单据头内码') ;");
            // FEntity_FEntryID and FEntity_FSeq point at the forecast entry rows' id and sequence,
            // in the same entity_field form used for sales orders.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41158,40053,6,'FComputeEntity',N'计算来源数据','FRelationEntryId',N'分录内码','0','FEntity',N'单据体','FEntity_FEntryID',N'单据体内码') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41159,40053,7,'FComputeEntity',N'计算来源数据','FRelationEntrySeq',N'分录行号','0','FEntity',N'单据体','FEntity_FSeq',N'单据体内码') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41160,40053,8,'FComputeEntity',N'计算来源数据','FRelationMaterialId',N'物料编码','0','FEntity',N'单据体','FMaterialID',N'物料编码') ;");
            // FRelationWorkCalId again uses FMAPTYPE '1' with a blank destination entity and
            // destination field key '0'. Its FENTRYID 41256 directly follows the sales-order row's
            // 41255.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41256,40053,9,'FComputeEntity',N'计算来源数据','FRelationWorkCalId',N'关联工作日历','1',' ',N' ','0',N'由系统维护') ;");

            // As with the sales order, only the locale 2052 name row of FID 40053 is replaced.
            result.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40053 AND FLOCALEID=2052;");
            // FPKID 40093 keys this localized row, and its FID links it to the forecast header.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40093,40053,2052,N'MRP计算来源模型字段映射(预测单)',N'预测单至MRP计算模型的计算来源数据表的字段映射') ;");

            // The forecast script is split off the same way as the sales-order script, before the
            // material block starts appending.
            if (!isGetAll)
            {
                // This throws if "40053" is already present. In that case "40052" has already been
                // added to the dictionary during this call.
                dicDataPolicySql.Add("40053", result.ToString());
                // Emptying the builder here keeps the material statements out of the forecast
                // value.
                result.Clear();
            }
            #endregion
            #region 物料
            // The material policy FID 40054 is reset the same way: header and all entry rows
            // first, inserts after.
            result.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40054;");
            result.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40054;");
            // The material header differs from the two demand policies. Its source control entity
            // is FMaterialEntity, the destination is BD_MATERIAL with control entity FBillHead,
            // and the filter requires FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A'. Its policy type
            // sits in a MaterialScope namespace rather than DemandInd.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40054,N'MRP_DP_MTL_BI','C','A',110,{ts'2012-05-28  05:05:08'},110,{ts'2012-10-31  11:23:02'},null,null,null,null,'PLN_MRPCALCBILL','FMaterialEntity','BD_MATERIAL','FDOCUMENTSTATUS=''C'' and FFORBIDSTATUS=''A''','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.GetIndMaterialDataPolicy,IxbeNo.MFG.PLN.App.MrpModel','FBillHead','1') ;");

            // 66 entries follow, with FSEQ 1 to 66. By their destination names, FBillHead holds
            // identity fields, SubHeadEntity base settings, SubHeadEntity1 stock, SubHeadEntity3
            // purchase, SubHeadEntity4 planning, SubHeadEntity5 production, SubHeadEntity6 quality
            // and SubHeadEntity7 subcontracting. Source and destination keys often differ, as
            // FAheadGraceDays to FLeadExtendDay here.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42798,40054,1,'FMaterialEntity',N'物料信息','FAheadGraceDays',N'提前宽限期(天)','0','SubHeadEntity4',N'计划','FLeadExtendDay',N'提前宽限期') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42799,40054,2,'FMaterialEntity',N'物料信息','FAllowPartAhead',N'允许部分提前','0','SubHeadEntity4',N'计划','FAllowPartAhead',N'允许部分提前') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42800,40054,3,'FMaterialEntity',N'物料信息','FAllowPartDelay',N'允许部分延后','0','SubHeadEntity4',N'计划','FAllowPartDelay',N'允许部分延后') ;");
            // FAllowStockAheadDay and FAllowStockDelayDay read from FCanLeadDays and
            // FCanDelayDays. Because the key names differ on each side, renaming a field on either
            // side means changing this row as well.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42801,40054,4,'FMaterialEntity',N'物料信息','FAllowStockAheadDay',N'允许提前天数','0','SubHeadEntity4',N'计划','FCanLeadDays',N'允许提前天数') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42802,40054,5,'FMaterialEntity',N'物料信息','FAllowStockDelayDay',N'允许延后天数','0','SubHeadEntity4',N'计划','FCanDelayDays',N'允许延后天数') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41714,40054,6,'FMaterialEntity',N'物料信息','FBaseUnitID',N'基本单位','0','SubHeadEntity',N'基本','FBaseUnitId',N'基本单位') ;");
            // The default BOM field is a FMAPTYPE '1' row with destination field key '0'. Across
            // this block, '1' rows carry either '0' or a blank as their destination key.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41715,40054,7,'FMaterialEntity',N'物料信息','FBomId',N'默认BOM编号','1',' ',N' ','0',N'由系统维护') ;");
            // FBPlanAreaId and FPlanWorkShop (FSEQ 41) both read from
            // SubHeadEntity4.FPlanWorkshop, so one destination field feeds two source fields.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41835,40054,8,'FMaterialEntity',N'物料信息','FBPlanAreaId',N'计划区','0','SubHeadEntity4',N'计划','FPlanWorkshop',N'计划区') ;");
            // FComputeId is a '1' row with a fully blank destination, matching FBComputeId in the
            // demand policies, which are '0' rows there.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41836,40054,9,'FMaterialEntity',N'物料信息','FComputeId',N'计算标识','1',' ',N' ',' ',N'由系统维护') ;");
            // FCsdOrderStrategy through FCsdYieldRate (FSEQ 10 to 15) are all '0' rows with blank
            // destinations, marked as maintained by the system, so no material field feeds them
            // through this mapping.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42803,40054,10,'FMaterialEntity',N'物料信息','FCsdOrderStrategy',N'考虑订货策略','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42804,40054,11,'FMaterialEntity',N'物料信息','FCsdSafeStock',N'考虑安全库存','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42805,40054,12,'FMaterialEntity',N'物料信息','FCsdScrap',N'考虑损耗','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42806,40054,13,'FMaterialEntity',N'物料信息','FCsdStock',N'考虑现有库存','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42807,40054,14,'FMaterialEntity',N'物料信息','FCsdWillQty',N'考虑预计量','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42808,40054,15,'FMaterialEntity',N'物料信息','FCsdYieldRate',N'考虑成品率','0',' ',N' ',' ',N'由系统维护') ;");
            // FDefSupplierId takes the default vendor from the purchase sub-entity SubHeadEntity3.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41716,40054,16,'FMaterialEntity',N'物料信息','FDefSupplierId',N'默认供应商','0','SubHeadEntity3',N'采购','FDefaultVendor',N'默认供应商') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42809,40054,17,'FMaterialEntity',N'物料信息','FDelayGraceDays',N'延后宽限期(天)','0','SubHeadEntity4',N'计划','FDelayExtendDay',N'延后宽限期') ;");
            // The date fields FDTFDate, FBEndDate, FPTFDate and FBStartDate are '1' rows with no
            // destination. Their day-count counterparts FDTFDays and FPTFDays read from
            // FRequestTimeZone and FPlanTimeZone.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41717,40054,18,'FMaterialEntity',N'物料信息','FDTFDate',N'需求时界','1',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41718,40054,19,'FMaterialEntity',N'物料信息','FDTFDays',N'需求时界(天)','0','SubHeadEntity4',N'计划','FRequestTimeZone',N'需求时界') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41719,40054,20,'FMaterialEntity',N'物料信息','FBEndDate',N'计划截止日期','1',' ',N' ',' ',N'由系统维护') ;");
            // FEOQ keeps the same key on both sides, and its destination label covers both fixed
            // and economic lot size.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41720,40054,21,'FMaterialEntity',N'物料信息','FEOQ',N'固定经济批量','0','SubHeadEntity4',N'计划','FEOQ',N'固定/经济批量') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41721,40054,22,'FMaterialEntity',N'物料信息','FErpClsId',N'物料属性','0','SubHeadEntity',N'基本','FErpClsID',N'物料属性') ;");
            // FExtendControl is a '1' row with destination field key '0' and no destination
            // entity.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41722,40054,23,'FMaterialEntity',N'物料信息','FExtendControl',N'扩展信息','1',' ',N' ','0',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41723,40054,24,'FMaterialEntity',N'物料信息','FFixLeadTime',N'固定提前期','0','SubHeadEntity4',N'计划','FFixLeadTime',N'固定提前期') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41724,40054,25,'FMaterialEntity',N'物料信息','FFixLeadTimeType',N'固定提前期单位','0','SubHeadEntity4',N'计划','FFixLeadTimeType',N'固定提前期单位') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41725,40054,26,'FMaterialEntity',N'物料信息','FIncreaseQty',N'批量增量','0','SubHeadEntity4',N'计划','FIncreaseQty',N'批量增量') ;");
            // FIsBomAffectPlan and FIsMtoAffectPlan (FSEQ 27 and 29) are '0' rows with blank
            // destinations, marked as maintained by the system.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42810,40054,27,'FMaterialEntity',N'物料信息','FIsBomAffectPlan',N'BOM是否影响计划','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41726,40054,28,'FMaterialEntity',N'物料信息','FIsMrpComReq',N'是否合并需求','0','SubHeadEntity4',N'计划','FIsMrpComReq',N'MRP计算是否合并需求') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42811,40054,29,'FMaterialEntity',N'物料信息','FIsMtoAffectPlan',N'MTO是否影响计划','0',' ',N' ',' ',N'由系统维护') ;");
            // FLowLevelCode has no material source column here; it is a '1' row with destination
            // field key '0'.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41727,40054,30,'FMaterialEntity',N'物料信息','FLowLevelCode',N'低位码','1',' ',N' ','0',N'由系统维护') ;");
            // FMasterId and FMaterialId, and later FMaterialNumber and FUseOrgId, read from the
            // material header FBillHead. Here FMaterialId reads from FMATERIALID.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41728,40054,31,'FMaterialEntity',N'物料信息','FMasterId',N'物料创建标识','0','FBillHead',N'物料','FMasterId',N'物料创建标识') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41729,40054,32,'FMaterialEntity',N'物料信息','FMaterialId',N'物料代码','0','FBillHead',N'物料','FMATERIALID',N'物料内码') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41730,40054,33,'FMaterialEntity',N'物料信息','FMfgPolicyId',N'制造策略','0','SubHeadEntity4',N'计划','FMfgPolicyId',N'制造策略') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41731,40054,34,'FMaterialEntity',N'物料信息','FMinPOQty',N'最小订货量','0','SubHeadEntity4',N'计划','FMinPOQty',N'最小订货量') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41732,40054,35,'FMaterialEntity',N'物料信息','FOrderIntervalTime',N'订货间隔期','0','SubHeadEntity4',N'计划','FOrderIntervalTime',N'订货间隔期') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41733,40054,36,'FMaterialEntity',N'物料信息','FOrderIntervalTimeType',N'订货间隔期单位','0','SubHeadEntity4',N'计划','FOrderIntervalTimeType',N'订货间隔期单位') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41734,40054,37,'FMaterialEntity',N'物料信息','FOrderPolicy',N'订货策略','0','SubHeadEntity4',N'计划','FOrderPolicy',N'订货策略') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41735,40054,38,'FMaterialEntity',N'物料信息','FPlanerId',N'计划员','0','SubHeadEntity4',N'计划','FPlanerID',N'计划员') ;");
            // FPlanMode is a '0' row with a blank destination, unlike FPlanningStrategy next to
            // it, which reads from SubHeadEntity4.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42812,40054,39,'FMaterialEntity',N'物料信息','FPlanMode',N'计划模式','0',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41736,40054,40,'FMaterialEntity',N'物料信息','FPlanningStrategy',N'计划策略','0','SubHeadEntity4',N'计划','FPlanningStrategy',N'计划策略') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41737,40054,41,'FMaterialEntity',N'物料信息','FPlanWorkShop',N'计划车间','0','SubHeadEntity4',N'计划','FPlanWorkshop',N'计划区') ;");
            // Production unit, purchase unit, subcontracting unit and store unit each come from a
            // different sub-entity, while the base unit comes from SubHeadEntity.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41738,40054,42,'FMaterialEntity',N'物料信息','FPrdUnitId',N'生产单位','0','SubHeadEntity5',N'生产','FProduceUnitId',N'生产单位') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41739,40054,43,'FMaterialEntity',N'物料信息','FPTFDate',N'计划时界','1',' ',N' ',' ',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41740,40054,44,'FMaterialEntity',N'物料信息','FPTFDays',N'计划时界(天)','0','SubHeadEntity4',N'计划','FPlanTimeZone',N'计划时界') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41741,40054,45,'FMaterialEntity',N'物料信息','FPurUnitId',N'采购单位','0','SubHeadEntity3',N'采购','FPurchaseUnitId',N'采购单位') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41742,40054,46,'FMaterialEntity',N'物料信息','FBStartDate',N'计划开始日期','1',' ',N' ',' ',N'由系统维护') ;");
            // Default warehouse and location come from SubHeadEntity1, where the location is read
            // from FStockPlaceId rather than a field named like the source key.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41743,40054,47,'FMaterialEntity',N'物料信息','FStockId',N'默认仓库','0','SubHeadEntity1',N'库存','FStockId',N'仓库') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41744,40054,48,'FMaterialEntity',N'物料信息','FStockLocId',N'默认仓位','0','SubHeadEntity1',N'库存','FStockPlaceId',N'仓位') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41745,40054,49,'FMaterialEntity',N'物料信息','FSubUnitId',N'委外单位','0','SubHeadEntity7',N'委外','FSubconUnitId',N'委外单位') ;");
            // FSupplyManagerId reads from FSupplySourceId, so the source and destination keys do
            // not share a name.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41746,40054,50,'FMaterialEntity',N'物料信息','FSupplyManagerId',N'供应来源','0','SubHeadEntity4',N'计划','FSupplySourceId',N'供应来源') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41747,40054,51,'FMaterialEntity',N'物料信息','FUseOrgId',N'物料使用组织','0','FBillHead',N'物料','FUseOrgId',N'使用组织') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41748,40054,52,'FMaterialEntity',N'物料信息','FVarLeadTime',N'变动提前期','0','SubHeadEntity4',N'计划','FVarLeadTime',N'变动提前期') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41749,40054,53,'FMaterialEntity',N'物料信息','FVarLeadTimeLotSize',N'变动提前期批量','0','SubHeadEntity4',N'计划','FVarLeadTimeLotSize',N'变动提前期批量') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41750,40054,54,'FMaterialEntity',N'物料信息','FVarLeadTimeType',N'变动提前期单位','0','SubHeadEntity4',N'计划','FVarLeadTimeType',N'变动提前期单位') ;");
            // FWorkCalId, like the demand policies' FRelationWorkCalId, is a '1' row with
            // destination field key '0'.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41751,40054,55,'FMaterialEntity',N'物料信息','FWorkCalId',N'默认工作日历','1',' ',N' ','0',N'由系统维护') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41752,40054,56,'FMaterialEntity',N'物料信息','FWorkShopId',N'生产车间','0','SubHeadEntity5',N'生产','FWorkShopId',N'生产车间') ;");
            // From FSEQ 57 on, FENTRYID values jump between ranges (43119, 41109, 41147 to 41150,
            // 42841, 43183 to 43185), so FSEQ, not FENTRYID, gives the row order.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (43119,40054,57,'FMaterialEntity',N'物料信息','FMaterialNumber',N'物料编码','0','FBillHead',N'物料','FNumber',N'物料编码') ;");
            // FIsProductLine reads from SubHeadEntity5 like the production fields, though its
            // destination entity label differs from theirs.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41109,40054,58,'FMaterialEntity',N'物料信息','FIsProductLine',N'是否生产线','0','SubHeadEntity5',N'物料','FIsProductLine',N'是否生产线') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41147,40054,59,'FMaterialEntity',N'物料信息','FCheckLeadTime',N'检验提前期','0','SubHeadEntity4',N'计划','FCheckLeadTime',N'检验提前期') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41148,40054,60,'FMaterialEntity',N'物料信息','FCheckLeadTimeType',N'检验提前期单位','0','SubHeadEntity4',N'计划','FCheckLeadTimeType',N'检验提前期单位') ;");
            // FCheckProduct and FCheckIncoming are the only rows that read from the quality
            // sub-entity SubHeadEntity6.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41149,40054,61,'FMaterialEntity',N'物料信息','FCheckProduct',N'产品检验','0','SubHeadEntity6',N'质量','FCheckProduct',N'产品检验') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41150,40054,62,'FMaterialEntity',N'物料信息','FCheckIncoming',N'来料检验','0','SubHeadEntity6',N'质量','FCheckIncoming',N'来料检验') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (42841,40054,63,'FMaterialEntity',N'物料信息','FReserveType',N'预留类型','0','SubHeadEntity4',N'计划','FReserveType',N'预留类型') ;");
            // The last three rows add safety stock, store unit and maximum order quantity, with
            // the same key on both sides.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (43183,40054,64,'FMaterialEntity',N'物料信息','FPlanSafeStockQty',N'安全库存','0','SubHeadEntity4',N'计划','FPlanSafeStockQty',N'安全库存') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (43184,40054,65,'FMaterialEntity',N'物料信息','FStoreUnitID',N'库存单位','0','SubHeadEntity1',N'库存','FStoreUnitID',N'库存单位') ;");
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (43185,40054,66,'FMaterialEntity',N'物料信息','FMaxPOQty',N'最大订货量','0','SubHeadEntity4',N'计划','FMaxPOQty',N'最大订货量') ;");

            // Only the locale 2052 name row of FID 40054 is replaced.
            result.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40054 AND FLOCALEID=2052;");
            // The stored description says the policy class named in FDATAPOLICY must implement
            // AbstractMrpDataPolicy. FPKID 40087 keys this localized row.
            result.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40087,40054,2052,N'MRP物料基础信息字段映射(独立需求物料)',N'物料(已审核未禁用)至计划基础物料范围表的字段映射,策略实现类必须实现AbstractMrpDataPolicy抽象类') ;");
            // After this last block, per-policy mode clears the builder too, so in that mode the
            // method returns an empty string and the scripts are only in the dictionary.
            if (!isGetAll)
            {
                // This throws if "40054" already exists. Keys "40052" and "40053" added earlier in
                // the call stay in the dictionary in that case.
                dicDataPolicySql.Add("40054", result.ToString());
                // This final clear is why the return value is empty in per-policy mode.
                result.Clear();
            }
            #endregion
            #endregion
            // With isGetAll true this returns all three scripts joined in order, each statement on
            // its own line. With isGetAll false it returns an empty string.
            return result.ToString();
        }
    }
}
