/*
 * Builds SQL text that rewrites MRP logic-unit definitions in three tables: T_MRP_LOGICUNIT holds
 * each unit's header row, T_MRP_LOGICUNITENTRY holds its data-policy entry rows, and
 * T_MRP_LOGICUNIT_L holds its locale 2052 name and description. Each of the eleven units is
 * written as one block. The block deletes that unit's rows by FID and then inserts them again, so
 * running it twice leaves the same rows. GetLogicUnitDataSql returns all blocks concatenated in a
 * fixed order when called without an id. Given an id, it returns only the block whose FID matches.
 * The method only produces a string and does not run it against the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.Common.BusinessEntity;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class MrpModelService : IMrpModelService
    {
        /// <summary>
        /// Returns SQL for one logic unit or for all of them. With id null, every block is appended
        /// to one StringBuilder and the full script is returned at the end. With any other id, the
        /// blocks are produced one at a time, and the method returns as soon as the block whose FID
        /// text equals id has been built. Matching is an exact string comparison on the FID, so
        /// "40163" matches, but " 40163" or "MRP_LU_GSD" do not.
        /// </summary>
        private string GetLogicUnitDataSql(string id = null)
        {
            // Only null selects the all-units script. An empty string counts as a single-unit
            // request; it matches no key, so it ends with null.
            bool allUnits = id == null;
            // Every block shares this builder. In all-units mode it keeps growing; in single-unit
            // mode it is cleared between blocks, so ToString yields just the current unit.
            StringBuilder stringBuilder = new StringBuilder();
            // Maps a unit's FID, as text, to its SQL block, and only the single-unit path reads
            // from it. In that mode it holds each block built so far, so the Contains check after
            // each add succeeds right after the matching block is stored.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Deleting by FID before inserting means a rerun replaces the unit's header row rather
            // than adding a second one. The same delete-then-insert pairing is repeated for the
            // entry table and the localized table.
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40158;");
            // FLOGICUNIT stores a type name in the "Namespace.Type,Assembly" form, and the dates
            // use the ODBC {ts'...'} timestamp escape. Edits must keep both forms intact.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40158,N'MRP_LU_Initialize','C','A',110,{ts'2012-08-21  04:48:10'},110,{ts'2012-08-21  06:08:43'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.InitializeLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            // This unit inserts no entry rows, but the delete still runs, so any entry rows
            // already stored under FID 40158 are removed.
            stringBuilder.AppendLine("DELETE from T_MRP_LOGICUNITENTRY WHERE FID = 40158;");
            // Only the locale 2052 row is replaced; localized rows for other locales with the same
            // FID are left untouched.
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40158 AND FLOCALEID=2052;");
            // FPKID is the localized row's own key and differs from the unit's FID, here 40178
            // against 40158. Each of the eleven blocks uses a different FPKID.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40178,40158,2052,N'初始化逻辑单元',N'MRP算法初始化逻辑单元：低位码运算，优先级计算等') ;");
            // This first block is stored in both modes. In single-unit mode it is the whole
            // builder contents, since nothing was appended before it.
            dictionary.Add("40158", stringBuilder.ToString());
            // For id "40158" the method stops here and returns only this block, without building
            // the rest.
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            // Clearing after the block has been copied into the dictionary starts the next unit's
            // text from empty. In all-units mode the builder is kept, so blocks accumulate.
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40159;");
            // FNUMBER and FLOGICUNIT differ in every block. FNUMBER is an N-prefixed Unicode
            // literal, while FLOGICUNIT is a plain string literal.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40159,N'MRP_LU_GIDD','C','A',110,{ts'2012-08-21  04:52:23'},110,{ts'2012-08-21  06:09:12'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetIndDemandDataLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40159;");
            // Each entry row links the unit to an FDATAPOLICYID, with FENTRYID as the row key and
            // FORDER as a number per row. This unit has four rows, at FORDER 1, 5, 10 and 20.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40159,40261,1,40054) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40159,40187,5,40052) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40159,40188,10,40053) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40159,40320,20,40321) ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40159 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40179,40159,2052,N'计算来源获取逻辑单元',N'MRP算法计算来源获取逻辑单元：独立需求信息的获取，也就是计划驱动数据的准备') ;");
            // In single-unit mode the block is stored under its FID. In all-units mode this add is
            // skipped, because the builder at this point also holds the earlier block.
            if (!allUnits)
            {
                dictionary.Add("40159", stringBuilder.ToString());
            }
            // The dictionary now holds 40158 and 40159. A request for 40158 would already have
            // returned, so only id "40159" can match here.
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40160;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40160,N'MRP_LU_GMS','C','A',110,{ts'2012-08-21  05:03:43'},110,{ts'2012-08-21  06:09:43'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetMaterialScopeLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40160;");
            // A single entry row, at FORDER 5.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40160,40262,5,40259) ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40160 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40180,40160,2052,N'物料范围获取逻辑单元',N'MRP算法物料范围获取逻辑单元：根据计算来源信息获取独立需求物料，根据独立需求物料进行BOM展开得到相关物料范围') ;");
            // Unlike the conditional adds around it, this add runs in both modes. Only the
            // single-unit path ever reads the stored value.
            dictionary.Add("40160", stringBuilder.ToString());
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40162;");
            // FCREATEDATE and FMODIFYDATE are fixed literals written as given, not taken from the
            // current time. Rerunning the script therefore restores these exact values.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40162,N'MRP_LU_GDD','C','A',110,{ts'2012-08-21  05:12:23'},110,{ts'2012-10-30  15:55:14'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetDemandDataLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40162;");
            // This is the longest entry list: eighteen rows whose FORDER values rise in insertion
            // order from 5 to 100, with 15 and 85 absent.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40190,5,40055) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40191,10,40056) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40193,20,40058) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40194,25,40059) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40195,30,40060) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40196,35,40061) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40197,40,40062) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40198,45,40063) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40199,50,40064) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40200,55,40065) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40201,60,40066) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40202,65,40067) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40274,70,40268) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40275,75,40269) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40287,80,40288) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40288,90,40337) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40801,95,40787) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40162,40805,100,40791) ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40162 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40181,40162,2052,N'需求数据获取逻辑单元',N'MRP算法需求数据获取逻辑单元：根据物料范围以及计算来源获取需求单据信息') ;");
            if (!allUnits)
            {
                dictionary.Add("40162", stringBuilder.ToString());
            }
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40163;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40163,N'MRP_LU_GSD','C','A',110,{ts'2012-08-21  05:14:37'},110,{ts'2012-10-30  15:55:32'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetSupplyDataLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40163;");
            // Seventeen entry rows whose FORDER runs from 5 to 85 in steps of 5, matching
            // insertion order.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40203,5,40068) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40204,10,40069) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40205,15,40070) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40206,20,40071) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40207,25,40072) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40208,30,40073) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40209,35,40074) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40210,40,40075) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40211,45,40076) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40212,50,40077) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40213,55,40078) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40214,60,40079) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40215,65,40080) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40276,70,40270) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40802,75,40788) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40803,80,40789) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40163,40804,85,40790) ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40163 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40182,40163,2052,N'供给数据获取逻辑单元',N'MRP算法供给数据获取逻辑单元：根据物料范围以及计算来源获取配套的供给单据信息') ;");
            if (!allUnits)
            {
                dictionary.Add("40163", stringBuilder.ToString());
            }
            // For id "40163" this is the first check that succeeds. The blocks for 40158, 40159,
            // 40160 and 40162 were each built and cleared on the way here.
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40164;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40164,N'MRP_LU_NC','C','A',110,{ts'2012-08-21  05:16:24'},110,{ts'2012-09-08  11:02:16'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.NetCalcLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40164;");
            // Here FORDER does not follow insertion order. Sorted by FORDER, the first rows are
            // 40242 at 1, 40771 at 10 and 40246 at 20, and 40251 at 110 comes last. By insertion,
            // 40245 at 30 is second.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40242,1,40219) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40245,30,40220) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40246,20,40228) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40249,100,40224) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40250,60,40225) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40251,110,40227) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40766,50,40761) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40767,80,40759) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40768,40,40758) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40769,90,40760) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40770,70,40226) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40164,40771,10,40223) ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40164 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40183,40164,2052,N'净需求计算逻辑单元',N'MRP算法净需求计算逻辑单元：需求及供给信息，按照优先级顺序进行净需求平衡计算，替代料计算，预计量调整等') ;");
            if (!allUnits)
            {
                dictionary.Add("40164", stringBuilder.ToString());
            }
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40165;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40165,N'MRP_LU_PCR','C','A',110,{ts'2012-08-21  05:19:59'},110,{ts'2012-08-21  05:21:13'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.CompleteMrpLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            // Like 40158, this unit has no entry rows, so after this delete the entry table holds
            // nothing for FID 40165.
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40165;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40165 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40185,40165,2052,N'计算结果处理逻辑单元',N'MRP算法计算结果处理逻辑单元：生成计划订单，生成预留关系，生成例外信息') ;");
            if (!allUnits)
            {
                dictionary.Add("40165", stringBuilder.ToString());
            }
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40166;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40166,N'MRP_LU_RO','C','A',110,{ts'2012-08-21  05:21:31'},110,{ts'2012-08-21  05:22:30'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.ReleaseOrderLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            // This is another unit without entries. Its block consists of the header rewrite, the
            // entry delete and the localized rewrite.
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40166;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40166 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40186,40166,2052,N'单据投放逻辑单元',N'MRP算法单据投放逻辑单元：根据方案决定是否对生成的计划订单执行自动投放逻辑') ;");
            if (!allUnits)
            {
                dictionary.Add("40166", stringBuilder.ToString());
            }
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40255;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40255,N'MRP_LU_UDSD','C','A',110,{ts'2012-10-30  15:50:01'},110,{ts'2012-10-30  15:53:32'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.UpdateDSDataLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40255;");
            // FORDER again differs from insertion order. Sorted by it, the six rows are 40256 at
            // 5, 40806 at 7, 40263 at 8, 40257 at 10, 40332 at 12 and 40775 at 20.
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40255,40256,5,40217) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40255,40257,10,40216) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40255,40263,8,40218) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40255,40332,12,40330) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40255,40775,20,40773) ;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNITENTRY(FID,FENTRYID,FORDER,FDATAPOLICYID) VALUES (40255,40806,7,41064) ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40255 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40258,40255,2052,N'预计量数据更新或预处理逻辑单元',N'MRP预计量数据更新逻辑单元：根据计划方案决定对预计量数据进行处理（如自动关闭预测单，删除计划订单）') ;");
            if (!allUnits)
            {
                dictionary.Add("40255", stringBuilder.ToString());
            }
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =40317;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (40317,N'MRP_LU_SS','C','A',110,{ts'2013-02-17  16:35:10'},110,{ts'2013-02-17  16:35:10'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.TakeSnapshotMrpLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            // No entry rows follow for this unit either; the delete alone clears that table for
            // FID 40317.
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 40317;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 40317 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40318,40317,2052,N'MRP结果快照逻辑单元',N'MRP算法结果快照逻辑单元：存储MRP计算结果') ;");
            if (!allUnits)
            {
                dictionary.Add("40317", stringBuilder.ToString());
            }
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            if (!allUnits)
            {
                stringBuilder.Clear();
            }
            // This is the last block in the sequence. In all-units mode the script ends with it,
            // covering eleven units in the order 40158, 40159, 40160, 40162, 40163, 40164, 40165,
            // 40166, 40255, 40317 and 41065.
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT WHERE FID =41065;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FLOGICUNIT,FISSYSTEMSET) VALUES (41065,N'MRP_LU_SDSD','C','A',110,{ts'2015-12-17  18:02:21'},110,{ts'2015-12-18  09:54:45'},null,null,null,null,'IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.SumDSDetailLogicUnit,IxbeNo.MFG.PLN.App.MrpModel','1') ;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNITENTRY WHERE FID = 41065;");
            stringBuilder.AppendLine("DELETE T_MRP_LOGICUNIT_L WHERE FID = 41065 AND FLOCALEID=2052;");
            stringBuilder.AppendLine("INSERT INTO T_MRP_LOGICUNIT_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (41066,41065,2052,N'汇总供需明细逻辑单元',N'MRP算法汇总供需明细逻辑单元：实现汇总供需明细功能，供报表取值使用') ;");
            if (!allUnits)
            {
                dictionary.Add("41065", stringBuilder.ToString());
            }
            // This is the last single-unit check. By this point every block has been built, so a
            // request for 41065 does the most work before returning.
            if (!allUnits && dictionary.Keys.Contains(id))
            {
                return dictionary[id];
            }
            // In all-units mode the builder was never cleared, so it holds all eleven blocks in
            // the order they were appended, each with its deletes and inserts.
            if (allUnits)
            {
                return stringBuilder.ToString();
            }
            // This is reached only in single-unit mode, when id names none of the eleven FIDs. An
            // example is "40161", which falls in the gap between 40160 and 40162. The caller then
            // gets null rather than an empty script.
            return null;
        }
    }
}
