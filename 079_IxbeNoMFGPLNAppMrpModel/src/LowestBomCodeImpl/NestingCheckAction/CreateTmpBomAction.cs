/*
 * Describes the temporary #TMPBOM table that holds suspected BOM relations. InitializeStatement
 * takes the table name from TmpTableNameCollection and adds seven integer columns. ToString
 * returns the text built by ToSqlString. The other statements in this folder fill #TMPBOM, flag
 * rows in it with 3, count rows per parent from it and copy it into #RESULT, reading the columns
 * as FfatherM, FsonGroup, Fflag and so on.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction
{
    /// <summary>
    /// 创建临时BOM关系的表
    /// </summary>
    class CreateTmpBomAction : SqlCreateTableStatement
    {
        public CreateTmpBomAction(Context ctx)
            : base(ctx)
        {
            this.Name = "CreateTempBomTablesAction";
            this.Description = ResManager.LoadKDString("创建临时表：临时BOM关系集合（用于记录被怀疑的BOM关系）", "015095000003037", SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 临时表表名集合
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
            // The indexer throws KeyNotFoundException if there is no "#TMPBOM" key, and
            // NullReferenceException if TmpTableNameCollection was never set, so the caller must
            // fill it before InitializeStatement.
            TableName = TmpTableNameCollection["#TMPBOM"];
            AddField("fatherM", DbType.Int32, false);
            AddField("fatherGroup", DbType.Int32, false, -1);
            AddField("sonM", DbType.Int32, false);
            AddField("sonGroup", DbType.Int32, false, -1);
            AddField("bomID", DbType.Int32, false);
            // subsID and flag get 0 as the fourth argument; UpdateTmpBomAction later sets flag to
            // 3 on the rows it marks, and the group columns above use -1, the same value the
            // insert statements write when an item has no group.
            AddField("subsID", DbType.Int32, false, 0);
            AddField("flag", DbType.Int32, false, 0);
        }

        public override string ToString()
        {
            return ToSqlString();
        }
    }
}
