/*
 * Describes a single-row INSERT ... VALUES. Each field item gives a column name and the value
 * written for it, in the same order. ToKSqlString writes the KSQL, and ToSqlString translates it
 * for the context's database type with a single closing ";".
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
    public class SqlInsertValuesStatement : AbstractSqlStatement
    {
        public SqlInsertValuesStatement(Context ctx) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用键值对插入语句的对象化结构描述","015064000002300", SubSystemType.MFG);
            this.MasterTable = new SqlTableItem();
            this.Fields = new SqlFieldItemCollection();
        }

        /// <summary>
        /// 目标表名
        /// </summary>
        public SqlTableItem MasterTable { get; set; }

        /// <summary>
        /// 字段集合
        /// </summary>
        public SqlFieldItemCollection Fields { get; set; }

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

            sb.AppendFormat(" insert into {0}({1}) \r\n", this.MasterTable.Name, string.Join(",", this.Fields.Select(p => p.Name)));
            // Each Value's ToString text goes in as is. A string literal must therefore bring its
            // own quotes; for example, FID=1001 and FName="'A'" give "values(1001,'A')". Every
            // field needs a non-null Value.
            sb.AppendFormat(" values({0}) \r\n", string.Join(",", this.Fields.Select(p => p.Value.ToString())));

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
