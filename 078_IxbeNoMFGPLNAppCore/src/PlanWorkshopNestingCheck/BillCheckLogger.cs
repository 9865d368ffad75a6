/*
 * Builds the SQL statement objects for the planning workshop nesting check. Create-table
 * statements set up the working temp tables, insert-select statements fill them, and one delete
 * statement removes rows from earlier expansion passes. Each statement looks up its physical table
 * names in TmpTableNameCollection, using the keys "planworkshop_r", "tmpbom", "tmpitems" and
 * "tmpplanworkshop". The delete and the tmpplanworkshop insert both read the "flag" entry of
 * SqlVarItemCollection, which ties them to the same pass. Callers must set these properties before
 * InitializeStatement, which builds the statement, and a table must be created before any
 * statement that writes to it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck
{
    /// <summary>
    /// 计划车间嵌套检查
    /// </summary>
    internal class CreatePlanWorkshopRAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlCreateTableStatement
    {
        /// <summary>
        /// The constructor only names and describes the statement. The table layout is built later
        /// by InitializeStatement, so TmpTableNameCollection can be assigned after construction but
        /// must be set before that call.
        /// </summary>
        public CreatePlanWorkshopRAction(Context ctx)
            : base(ctx)
        {
            Name = "CreatePlanWorkshopRAction";
            Description = ResManager.LoadKDString("创建临时表：计划车间需求关系集合(把需求计划车间的需求计划车间也找出来)", "015094000003112", SubSystemType.PLN);
            Context = ctx;
        }

		#region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Maps logical keys to physical temp table names. It must contain "planworkshop_r" when
        /// InitializeStatement runs, because the Dictionary indexer throws KeyNotFoundException for
        /// a missing key, and a null collection throws NullReferenceException.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            //基本结构
            this.TableName = TmpTableNameCollection["planworkshop_r"];
            // Every column is an integer id or code. This is the same table that
            // InsertPlanWorkshopRAction writes into, and the relation type column holds an
            // Enu_PlanWsRelationType value.
            this.AddField("planworkshop", DbType.Int32, false);
            this.AddField("planworkshop_r", DbType.Int32, false);
            this.AddField("relationType", DbType.Int32, false);
        }

        /// <summary>
        /// Returns the generated SQL text, so logging the statement shows the SQL that will run.
        /// </summary>
        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// 创建临时BOM集合表
    /// </summary>
    public class CreateTmpBomAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlCreateTableStatement
    {
        public CreateTmpBomAction(Context ctx)
            : base(ctx)
        {
            Name = "CreateTmpBomAction";
            Description = ResManager.LoadKDString("创建临时表：BOM关系集合", "015094000003113", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Must contain the "tmpbom" key before InitializeStatement.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            //基本结构
            this.TableName = TmpTableNameCollection["tmpbom"];
            // Holds one row per parent/child material pair of a BOM, tagged with the BOM id.
            // InsertTmpBomAction fills it.
            this.AddField("fatherm", DbType.Int32, false);
            this.AddField("sonm", DbType.Int32, false);
            this.AddField("bomid", DbType.Int32, false);
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// 创建临时物料计划关系
    /// </summary>
    internal class CreateTmpItemsAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlCreateTableStatement
    {
        public CreateTmpItemsAction(Context ctx)
            : base(ctx)
        {
            Name = "CreateTmpItemsAction";
            Description = ResManager.LoadKDString("创建临时表：物料集合", "015094000003114", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Must contain the "tmpitems" key before InitializeStatement.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            //基本结构
            this.TableName = TmpTableNameCollection["tmpitems"];
            // Pairs a material with its planning workshop. InertTmpItemsAction fills it from the
            // material plan data.
            this.AddField("FMATERIALID", DbType.Int32, false);
            this.AddField("PLANWORKSHOPID", DbType.Int32, false);            
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// </summary>
    internal class CreateTmpPlanWorkshopRAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlCreateTableStatement
    {
        public CreateTmpPlanWorkshopRAction(Context ctx)
            : base(ctx)
        {
            Name = "CreateTmpPlanWorkshopRAction";
            Description = ResManager.LoadKDString("创建临时表：存临时的计划车间需求关系(用于每一层展开)", "015094000003115", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            //基本结构
            this.TableName = TmpTableNameCollection["tmpplanworkshop"];
            // Serves as the working table for one expansion level. The flag column records which
            // pass inserted a row, and DeleteTmpPlanWorkshopRAction uses it to drop rows from
            // earlier passes.
            this.AddField("planworkshop", DbType.Int32, false);
            this.AddField("planworkshop_r", DbType.Int32, false);
            this.AddField("flag", DbType.Int32, false);        
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// </summary>
    public class DeleteTmpPlanWorkshopRAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlDeleteStatement
    {
        public DeleteTmpPlanWorkshopRAction(Context ctx)
            : base(ctx)
        {
            Name = "DeleteTmpPlanWorkshopRAction";
            Description = ResManager.LoadKDString("删除临时计划车间需求关系中没有用的（即上一次展开所得的关系记录）", "015094000003116", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Both collections must be set before InitializeStatement. The where clause reads the
        /// "flag" entry of SqlVarItemCollection.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        protected virtual void BuildActionTables()
        {
            // Creates a new master table item pointing at tmpplanworkshop with no alias. The
            // delete acts on that table alone, with no joins.
            this.MasterTable = new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem() { Name = TmpTableNameCollection["tmpplanworkshop"], IsMasterTable = true };
            // The placeholder keeps the flag value bound as a parameter instead of written into
            // the text. For example, with flag bound to 3, rows stamped 1 and 2 are deleted and
            // rows stamped 3 remain.
            WhereCondition = string.Format(" where FFLAG < {0} ", SqlVarItemCollection["flag"].PlaceHolderName);

        }

        protected virtual void BuildActionFields()
        {
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// </summary>
    public class InertTmpItemsAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlInsertSelectStatement
    {

        public InertTmpItemsAction(Context ctx)
            : base(ctx)
        {
            Name = "InertTmpItemsAction";
            Description = ResManager.LoadKDString("收集所有的物料信息", "015094000003117", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            // MasterTable is the insert target. LinkTables make up the SELECT source, and the item
            // marked IsMasterTable is the one the others join onto.
            MasterTable.Name = TmpTableNameCollection["tmpitems"];
            // Clearing first means a repeated InitializeStatement does not add the same joins
            // twice. The same applies to Fields.Clear below.
            LinkTables.Clear();
            LinkTables.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem() { Name = "T_BD_MATERIAL", AliasName = "T1", IsMasterTable = true });
            // This is an inner join, so a material with no T_BD_MATERIALPLAN row is left out of
            // tmpitems.
            LinkTables.Add(
                        new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem()
                        {
                            Name = "T_BD_MATERIALPLAN",
                            AliasName = "T2",
                            IsMasterTable = false,
                            JoinTypeString = "inner join",
                            JoinOnString = "ON T1.FMATERIALID=T2.FMATERIALID "
                        }
            );
            // string.Format renders the char arguments as " where T1.FDOCUMENTSTATUS ='C' and
            // T1.FFORBIDSTATUS<>'B' ". Only materials that match both tests are copied.
            WhereCondition = string.Format(" where T1.FDOCUMENTSTATUS ='{0}' and T1.FFORBIDSTATUS<>'{1}' ", 'C', 'B');

        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FMATERIALID", Value = "T1.FMATERIALID" });
            // Name is the target column and Value the source expression. The plan row's
            // FPLANWORKSHOP is stored as FPLANWORKSHOPID.
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FPLANWORKSHOPID", Value = "T2.FPLANWORKSHOP" });
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// </summary>
    public class InsertPlanWorkshopRAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlInsertSelectStatement
    {

        public InsertPlanWorkshopRAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertTmpPlanWorkshopRAction";
            // The localisation key matches the one on InertTmpItemsAction, so both statements load
            // the same description text.
            Description = ResManager.LoadKDString("收集所有的物料信息", "015094000003117", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        /// <summary>
        /// BuildActionFields reads this value, so set it before InitializeStatement. If it is never
        /// set it stays 0, which is Enu_PlanWsRelationType.Normal.
        /// </summary>
        public int RelationType { get; set; }

        /// <summary>
        /// Values of RelationType (FRELATIONTYPE): 0 a plain relation (PlanAreaService reads FRELATIONTYPE=0), 1 a relation found in a loop.
        /// </summary>
        public static class Enu_PlanWsRelationType
        {
            public const int Normal = 0;
            public const int Loop = 1;
        }
        #endregion

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            // No WhereCondition is set here, so every row currently in tmpplanworkshop is copied
            // into planworkshop_r. After DeleteTmpPlanWorkshopRAction has run for the current
            // flag, only that pass's rows remain to be copied.
            MasterTable.Name = TmpTableNameCollection["planworkshop_r"];
            LinkTables.Clear();
           
            LinkTables.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem()
            {
                Name = TmpTableNameCollection["tmpplanworkshop"],
                IsMasterTable = true
            }
            );
        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FPLANWORKSHOP", Value = "FPLANWORKSHOP" });
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FPLANWORKSHOPR", Value = "FPLANWORKSHOPR" });
            // RelationType is written into the SQL as a literal constant, not as a placeholder.
            // For example, RelationType = 1 (Loop) gives the value "1", so every copied row gets
            // FRELATIONTYPE 1.
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FRELATIONTYPE", Value = string.Format("{0}", RelationType) });
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// 把所有BOM数据抽取到表tmpBom中来
    /// </summary>
    public class InsertTmpBomAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlInsertSelectStatement
    {

        public InsertTmpBomAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertTmpBomAction";
            Description = ResManager.LoadKDString("收集所有的物料信息", "015094000003117", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["tmpbom"];
            LinkTables.Clear();
            // Joining BOM header T1 to its child lines T2 on FID gives one row per child line. A
            // header with no child lines adds nothing.
            LinkTables.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem() { Name = "T_ENG_BOM", AliasName = "T1", IsMasterTable = true });
            LinkTables.Add(
                        new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem()
                        {
                            Name = "T_ENG_BOMCHILD",
                            AliasName = "T2",
                            IsMasterTable = false,
                            JoinTypeString = "inner join",
                            JoinOnString = "ON T1.FID =T2.FID  "
                        }
            );
            // The status filter checks only the BOM header. Child lines are not filtered on their
            // own.
            WhereCondition = string.Format(" where T1.FDOCUMENTSTATUS ='{0}' and T1.FFORBIDSTATUS<>'{1}' ", 'C', 'B');

        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            // For example, BOM 100 for material A with child lines B and C yields (A, B, 100) and
            // (A, C, 100).
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FFATHERMATERIALID", Value = "T1.FMATERIALID" });
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FCHILDMATERIALID", Value = "T2.FMATERIALID" });
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FBOMID", Value = "T1.FID" });
        }
    }
	
	/// <summary>
    /// 计划车间嵌套检查
    /// 获取车间需求关系，把他们都插入到临表中
    /// </summary>
    internal class InsertTmpPlanWorkshopRAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlInsertSelectStatement
    {

        public InsertTmpPlanWorkshopRAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertTmpPlanWorkshopRAction";
            Description = ResManager.LoadKDString("收集所有的物料信息", "015094000003117", SubSystemType.PLN);
            Context = ctx;
        }

        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["tmpplanworkshop"];
            LinkTables.Clear();
            // T1 holds the planning area relations, each pairing FPLANAREAID with a related
            // FPLANAREAIDR. T2 is the planning area header, joined to T1 on FPLANAREAID.
            LinkTables.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem() { Name = "T_PLN_PLANAREA_R", AliasName = "T1", IsMasterTable = true });
            LinkTables.Add(
                        new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlTableItem()
                        {
                            Name = "T_PLN_PLANAREA",
                            AliasName = "T2",
                            IsMasterTable = false,
                            JoinTypeString = "inner join",
                            JoinOnString = "ON T2.FPLANAREAID=T1.FPLANAREAID  "
                        }
            );
            // Only the status of the area in FPLANAREAID is tested. The related area in
            // FPLANAREAIDR is copied whatever its status.
            WhereCondition = string.Format(" where T2.FDOCUMENTSTATUS ='{0}' and T2.FFORBIDSTATUS<>'{1}' ", 'C', 'B');

        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FPLANWORKSHOP", Value = "T1.FPLANAREAID" });
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FPLANWORKSHOPR", Value = "T1.FPLANAREAIDR" });
            // Every inserted row is stamped with the current flag placeholder. This is the value
            // DeleteTmpPlanWorkshopRAction later compares against with FFLAG < flag, so rows from
            // this pass survive a delete made with the same flag.
            Fields.Add(new IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlFieldItem() { Name = "FFLAG", Value = SqlVarItemCollection["flag"].PlaceHolderName });
            
        }
    }
}
