/*
 * Renders variable declarations for an ordered list of SqlVarItem entries, each with a name and a
 * System.Data.DbType. SQL Server gets one "declare name type" line per item. Other databases get a
 * single "declare" header followed by "name type;" lines. Type names come from a static dictionary
 * filled on first use for both targets. Unmapped types fall back to a 4000-length national string
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using System.Data;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using Kingdee.BOS.Log;

using Kingdee.BOS.DataEntity;

namespace IxbeNo.MFG.App.SqlMetaImpl
{
    /// <summary>
    /// Holds the variable list and turns it into declaration text. Only ToSqlString is supported.
    /// </summary>
    [System.Serializable]
    public class SqlVarDefStatement : AbstractSqlStatement
    {
        public SqlVarDefStatement(Context ctx) : base(ctx)
        {
            Description = ResManager.LoadKDString("ksql通用变量定义语句的对象化结构描述", "015064000002303", SubSystemType.MFG);
            this.SqlVarItemCollection = new SqlVarItemCollection();
        }

        public override void InitializeStatement()
        {
        }

        /// <summary>
        /// 变量定义序列
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 转化为K/3 Sql 表达式
        /// </summary>
        /// <returns></returns>
        public override string ToKSqlString()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 转化为Sql表达式
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString()
        {
            StringBuilder strBuilder = new StringBuilder();
            // An empty list returns empty text, so no bare "declare" header is written for non-SQL
            // Server databases.
            if (SqlVarItemCollection.Count > 0)
            {
                if (DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    foreach (var item in SqlVarItemCollection)
                    {
                        // Each entry already ends with a line break, so AppendLine leaves a blank
                        // line between declarations.
                        strBuilder.AppendLine(ToSqlString(item));
                    }
                }
                else
                {
                    // Non-SQL Server targets declare all variables in one block under a single
                    // keyword.
                    strBuilder.AppendLine("declare");
                    foreach (var item in SqlVarItemCollection)
                    {
                        strBuilder.AppendLine(ToSqlString(item));
                    }
                }
            }
            return strBuilder.ToString();
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        internal string ToSqlString(SqlVarItem sqlVarItem)
        {
            string strVarString = string.Empty;
            if (DatabaseType == DatabaseType.MS_SQL_Server)
            {
                strVarString = 
                    string.Format(" declare {0} {1} \r\n", 
                    sqlVarItem.VarName, 
                    ToDbTypeString(sqlVarItem.DbType));
            }
            else
            {
                strVarString = 
                    string.Format(" {0} {1}; \r\n", 
                    sqlVarItem.VarName, 
                    ToDbTypeString(sqlVarItem.DbType));
            }
            return strVarString;
        }

        /// <summary>
        /// The dictionary is static and shared by all instances. Keys are "&lt;numeric
        /// DbType&gt;.&lt;0 for SQL Server, 1 otherwise&gt;".
        /// </summary>
        static Dictionary<string, string> dctDbType2DbTypeString = new Dictionary<string, string>();

        private string ToDbTypeString(DbType type)
        {
            // The type column is chosen from Context.DatabaseType, not from the base DatabaseType
            // used when rendering the declaration.
            int nDatabaseType = Context.DatabaseType == DatabaseType.MS_SQL_Server ? 0 : 1;

            // Both targets are filled the first time any lookup finds the map empty.
            if (dctDbType2DbTypeString.Count <= 0)
            {
                InitDbTypeStringMap(dbType:0);
                InitDbTypeStringMap(dbType: 1);
            }
            
            // DbType.Int32 has the value 11, so on a non-SQL Server context the key is "11.1",
            // which maps to "number(10)".
            string strKey = string.Format("{0}.{1}", (int)type, nDatabaseType);
            string strVal = "";
            dctDbType2DbTypeString.TryGetValue(strKey, out strVal);
            // Types with no entry, such as DbType.String or DbType.Guid, fall back to
            // "nvarchar(4000)" on SQL Server or "nvarchar2(4000)" otherwise.
            if (string.IsNullOrWhiteSpace(strVal))
            {
                strVal = nDatabaseType == 0 ? "nvarchar(4000)" : "nvarchar2(4000)";
            }
            return strVal;           
        }

        /// <summary>
        /// 初始化类型字符串映射表
        /// </summary>
        /// <param name="dbType">目标sql类型 0,mssql; 1,oracle</param>
        private void InitDbTypeStringMap(int dbType = 0)
        {
            // Unsigned types share the signed type of the same width on both targets.
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Int16, dbType)] = dbType == 0 ? "smallint" : "number(5)";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.UInt16, dbType)] = dbType == 0 ? "smallint" : "number(5)";

            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Int32, dbType)] = dbType == 0 ? "int" : "number(10)";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.UInt32, dbType)] = dbType == 0 ? "int" : "number(10)";

            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Int64, dbType)] = dbType == 0 ? "bigint" : "number(19)";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.UInt64, dbType)] = dbType == 0 ? "bigint" : "number(19)";

            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Decimal, dbType)] = dbType == 0 ? "decimal(23,10)" : "number(23,10)";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Double, dbType)] = dbType == 0 ? "decimal(23,10)" : "number(23,10)";

            // Boolean maps to "char" for both targets.
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Boolean, dbType)] = "char";

            // All four date and time kinds map to "datetime" on SQL Server and "date" otherwise.
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Date, dbType)] = dbType == 0 ? "datetime" : "date";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.DateTime, dbType)] = dbType == 0 ? "datetime" : "date";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.Time, dbType)] = dbType == 0 ? "datetime" : "date";
            dctDbType2DbTypeString[string.Format("{0}.{1}", (int)DbType.DateTime2, dbType)] = dbType == 0 ? "datetime" : "date";            
        }
    }
}
