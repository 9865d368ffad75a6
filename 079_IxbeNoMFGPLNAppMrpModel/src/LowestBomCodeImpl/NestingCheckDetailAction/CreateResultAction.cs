/*
 * Describes the #RESULT table that receives the relations found during the check. It has six
 * integer columns: group number, item, master id, BOM, substitute group and substitute.
 * InsertResultAction writes groupNo, item, bom and subs into it, and SelectDetailResultAction
 * reads it back. The table name comes from TmpTableNameCollection, which must hold "#RESULT"
 * before InitializeStatement.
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
    /// 建立结果表（存储查出的路径）
    /// </summary>
    class CreateResultAction : SqlCreateTableStatement
    {
        public CreateResultAction(Context ctx)
            : base(ctx)
        {
            this.Name = "CreateResultTablesAction";
            this.Description = ResManager.LoadKDString("创建临时表：记录检查出的环路的结果表", "015095000003045", SubSystemType.MFG);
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
            TableName = TmpTableNameCollection["#RESULT"];
            // Every column is added with false as the third argument and no fourth one, unlike the
            // #TMPBOM columns that carry -1 or 0 as a fourth argument.
            AddField("groupNo", DbType.Int32, false);
            AddField("item", DbType.Int32, false);
            AddField("masterid", DbType.Int32, false);
            AddField("bom", DbType.Int32, false);
            AddField("subsgroup", DbType.Int32, false);
            AddField("subs", DbType.Int32, false);
        }

        public override string ToString()
        {
            return ToSqlString();
        }
    }
}
