/*
 * Describes an INSERT ... SELECT. Each field item supplies both a target column name and the
 * select expression that fills it. ToKSqlString writes KSQL from MasterTable.Name, the field list,
 * LinkTables' FROM text and the WHERE text, and ToSqlString translates it for the context's
 * database type.
 */
using System;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    [Serializable]
    public class SqlInsertSelectStatement : AbstractSqlStatement
    {
        public SqlInsertSelectStatement(Context ctx) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用查询插入语句的对象化结构描述","015064000002298", SubSystemType.MFG);
            this.MasterTable = new SqlTableItem();
            this.LinkTables = new SqlTableItemCollection();
            this.Fields = new SqlFieldItemCollection();
            this.IsSqlSelectDistinct = false;
        }

        /// <summary>
        /// 目标表名
        /// </summary>
        public SqlTableItem MasterTable { get; set; }

        /// <summary>
        /// 链接表名数组
        /// </summary>
        public SqlTableItemCollection LinkTables { get; set; }

        /// <summary>
        /// Select字段名数组
        /// </summary>
        public SqlFieldItemCollection Fields { get; set; }

        /// <summary>
        /// Adds "distinct" to the select when true. It defaults to false.
        /// </summary>
        public bool IsSqlSelectDistinct { get; set; }

        /// <summary>
        /// 条件语句
        /// </summary>
        public string WhereCondition { get; set; }

        /// <summary>
        /// Values of 0 or less leave out TOP. For example, 10 gives "select TOP 10 ...".
        /// </summary>
        public long TopConst { get; set; }

        /// <summary>
        /// 是否追加数据 /*+append*/
        /// </summary>
        public bool IsUseAppend { get; set; }

        public override string ToSqlString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ToKSqlString());

            return AppServiceContext.KSqlUtil.Translate(sb, this.DatabaseType).TrimEnd(';') + ";";
        }

        public override string ToKSqlString()
        {
            this.InitializeStatement();

            StringBuilder sb = new StringBuilder();
            if (this.IsUseAppend)
            {
                sb.AppendLine(" INSERT /*+append*/ INTO ");
            }
            else
            {
                sb.AppendLine(" INSERT  INTO ");
            }

            // Column names and select expressions come from the same Fields list, so their order
            // always lines up. For example, {FID: t1.FID, FQty: t1.FQty*2} gives "T(FID,FQty)
            // select t1.FID,t1.FQty*2". Every field needs a non-null Value.
            sb.AppendFormat("  {0}({1}) \r\n", this.MasterTable.Name, string.Join(",", this.Fields.Select(p => p.Name)));
            sb.AppendFormat(" select {0} {1} {2} \r\n", this.IsSqlSelectDistinct ? "distinct" : "", TopConst <= 0 ? "" : string.Format("TOP {0}", this.TopConst), string.Join(",", this.Fields.Select(p=>p.Value.ToString())));
            sb.AppendFormat(" {0} \r\n", this.LinkTables.ToFromSqlString());
            // WhereCondition is written as given, so it must include "where" if it is not empty.
            sb.AppendFormat(" {0} \r\n", this.WhereCondition);

            return sb.ToString();
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        public override void InitializeStatement()
        {            
        }
    }
}
