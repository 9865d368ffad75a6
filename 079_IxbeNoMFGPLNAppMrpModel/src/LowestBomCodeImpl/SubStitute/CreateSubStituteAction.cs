/*
 * Builds the CREATE TABLE statement for the temporary table registered under "#SUBSTITUTE". The
 * table has four Int32 columns. TmpTableNameCollection must contain that key before
 * InitializeStatement runs.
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
    /// 创建临时表：替代关系集合
    /// </summary>
    public class CreateSubStituteAction : SqlCreateTableStatement
    {
        public CreateSubStituteAction(Context ctx)
            : base(ctx)
        {
            this.Name = "CreateSubstituteTablesAction";
            this.Description = ResManager.LoadKDString("创建临时表：替代关系集合", "015095000003048", SubSystemType.PLN);
            this.Context = ctx;

        }

        public Context Context { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            // The real name is looked up rather than fixed, so the caller decides it. A missing
            // key throws.
            this.TableName = this.TmpTableNameCollection["#SUBSTITUTE"];
            this.AddField("FSUBSID", DbType.Int32, false, null);
            this.AddField("FMATERIALID", DbType.Int32, false, null);
            this.AddField("FISMAIN", DbType.Int32, false, null);
            // FGROUP is the only column given a non-null last argument, -1. The other three pass
            // null.
            this.AddField("FGROUP", DbType.Int32, false, -1);
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

    }
}
