/*
 * Builds the SQL that resets and re-seeds five preset MRP data-policy records across
 * T_MRP_DATAPOLICY, its entry table T_MRP_DATAPOLICYENTRY and its localized-text table
 * T_MRP_DATAPOLICY_L. Each policy block first deletes the rows for its FID and then inserts them
 * again, so a block holds the complete stored state of one policy. The one method either returns
 * the whole script as a single string, or files each block into the caller's dictionary under its
 * FID and returns what is left in the builder. Blocks are appended in a fixed order, which sets
 * both the order of the combined script and the order of dictionary insertion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class MrpModelService : IMrpModelService
    {
        /// <summary>
        /// 获取预设数据策略的SQL
        /// </summary>
        /// <param name="isGetAll">是否获取所有预设的策略数据</param>
        private string GetDataPolicyDataSql758To773(ref Dictionary<string, string> dicDataPolicySql, Boolean isGetAll)
        {
            // One builder serves every policy. In per-policy mode it is cleared after each block
            // is copied out, so no block carries text from the block before it; in combined mode
            // it simply keeps growing.
            StringBuilder stb = new StringBuilder();
            // The header and entry rows for the FID are deleted before anything is inserted, so
            // running the script again replaces the stored policy instead of adding a second copy
            // of its rows.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40758;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40758;");
            // This header row stores an implementation class in FDATAPOLICY in
            // "TypeName,AssemblyName" form, uses timestamp escape literals for the dates, and
            // leaves the source and destination form columns as single spaces with FISSYSTEMSET
            // null. The 40761 row below differs on exactly these mapping columns.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40758,N'MRP_DP_NC_NetDemandMerge','C','A',100003,{ts'2014-03-25  09:38:14'},100003,{ts'2014-03-25  09:40:11'},null,null,null,null,' ',' ',' ',' ','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.NetDemandMergePolicy,IxbeNo.MFG.PLN.App.MrpModel',' ',null) ;");
            // The text row is deleted only for locale 2052, so names stored under any other locale
            // for the same FID are left untouched by this script.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40758 AND FLOCALEID=2052;");
            // FPKID is the text row's own key and is separate from the policy FID it points to;
            // here 40762 belongs to policy 40758.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40762,40758,2052,N'MRP计算逻辑--净需求合并策略',N'净需求合并处理，包括按单合并、POQ合并、物料维度合并') ;");
            // With isGetAll false the text gathered so far is exactly this policy's block, so it
            // is stored and the builder is emptied; with isGetAll true this branch is skipped and
            // the dictionary is never touched.
            if (!isGetAll)
            {
               // Keys are the FID written as a string. Dictionary.Add throws ArgumentException
               // when a key already exists, so the dictionary passed in must not already contain
               // any of the five keys, and it must not be null when isGetAll is false. The ref
               // parameter is only added to, never reassigned.
               dicDataPolicySql.Add("40758", stb.ToString());
               stb.Clear();
            }
            // The 40759 block, whose text row is 40763, inserts a header and text only; its DELETE
            // on the entry table still clears any entry rows already stored for this FID.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40759;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40759;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40759,N'MRP_DP_NC_LaunderResult','C','A',100003,{ts'2014-03-25  09:42:35'},100003,{ts'2014-03-25  09:42:14'},null,null,null,null,' ',' ',' ',' ','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.LaunderResultPolicy,IxbeNo.MFG.PLN.App.MrpModel',' ',null) ;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40759 AND FLOCALEID=2052;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40763,40759,2052,N'MRP计算逻辑--合法化MRP运算结果',N'合法化处理MRP运算出的计划订单和组织间需求单，填上内码') ;");
            if (!isGetAll)
            {
               dicDataPolicySql.Add("40759", stb.ToString());
               stb.Clear();
            }
            // The 40760 block, with text row 40764, also consists of a header and text only, so
            // its entry-table DELETE leaves that FID with no entry rows.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40760;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40760;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40760,N'MRP_DP_NC_WriteBackReserve','C','A',100003,{ts'2014-03-25  09:44:21'},100003,{ts'2014-03-25  09:42:14'},null,null,null,null,' ',' ',' ',' ','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.WriteBackReserveLinkPolicy,IxbeNo.MFG.PLN.App.MrpModel',' ',null) ;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40760 AND FLOCALEID=2052;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40764,40760,2052,N'MRP计算逻辑--反写MRP运算的预留关系',N'MRP运算完成 的数据结果反写生成的预留关系数据') ;");
            if (!isGetAll)
            {
               dicDataPolicySql.Add("40760", stb.ToString());
               stb.Clear();
            }
            // Of the five blocks, 40761 is the only one that inserts field-mapping entries and
            // names source and destination forms in its header.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40761;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40761;");
            // Unlike the other headers, this row fills FSRCFORMID, FSRCCONTROLENTITY, FDSTFORMID
            // and FDSTCONTROLENTITY, and sets FISSYSTEMSET to '1'. FCANBUILDLINK stays '0' as in
            // every other header.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40761,N'MRP_DP_NC_CreateMrpResult','C','A',100003,{ts'2014-03-25  09:48:05'},110,{ts'2014-11-11  13:29:04'},null,null,null,null,'PLN_REQUIREMENTORDER','FBillHead','MRP_PLANORDER',' ','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.CreateMrpResultPolicy,IxbeNo.MFG.PLN.App.MrpModel','FBillHead','1') ;");
            // Each entry pairs one source field with one destination field. FENTRYID is unique per
            // row and rises from 41111, FID ties the row to 40761, FSEQ gives its position, and
            // FMAPTYPE is '0' on every row in this block. All populated source and destination
            // entity keys are FBillHead.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41111,40761,1,'FBillHead',N'单据头','FApproveDate',N'审核日期','0','FBillHead',N'单据头','FApproveDate',N'审核日期') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41112,40761,2,'FBillHead',N'单据头','FApproverId',N'审核人','0','FBillHead',N'单据头','FApproverId',N'审核人') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41113,40761,3,'FBillHead',N'单据头','FAuxPropId',N'辅助属性','0','FBillHead',N'单据头','FAuxPropId',N'辅助属性') ;");
            // The source and destination field keys are identical here, while the captions differ:
            // the source caption reads as demand quantity and the destination caption reads as net
            // demand quantity.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41114,40761,4,'FBillHead',N'单据头','FBaseDemandQty',N'基本单位需求数量','0','FBillHead',N'单据头','FBaseDemandQty',N'基本单位净需求数量') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41115,40761,5,'FBillHead',N'单据头','FBaseFirmQty',N'基本单位确认订单数量','0','FBillHead',N'单据头','FBaseFirmQty',N'原始携带量') ;");
            // Single spaces fill all four destination columns, so this source field is listed with
            // no destination field. The same holds for FCreateType, FIsClosed and FPriority at
            // FSEQ 13, 23 and 29.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41116,40761,6,'FBillHead',N'单据头','FBaseTranOutQty',N'基本单位调出关联数量','0',' ',N' ',' ',N' ') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41117,40761,7,'FBillHead',N'单据头','FBaseUnitId',N'基本计量单位','0','FBillHead',N'单据头','FBaseUnitId',N'基本计量单位') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41118,40761,8,'FBillHead',N'单据头','FBillNo',N'单据编号','0','FBillHead',N'单据头','FBillNo',N'单据编号') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41119,40761,9,'FBillHead',N'单据头','FBillTypeID',N'单据类型','0','FBillHead',N'单据头','FBillTypeID',N'单据类型') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41120,40761,10,'FBillHead',N'单据头','FBomId',N'BOM版本','0','FBillHead',N'单据头','FBomId',N'BOM版本') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41121,40761,11,'FBillHead',N'单据头','FComputeId',N'运算标志','0','FBillHead',N'单据头','FComputeId',N'运算Id') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41122,40761,12,'FBillHead',N'单据头','FCreateDate',N'创建日期','0','FBillHead',N'单据头','FCreateDate',N'创建日期') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41123,40761,13,'FBillHead',N'单据头','FCreateType',N'数据来源','0',' ',N' ',' ',N' ') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41124,40761,14,'FBillHead',N'单据头','FCreatorId',N'创建人','0','FBillHead',N'单据头','FCreatorId',N'创建人') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41125,40761,15,'FBillHead',N'单据头','FDemandDate',N'需求日期','0','FBillHead',N'单据头','FDemandDate',N'需求日期') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41126,40761,16,'FBillHead',N'单据头','FDemandOrgId',N'需求组织','0','FBillHead',N'单据头','FDemandOrgId',N'需求组织') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41127,40761,17,'FBillHead',N'单据头','FDemandQty',N'需求数量','0','FBillHead',N'单据头','FDemandQty',N'净需求') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41128,40761,18,'FBillHead',N'单据头','FDescription',N'备注','0','FBillHead',N'单据头','FDescription',N'备注') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41129,40761,19,'FBillHead',N'单据头','FDocumentStatus',N'单据状态','0','FBillHead',N'单据头','FDocumentStatus',N'单据状态') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41130,40761,20,'FBillHead',N'单据头','FFirmFinishDate',N'确认到货/完工日期','0','FBillHead',N'单据头','FFirmFinishDate',N'确认到货/完工日期') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41131,40761,21,'FBillHead',N'单据头','FFirmQty',N'确认订单量','0','FBillHead',N'单据头','FFirmQty',N'确认订单量') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41132,40761,22,'FBillHead',N'单据头','FInStockOrgId',N'入库组织','0','FBillHead',N'单据头','FInStockOrgId',N'入库组织') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41133,40761,23,'FBillHead',N'单据头','FIsClosed',N'关闭状态','0',' ',N' ',' ',N' ') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41134,40761,24,'FBillHead',N'单据头','FMaterialId',N'物料编码','0','FBillHead',N'单据头','FMaterialId',N'物料编码') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41135,40761,25,'FBillHead',N'单据头','FMaterialName',N'物料名称','0','FBillHead',N'单据头','FMaterialName',N'物料名称') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41136,40761,26,'FBillHead',N'单据头','FModifierId',N'修改人','0','FBillHead',N'单据头','FModifierId',N'修改人') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41137,40761,27,'FBillHead',N'单据头','FModifyDate',N'修改日期','0','FBillHead',N'单据头','FModifyDate',N'修改日期') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41138,40761,28,'FBillHead',N'单据头','FMtoNo',N'计划跟踪号','0','FBillHead',N'单据头','FMtoNo',N'计划跟踪号') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41139,40761,29,'FBillHead',N'单据头','FPriority',N'需求优先级','0',' ',N' ',' ',N' ') ;");
            // FSEQ 30 sends FReMainBaseQty to FBaseFirmQty and FSEQ 31 sends FReMainQty to
            // FFirmQty. Those destinations are also the targets of FSEQ 5 and 21, so each of them
            // has two source fields in this block.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41140,40761,30,'FBillHead',N'单据头','FReMainBaseQty',N'基本单位剩余需求数量','0','FBillHead',N'单据头','FBaseFirmQty',N'原始携带量') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41141,40761,31,'FBillHead',N'单据头','FReMainQty',N'剩余需求数量','0','FBillHead',N'单据头','FFirmQty',N'确认订单量') ;");
            // From this row on, FSEQ runs 33 to 36 while FENTRYID keeps counting 41142 to 41145,
            // so FSEQ and FENTRYID do not advance in step.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41142,40761,33,'FBillHead',N'单据头','FSpecification',N'规格型号','0','FBillHead',N'单据头','FSpecification',N'规格型号') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41143,40761,34,'FBillHead',N'单据头','FSupplyMaterialId',N'供应组织物料','0','FBillHead',N'单据头','FSupplyMaterialId',N'供应组织物料') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41144,40761,35,'FBillHead',N'单据头','FSupplyOrgId',N'供应组织','0','FBillHead',N'单据头','FSupplyOrgId',N'采购/生产组织') ;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICYENTRY(FENTRYID,FID,FSEQ,FSRCENTITYKEY,FSRCENTITYNAME,FSRCFIELDKEY,FSRCFIELDNAME,FMAPTYPE,FDSTENTITYKEY,FDSTENTITYNAME,FDSTFIELDKEY,FDSTFIELDNAME) VALUES (41145,40761,36,'FBillHead',N'单据头','FUnitId',N'单位','0','FBillHead',N'单据头','FUnitId',N'单位') ;");
            // The text row for 40761 is written after all of its entries. As in the other blocks,
            // the deletion is scoped to locale 2052.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40761 AND FLOCALEID=2052;");
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40765,40761,2052,N'MRP计算逻辑--创建MRP运算结果',N'依据净需求分组的结果，创建计划订单或者组织间需求单') ;");
            // After this store the dictionary holds the keys 40758, 40759, 40760 and 40761, each
            // mapped to only its own block.
            if (!isGetAll)
            {
               dicDataPolicySql.Add("40761", stb.ToString());
               stb.Clear();
            }
            // FID 40773 is not contiguous with the four blocks above, and its text row key 40774
            // follows right after it.
            stb.AppendLine("DELETE T_MRP_DATAPOLICY WHERE FID = 40773;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICYENTRY WHERE FID = 40773;");
            // This policy's implementation class sits in the DSData namespace rather than NetCalc,
            // and its creator and modifier ids differ from the first three headers. Its other
            // columns follow the same blank pattern as 40758–40760.
            stb.AppendLine("INSERT INTO T_MRP_DATAPOLICY(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FSRCFORMID,FSRCCONTROLENTITY,FDSTFORMID,FDSTFILTER,FCANBUILDLINK,FDATAPOLICY,FDSTCONTROLENTITY,FISSYSTEMSET) VALUES (40773,N'MRP_DP_DELEXP_S','C','A',106394,{ts'2014-05-19  11:28:19'},106394,{ts'2014-05-19  11:31:45'},null,null,null,null,' ',' ',' ',' ','0','IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData.DeleteExceptionData,IxbeNo.MFG.PLN.App.MrpModel',' ',null) ;");
            stb.AppendLine("DELETE T_MRP_DATAPOLICY_L WHERE FID =40773 AND FLOCALEID=2052;");
            stb.AppendLine("INSERT INTO t_mrp_datapolicy_l(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40774,40773,2052,N'删除例外信息',N'运算之前，清除MRP运算供应单据例外信息') ;");
            // This is the last per-policy store. Clearing the builder here is why the method
            // returns an empty string whenever isGetAll is false.
            if (!isGetAll)
            {
               dicDataPolicySql.Add("40773", stb.ToString());
               stb.Clear();
            }
            // Example: with isGetAll true the caller's dictionary is left unchanged and this
            // returns all five blocks joined in order, 40758 through 40773. With isGetAll false
            // the dictionary gains five entries and the string returned here is empty.
            return stb.ToString();

        }
    }
}
