/*
 * Describes the #STACK table used to simulate a stack while tracing paths. It has item, master id,
 * BOM, substitute, substitute group and a seq column, all integers. Only the table description is
 * built here. TmpTableNameCollection must hold "#STACK" before InitializeStatement, or the lookup
 * throws KeyNotFoundException.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckDetailAction
{
    /// <summary>
    /// 建立栈表
    /// </summary>
    class CreateStackAction : SqlCreateTableStatement
    {
        public CreateStackAction(Context ctx)
            : base(ctx)
        {
            this.Name = "CreateStackTablesAction";
            this.Description = ResManager.LoadKDString("创建临时表：模拟栈操作用到的表", "015095000003046", SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 临时表名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
        {
            get;
            set;
        }

        /// <summary>
        /// 变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }

        public override void InitializeStatement()
        {
            CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            TableName = TmpTableNameCollection["#STACK"];
            // The first five columns carry the same kinds of values as the columns of #RESULT, so
            // a stack row holds the same path data; seq is the one extra column.
            AddField("item", DbType.Int32, false);
            AddField("masterid", DbType.Int32, false);
            AddField("bom", DbType.Int32, false);
            AddField("subs", DbType.Int32, false);
            AddField("subsgroup", DbType.Int32, false);
            AddField("seq", DbType.Int32, false);
        }

        public override string ToString()
        {
            return ToSqlString();
        }
    }
}
