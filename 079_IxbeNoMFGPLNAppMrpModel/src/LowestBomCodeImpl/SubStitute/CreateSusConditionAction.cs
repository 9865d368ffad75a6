/*
 * Builds the CREATE TABLE statement for the temporary table registered under
 * "#SUBSTITUTECONDITIONS", with four Int32 columns. The same key is used by
 * InsertSubsConditIsApplAction as its insert target and by InsertBomAction as its left-joined t3.
 * This table must therefore be created before either of those statements executes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute
{
    /// <summary>
    /// 创建临时表：替代关系的作用域（即会受影响的BOM列表）
    /// </summary>
    public class CreateSusConditionAction : SqlCreateTableStatement
    {
        public CreateSusConditionAction(Context ctx)
            : base(ctx)
        {
            this.Name = "CreateSubstituteConditionsTablesAction";
            this.Description = ResManager.LoadKDString("创建临时表：替代关系的作用域（即会受影响的BOM列表）", "015095000003049", SubSystemType.PLN);
            this.Context = ctx;
        }

        public Context Context { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        public override void InitializeStatement()
        {
            CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            // A missing "#SUBSTITUTECONDITIONS" key in TmpTableNameCollection throws here.
            this.TableName = this.TmpTableNameCollection["#SUBSTITUTECONDITIONS"];
            this.AddField("FSUBSID", DbType.Int32, false, null);
            this.AddField("FBOMID", DbType.Int32, false, null);
            this.AddField("FMATERIALID", DbType.Int32, false, null);
            // InsertSubsConditIsApplAction always writes 1 into this column.
            this.AddField("FISAPPLICABLEBOM", DbType.Int32, false, null);

        }

        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
}
