/*
 * Describes an INSERT whose rows come from several SELECT statements joined by UNION or UNION ALL.
 * Only the Name of each field item is used, as the target column list. Each SELECT must return
 * matching columns in the same order. ToSqlString translates the KSQL for the context's database
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    [Serializable]
    public class SqlInsertSelectUnionStatement : AbstractSqlStatement
    {
        public SqlInsertSelectUnionStatement(Context ctx) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用Union查询插入语句的对象化结构描述","015064000002299", SubSystemType.MFG);
            this.MasterTable = new SqlTableItem();
            this.Fields = new SqlFieldItemCollection();
            this.SelectStatements = new List<SqlSelectStatement>();
            this.IsUnionAll = false;
        }

        /// <summary>
        /// 目标表名
        /// </summary>
        public SqlTableItem MasterTable { get; set; }

        /// <summary>
        /// Select字段名数组
        /// </summary>
        public SqlFieldItemCollection Fields { get; set; }

        public List<SqlSelectStatement> SelectStatements { get; set; }

        /// <summary>
        /// Chooses "Union All", which keeps duplicate rows, over "Union". It defaults to false.
        /// </summary>
        public bool IsUnionAll { get; set; }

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

            sb.AppendFormat("  {0}({1}) \r\n", this.MasterTable.Name, string.Join(",", this.Fields.Select(p => p.Name)));
 

            // A separator goes before every select except the first, so three selects get two
            // separators. With no selects, only the INSERT header is written.
            int i = 0;
            foreach (var sqlSelect in this.SelectStatements)
            {
                if (i > 0)
                {
                    sb.AppendFormat("{0}\r\n", this.IsUnionAll ? "Union All" : "Union");
                }

                sb.AppendLine(sqlSelect.ToKSqlString());

                i++;
            }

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
