/*
 * Builds a KSQL UPDATE from a master table, optional link tables, field/value pairs and a where
 * clause, then translates it to the current database's dialect. ToKSqlString first calls the
 * InitializeStatement hook, then picks one of two shapes: a tuple set filled from a distinct
 * subquery over the link tables, or a plain set list from GetUpdateFieldStatement. ToSqlString and
 * ToString return the translated text.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// 通用更新语句结构
    /// create:2015-07-02
    /// </summary>
    [Serializable]
    public class SqlUpdateStatement : AbstractSqlStatement
    {
        public SqlUpdateStatement(Context ctx) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用更新语句的对象化结构描述", "015064000002302", SubSystemType.MFG,new object[0]);
            // The collections start empty so ToKSqlString can test LinkTables.Count and enumerate
            // Fields without null checks.
            this.MasterTable = new SqlTableItem();
            this.LinkTables = new SqlTableItemCollection();
            this.Fields = new SqlFieldItemCollection();
        }

        /// <summary>
        /// 只支持单表结构，因为账套库不支持多表更新，如果关联表模式，转换为set(xx,xx)=(select xx,xxx from 关联表 where 条件语句)
        /// </summary>
        public SqlTableItem MasterTable { get; set; }

        /// <summary>
        /// 非k3业务实体库表关联，类似select * From xxTable a,xxTable,b
        /// </summary>
        public SqlTableItemCollection LinkTables { get; set; }

        public SqlFieldItemCollection Fields { get; set; }

        /// <summary>
        /// Appended verbatim, so it must carry the where keyword; in the link-table shape it lands
        /// inside the subquery's parentheses and filters the subquery.
        /// </summary>
        public string WhereCondition { get; set; }

        /// <summary>
        /// 表示Update的返回记录集中，只取前X行
        /// </summary>
        public long TopConst { get; set; }


        public override string ToSqlString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.ToKSqlString());
            // Trailing semicolons are trimmed and exactly one is added, so text ending in ";;" or
            // in no semicolon both end in a single ";".
            return AppServiceContext.KSqlUtil.Translate(sb, this.DatabaseType).TrimEnd(';') +";";
        }

        public override string ToKSqlString()
        {
            this.InitializeStatement();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" update {0} as {1} \r\n", this.MasterTable.Name, this.MasterTable.AliasName);
            if (this.LinkTables.Count > 0)
            {
                // Names and values are paired by position: the nth field name receives the nth
                // selected value.
                sb.AppendFormat("            set ({0}) \r\n", string.Join(",", from p in this.Fields select p.Name));
                sb.AppendLine("              =(");
                sb.AppendFormat("                select distinct {0} {1} \r\n", this.TopConst <= 0 ? "" : $"TOP {this.TopConst}", string.Join(",", from p in this.Fields select p.Value.ToString()));
                sb.AppendFormat("                {0} \r\n", this.LinkTables.ToFromSqlString());
                sb.AppendFormat("            {0}) \r\n", this.WhereCondition);
                return sb.ToString();
            }
            sb.AppendLine("              set ");
            sb.AppendLine(this.GetUpdateFieldStatement());
            sb.AppendFormat("            {0} \r\n", this.WhereCondition);
            return sb.ToString();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }


        /// <summary>
        /// A repeated field name keeps its first value and later ones are dropped, and a null Value
        /// is written as NULL. Fields A=1, B=null, A=3 yield "A=1" then ",B=NULL", each on its own
        /// line, with the leading comma on every line after the first.
        /// </summary>
        protected string GetUpdateFieldStatement()
        {
            Dictionary<string, SqlFieldItem> dicFields = new Dictionary<string, SqlFieldItem>();
            StringBuilder sbTxtField = new StringBuilder();
            foreach (var item in this.Fields)
            {
                if (!dicFields.ContainsKey(item.Name))
                {
                    if (sbTxtField.Length <= 0)
                    {
                        sbTxtField.AppendFormat("              {0}={1}", item.Name, item.Value == null ? "NULL" : item.Value.ToString());
                        sbTxtField.AppendLine();
                    }
                    else
                    {
                        sbTxtField.AppendFormat("              ,{0}={1}", item.Name, item.Value == null ? "NULL" : item.Value.ToString());
                        sbTxtField.AppendLine();
                    }
                    dicFields[item.Name] = item;

                }
            }
            return sbTxtField.ToString();
        }


        /// <summary>
        /// Empty hook called at the start of ToKSqlString; subclasses override it to fill tables
        /// and fields before the text is built.
        /// </summary>
        public override void InitializeStatement()
        {
        }
    }
}
