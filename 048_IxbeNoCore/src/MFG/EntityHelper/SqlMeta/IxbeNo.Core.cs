/*
 * Builds database script text for manufacturing entities, and holds shared code constants and a
 * helper that hands form rows to a business service. SqlIndexItem describes an index, and
 * SqlMetaUtil.GetKsqlString turns it into a guarded CREATE INDEX. SqlMetaUtil.ToKSqlString walks
 * the properties of a DynamicObjectType, maps each one to a column through GetFieldName and the
 * property overload, and wraps the columns in a create-or-truncate script named by GetTableName.
 * The other SqlMetaUtil members return fragments (dialect translation, precision rounding, bitwise
 * operations) for callers to embed, and nothing here runs SQL. AbstractSqlStatement fixes its
 * Context and database type at construction and leaves statement building to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using IxbeNo.Core.MFG.EnumConst;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.EntityHelper.SqlMeta
{
	/// <summary>
	/// 索引描述
	/// </summary>
	[Serializable]
	public class SqlIndexItem : ISqlMetaItem
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <remarks>初始化索引Key字段列表</remarks>
		public SqlIndexItem()
		{
		    // The name is "IDX_" plus the first 26 of the 32 hex digits that the "N" format
		    // produces, giving 30 characters. Each new item draws its own sequential GUID, so
		    // items built without setting Name get distinct names.
		    Name = string.Format("IDX_{0}",  Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString("N").Substring(0, 26));
             // Fields is created here and its setter is private, so it is never null. Callers add
             // column names to this list rather than replacing it.
             Fields = new List<string>();
        }

		/// <summary>
		/// 索引名
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 表名
		/// </summary>
		public string TableName { get; set; }

		/// <summary>
		/// 字段列表
		/// </summary>
		public List<String> Fields { get; private set; }

		/// <summary>
		/// 是否建立惟一索引
		/// </summary>
		public bool IsUnique { get; set; }

		/// <summary>
		/// 重载 System.Object 中的 ToString 方法。
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
		    // Produces Name:TableName,Field1,Field2, for example IDX_A:T_X,FID,FSEQ. With no
		    // fields the text ends at the comma after the table name.
		    return string.Format("{0}:{1},{2}", Name, TableName, string.Join(",", Fields));
        }
	}
}
namespace IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement
{
	/// <summary>
	/// Sql语句基类
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{Name}-({Description})")]
	public abstract class AbstractSqlStatement : IMetaSqlAction
	{
	    /// <summary>
        /// 初始化Sql语句
        /// </summary>
	    public abstract void InitializeStatement();
        /// <summary>
        /// 转化为SQl
        /// </summary>
        /// <returns>SQl语句</returns>
        public abstract string ToSqlString();
        /// <summary>
        /// 转化为金蝶SQL
        /// </summary>
        /// <returns></returns>
        public abstract string ToKSqlString();
        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractSqlStatement(Context ctx) : this(()=>string.Empty,ctx) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="subSqlStatement">子Sql语句生成规则</param>
        /// <param name="ctx">上下文信息</param>
		public AbstractSqlStatement(Func<string> subSqlStatement,Context ctx)
        {
            // ctx is dereferenced two lines below, so a null context throws NullReferenceException
            // while the object is being constructed.
            Context = ctx;
			// The sub-statement is stored as a delegate, not a string, so subclasses get its text
			// only when they invoke it. The single-argument constructor passes one that returns an
			// empty string.
			SubSqlStatement = subSqlStatement;
            // The database type is read from the context once. Its setter is private, so it keeps
            // the value the context had at construction.
            DatabaseType = ctx.DatabaseType;
            // The default is the assembly-qualified name of the concrete subclass, so every
            // instance of one subclass starts with the same Name. It stays settable, and
            // DebuggerDisplay shows it together with Description.
            Name = this.GetType().AssemblyQualifiedName;
		}
		
        /// <summary>
        /// 子Sql生成规则
        /// </summary>
        protected Func<String> SubSqlStatement { get; private set; }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public DatabaseType DatabaseType { get; private set; }

		/// <summary>
		/// 将指定的字段去小数点
		/// </summary>
		/// <param name="fieldName">字段名</param>
		protected virtual string ConvertToDecimalField(string fieldName)
		{
			// Null, empty or whitespace names yield an empty string instead of a CONVERT wrapped
			// around nothing.
			if (string.IsNullOrWhiteSpace(fieldName))
			{
				return string.Empty;
			}

			// For example, "FQTY" gives " CONVERT(DECIMAL(23,10),FQTY) ". The padding spaces keep
			// the fragment apart from the text around it. DECIMAL(23,10) is the same type that
			// SqlMetaUtil.ToKSqlString gives generic value-type columns.
			return string.Format(" CONVERT(DECIMAL(23,10),{0}) ", fieldName);
		}
	}
}

namespace IxbeNo.Core.MFG.EntityHelper
{
    /// <summary>
    /// 数据库描述
    /// </summary>
    public static class SqlMetaUtil
    {
        /// <summary>
        /// 字符串转化为转换后的数据库脚本
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string ToDialect(this String sql, Context ctx)
        {
            return "/*dialect*/" + Kingdee.BOS.SQL.TransUtil.Translate(sql, (int)ctx.DatabaseType);
        }

        /// <summary>
        /// 将指定的索引转化为语句
        /// </summary>
        /// <param name="item">索引</param>
        public static string GetKsqlString(this SqlMeta.SqlIndexItem item)
        {
            // Trace: Name IDX_A, IsUnique true, TableName T_X and Fields FID, FSEQ give "...
            // KSQL_INDNAME = 'IDX_A') CREATE UNIQUE INDEX IDX_A ON T_X ( FID,FSEQ );". The
            // existence check uses the index name only, so once an index with that name exists the
            // statement creates nothing, even if that index has other columns. A non-unique index
            // leaves a double space after CREATE.
            return string.Format(" IF NOT EXISTS ( SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}')  CREATE {1} INDEX {0} ON {2} ( {3} );", 
                item.Name,
                item.IsUnique ? "UNIQUE" : "",
                item.TableName,
                string.Join(",", item.Fields));
        }

        /// <summary>
        /// 将数据实体类型转化为SQl脚本文件
        /// </summary>
        /// <param name="dt">实体类型</param>
        /// <returns>对应实体对应的SQl语句</returns>
        public static string ToKSqlString(this Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType dt)
        {
            // Unlike GetTableName, which returns an empty string for null, this method rejects a
            // null type.
            if (dt == null)
            {
                throw new ArgumentNullException("dt");
            }
            // The table name is the upper-cased alias from DataEntityTypeAttribute, or the
            // upper-cased type name when there is no alias.
            var tabName = GetTableName(dt);
            var sbSql = new StringBuilder();
            // 先创建表
            sbSql.AppendFormat("if not exists(select top 1 1 from KSQL_USERTABLES where KSQL_TABNAME='{0}')", tabName);
            // The script is one IF/ELSE. When KSQL_USERTABLES has no row for the name, this BEGIN
            // block creates the table. Otherwise the ELSE block truncates it, so existing rows are
            // always discarded and the columns of an existing table are never changed.
            sbSql.AppendLine("begin");
            sbSql.AppendFormat(" create table {0} (\r\n", tabName);
            // isFirst tracks whether any column has been written yet. The comma goes before every
            // column except the first one emitted, which need not be the first property, so
            // skipped properties leave no stray comma.
            bool isFirst = true;
            var listProps = new List<Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty>();
            // The properties are copied into a separate list before the loop, and the column order
            // follows the order of dt.Properties.
            listProps.AddRange(dt.Properties);
            foreach (var prop in listProps)
            {
                var propStr = prop.ToKSqlString();
                // Complex properties and properties without a field name come back as empty
                // strings and are dropped here. If every property is dropped, nothing is written
                // between the parentheses of CREATE TABLE.
                if (string.IsNullOrWhiteSpace(propStr))
                {
                    continue;
                }
                if (isFirst)
                {
                    sbSql.AppendLine(propStr);
                    isFirst = false;
                }
                else
                {
                    sbSql.AppendLine("," + propStr);
                }
            }
            sbSql.AppendLine(")");
            sbSql.AppendLine("end");
            sbSql.AppendLine("else");
            sbSql.AppendLine("begin");
            // This runs only when the table already exists, and it empties the table instead of
            // recreating it.
            sbSql.AppendFormat("    truncate table {0} ", tabName);
            sbSql.AppendLine("end");

            return sbSql.ToString();
        }
        /// <summary>
        /// 将指定属性实体生成为 Ksql 语句
        /// </summary>
        /// <param name="property">实体属性</param>
        /// <returns>对应的KSql语句</returns>
        public static string ToKSqlString(this Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty property)
        {
            // Properties implementing IComplexProperty produce no column. GetFieldName would also
            // return empty for them, but this check returns before it is called.
            if (property is Kingdee.BOS.Orm.Metadata.DataEntity.IComplexProperty)
            {
                return String.Empty;
            }
            string fieldName = property.GetFieldName();
            // A blank field name also yields no column, and the table builder skips the empty
            // result.
            if (String.IsNullOrWhiteSpace(fieldName))
            {
                return "";
            }
            // The default value is written into the SQL as text, not as a parameter. String
            // and date defaults are wrapped in single quotes, while numeric and integer defaults
            // are inserted unquoted.
            string def = Convert.ToString(property.DefaultValue);
            // haveDefault tests the original value, not the converted text. So a non-null default
            // whose text is empty still emits default ''.
            bool haveDefault = property.DefaultValue != null;
            // This is the starting point for every property, and it stays the result for anything
            // that is not a value type, such as strings. Example: property FNAME with default abc
            // gives " FNAME nvarchar(255) default 'abc' " followed by a newline.
            String sql = String.Format(" {0} {1} {2} {3}", fieldName, "nvarchar(255)", haveDefault ? String.Format("default '{0}' ", def) : "", System.Environment.NewLine);
            // 值类型处理
            if (property.PropertyType.IsSubclassOf(typeof(ValueType)))
            {
                // Any value type first becomes decimal(23,10), since IsSubclassOf excludes
                // ValueType itself. The checks below overwrite sql only for the types they match,
                // so decimal remains for types such as decimal or double.
                sql = String.Format(" {0} {1} {2} {3}", fieldName, "decimal(23,10)", haveDefault ? String.Format("default {0} ", def) : "", System.Environment.NewLine);
                // This is true when the property type is DateTime. The default is quoted like a
                // string, and Convert.ToString formats it with the current culture, so its text
                // depends on that culture.
                if (property.PropertyType.IsAssignableFrom(typeof(DateTime)))
                {
                    sql = String.Format(" {0} {1} {2} {3}", fieldName, "datetime", haveDefault ? String.Format("default '{0}' ", def) : "", System.Environment.NewLine);
                }
                // Int64 maps to bigint and keeps its default unquoted.
                if (property.PropertyType.IsAssignableFrom(typeof(Int64)))
                {
                    sql = String.Format(" {0} {1} {2} {3}", fieldName, "bigint", haveDefault ? String.Format("default {0} ", def) : "", System.Environment.NewLine);
                }
                if (property.PropertyType.IsAssignableFrom(typeof(Int32)))
                {
                    // For example, an Int32 property FSEQ with default 0 gives " FSEQ int default
                    // 0 " followed by a newline.
                    sql = String.Format(" {0} {1} {2} {3}", fieldName, "int", haveDefault ? String.Format("default {0} ", def) : "", System.Environment.NewLine);
                }
                if (property.PropertyType.IsAssignableFrom(typeof(Boolean)))
                {
                    // Booleans are stored as char(1). Convert.ToString(true) yields "True", so a
                    // true default becomes default '1', and false or any other text becomes
                    // default '0'.
                    sql = String.Format(" {0} {1} {2} {3}", fieldName, "char(1)", haveDefault ? String.Format("default '{0}' ", def.Equals("True") ? "1" : "0") : "", System.Environment.NewLine);
                }
            }
            // Every non-empty result ends with Environment.NewLine, and the table builder adds its
            // own line break after it.
            return sql;
        }
        /// <summary>
        /// 在父字段的基础上生成精度处理字符串
        /// </summary>
        /// <param name="fieldItem">数据库字段</param>
        /// <param name="unitTableAliasName">单位表名</param>
        /// <param name="roundType">精度处理类型</param>
        /// <returns>精度处理sql字符串</returns>
        public static string GetRoundSqlString(this SqlMeta.SqlFieldItem fieldItem, string unitTableAliasName,string roundType)
        {
            // Only the field item's Name is used here. The unit alias and the round type come from
            // the caller unchanged.
            return GetRoundSqlString(fieldItem.Name, unitTableAliasName, roundType);
        }

        /// <summary>
        /// 在父字段的基础上生成精度处理字符串,能小数点舍入处理
        /// </summary>
        /// <param name="fieldName">数据库字段</param>
        /// <param name="unitTableAliasName">单位表名</param>
        /// <param name="roundType">精度处理类型</param>
        /// <returns>精度处理sql字符串</returns>
        public static string GetRoundSqlString(this string fieldName, string unitTableAliasName, string roundType)
        {
            // Builds a CASE on roundType: '1' rounds normally to FPrecision places of the unit
            // alias, '2' rounds up, '3' rounds down, and anything else rounds normally. Up: 2.341
            // with FPrecision 2 rounds to 2.34, which is below 2.341, so the result is 2.34 +
            // 10^-2 = 2.35. Down: 2.346 rounds to 2.35, which is above the value, giving 2.34. The
            // base 10.0000000000 keeps power() decimal, so negative exponents yield fractions. All
            // three arguments are inserted as SQL text, and the alias must expose an FPrecision
            // column.
            return string.Format(
                " case {2} when '1' \r\n" +
                "               then round({0},{1}.FPrecision) \r\n" +
                "          when '2' \r\n" +
                "               then case when round({0},{1}.FPrecision)>={0} \r\n" +
                "                               then round({0},{1}.FPrecision) \r\n" +
                "                               else round({0},{1}.FPrecision)+power(10.0000000000,0-{1}.FPrecision) \r\n" +
                "                    end \r\n" +
                "           when '3' \r\n" +
                "               then case when round({0},{1}.FPrecision)<={0} \r\n" +
                "                               then round({0},{1}.FPrecision) \r\n" +
                "                               else round({0},{1}.FPrecision)-power(10.0000000000,0-{1}.FPrecision) \r\n" +
                "                    end \r\n" +
                "           else  \r\n" +
                "               round({0},{1}.FPrecision) \r\n" +
                " end \r\n"
                , fieldName, unitTableAliasName, roundType);
        }
        /// <summary>
        /// 生成位运算的Sql语句
        /// </summary>
        /// <param name="fieldName">字段名或者带表名.字段名（oracle下支持，sqlserver需要带bit前缀）</param>
        /// <param name="ctx">上下文</param>
        /// <param name="operateType">运算类型</param>
        /// <param name="lBitValue">比较值</param>
        /// <returns></returns>
        public static string GetBitOperateSqlString(this string fieldName, Context ctx, Enu_BitOperateType operateType, long lBitValue)
        {
            // Every branch of the switch assigns a value, so the empty starting text is never
            // returned.
            string sqlFilter = "";
            switch (operateType)
            {
                case Enu_BitOperateType.KdAnd:
                    // SQL Server uses its native & operator, and every other database type goes
                    // through bitand(). Example: field value 5 and lBitValue 3 give 1.
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        sqlFilter = string.Format("({0} & {1}) ", fieldName, lBitValue);
                    }
                    else
                    {
                        sqlFilter = string.Format("bitand({0},{1}) ", fieldName, lBitValue);
                    }
                break;
                case Enu_BitOperateType.KdOr:
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
	                {
		                // SQL Server uses the native | operator. For 5 and 3 it gives 7.
		                sqlFilter = string.Format("({0} | {1}) ", fieldName, lBitValue);                        
	                }
                    else
                    {
                        // Without a native OR, this uses a + b - (a AND b). For 5 and 3 that is 5
                        // + 3 - 1 = 7, the same as 5 | 3.
                        sqlFilter = string.Format("({0}+{1}-bitand({0},{1})) ", fieldName, lBitValue);
                    }                
                break;
                // Any operateType other than KdAnd and KdOr lands here.
                default://异或
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        sqlFilter = string.Format("({0} ^ {1}) ", fieldName, lBitValue);
                    }
                    else
                    {
                        // Exclusive or is computed as a + b - 2*(a AND b). For 5 and 3 that is 8 -
                        // 2 = 6, the same as 5 ^ 3.
                        sqlFilter = string.Format("({0}+{1}-bitand({0},{1})*2) ", fieldName, lBitValue);
                    }
                break;
            }

            // The fragment ends with a space and has no comparison, so the caller supplies any
            // operator that follows it.
            return sqlFilter;
        }
        /// <summary>
        /// 取出动态元素的数据库字段名
        /// </summary>
        /// <param name="property">属性</param>
        /// <returns>数据库字段名</returns>
        public static string GetFieldName(this Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty property)
        {
            // Null and complex properties give an empty string, which the column builder treats as
            // "no column".
            if (property == null || property is Kingdee.BOS.Orm.Metadata.DataEntity.IComplexProperty)
            {
                return string.Empty;
            }
            string fieldName = property.Name;
            object[] propAttrs = property.GetCustomAttributes(false);
            // Only the first SimplePropertyAttribute is read, and inherited attributes are
            // excluded. A blank Alias falls back to the property name.
            var sprop = propAttrs.Where(prop => prop is Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute).FirstOrDefault() as Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute;
            if (sprop != null && !string.IsNullOrWhiteSpace(sprop.Alias))
            {
                fieldName = sprop.Alias;
            }
            // The result is always upper case. Property Qty with alias FQty gives FQTY, and
            // without an alias it gives QTY.
            return fieldName.ToUpper();
        }

        /// <summary>
        /// 获取指定类型的对应实体的数据库对应的表名
        /// </summary>
        /// <param name="dt">实体类型</param>
        /// <returns>数据表名</returns>
        public static string GetTableName(this Kingdee.BOS.Orm.Metadata.DataEntity.IDataEntityType dt)
        {
            // A null type gives an empty string rather than an exception.
            if (dt == null)
            {
                return string.Empty;
            }
            // Only the first DataEntityTypeAttribute declared on the type itself is read.
            var attr = dt.GetCustomAttributes(false).Where(prop => prop is Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute).FirstOrDefault() as Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute;
            var tabName = dt.Name;
            if (attr != null && !string.IsNullOrWhiteSpace(attr.Alias))
            {
                tabName = attr.Alias;
            }
            // Example: a type named SaleTemp with alias t_tmp_sale returns T_TMP_SALE, and with no
            // alias it returns SALETEMP.
            return tabName.ToUpper();
        }
    }
}

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// The direction codes are Int32 constants, so they can serve as switch case labels and be
    /// compared with plain integers.
    /// </summary>
    public class CONST_QM_SSRetrievalDirection 
    {
        //-1向左（小），-3中间，-7向右（大）
        public const Int32 Down = -1;
        public const Int32 Up = -7;
        public const Int32 Space = -3;
    }
    /// <summary>
    /// Each value is identical to its constant name.
    /// </summary>
    public class CONST_QM_QCOperationNumber
    {
        public const string ToInspectStart = "ToInspectStart";
        public const string ToInspectFinish = "ToInspectFinish";
        public const string BackToPlan = "BackToPlan";
        public const string BackToInspectStart = "BackToInspectStart";
    }
    /// <summary>
    /// Each value is identical to its constant name.
    /// </summary>
    public class CONST_QM_Common
    {
        /// <summary>
        /// 不合格数量超限错误信息
        /// </summary>
        public const string QtyBeyondErrMsgs = "QtyBeyondErrMsgs";
        /// <summary>
        /// 抽样表达式
        /// </summary>
        public const string SSExpression = "SSExpression";
        /// <summary>
        /// 启用抽样表达式
        /// </summary>
        public const string SSExpEnabled = "SSExpEnabled";
        /// <summary>
        /// 生产订单汇报单列表（批号--更改需求跟踪号）
        /// </summary>
        public const string ProcessingMoRptListPara = "ProcessingMoRptListPara";
    }
    /// <summary>
    /// Each value is identical to its constant name.
    /// </summary>
    public class CONST_QT_Common
    {
        public const string ShowTraceModelFun = "ShowTraceModelFun";
        public const string ShowLotListFun = "ShowLotListFun";//BATCHNO_BS
        public const string ShowSerialListFun = "ShowSerialListFun";
        public const string BarClickTraceWay = "BarClickTraceWay";
        public const string TraceTypeParam = "TraceTypeParam";
        public const string QTOption = "QTOption";
        public const string QTFilterOption = "QTFilterOption";//IV_Query_Set
        public const string LotListOption = "LotListOption";
        public const string SerialListOption = "SerialListOption";
    }
}

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// Most convert IDs equal their constant names, but not all. The TransferDirect entries use a
    /// hyphen in the value, and the SUB ones also have spaces around it, so use the constants
    /// rather than rebuilding the text from the names.
    /// </summary>
    public class MFGFormConvertIdConst
    {
        public const string PRD_BOMEXPAND2MO = "PRD_BOMEXPAND2MO";
        public const string PRD_FEEDMTRL2RETURNMTRL = "PRD_FEEDMTRL2RETURNMTRL";
        public const string PRD_FEEDMTRL2TRANSFERIN = "PRD_FEEDMTRL2TRANSFERIN";
        public const string PRD_FEEDMTRL2TRANSFEROUT = "PRD_FEEDMTRL2TRANSFEROUT";
        public const string PRD_MO2INSTOCK = "PRD_MO2INSTOCK";
        public const string PRD_MO2MOCHANGE = "PRD_MO2MOCHANGE";
        public const string PRD_MO2MORPT = "PRD_MO2MORPT";
        public const string PRD_MORPT2INSTOCK = "PRD_MORPT2INSTOCK";
        public const string PRD_PICKMTRL2RETURNMTRL = "PRD_PICKMTRL2RETURNMTRL";
        public const string PRD_PICKMTRL2TRANSFERIN = "PRD_PICKMTRL2TRANSFERIN";
        public const string PRD_PICKMTRL2TRANSFEROUT = "PRD_PICKMTRL2TRANSFEROUT";
        /// <summary>
        /// The value contains a hyphen where the name has an underscore, and the _Return variant
        /// below ends in "(Return)".
        /// </summary>
        public const string PRD_PPBOM_STK_TransferDirect = "PRD_PPBOM-STK_TransferDirect";
        public const string PRD_PPBOM_STK_TransferDirect_Return = "PRD_PPBOM-STK_TransferDirect(Return)";
        public const string PRD_PPBOM2FEEDMTRL = "PRD_PPBOM2FEEDMTRL";
        public const string PRD_PPBOM2PICKMTRL_BACKFLUSH = "PRD_PPBOM2PICKMTRL_BACKFLUSH";
        public const string PRD_PPBOM2PICKMTRL_NORMAL = "PRD_PPBOM2PICKMTRL_NORMAL";
        public const string PRD_PPBOM2RETURNMTRL = "PRD_PPBOM2RETURNMTRL";
        public const string PRD_RETURN2TRANSFEROUT = "PRD_RETURN2TRANSFEROUT";
        public const string PRD_RETURNMTRL2FEEDMTRL = "PRD_RETURNMTRL2FEEDMTRL";
        public const string PRD_RETURNMTRL2TRANSFERIN = "PRD_RETURNMTRL2TRANSFERIN";
        public const string PRD_SALEORDER2MO = "PRD_SALEORDER2MO";

        public const string SUB_FEEDMTRL2RETURNMTRL = "SUB_FEEDMTRL2RETURNMTRL";
        public const string SUB_FEED_TRANSFERIN = "SUB_FEED_TRANSFERIN";
        public const string SUB_FEED_TRANSFEROUT = "SUB_FEED_TRANSFEROUT";
        public const string SUB_PPBOM_TransferDirect = "SUB_PPBOM - TransferDirect";
        public const string SUB_PPBOM_TransferDirect_Return = "SUB_PPBOM - TransferDirect(Return)";
        public const string SUB_PPBOM2RETURNMTRL = "SUB_PPBOM2RETURNMTRL";
        public const string SUB_PPBOM_FEED = "SUB_PPBOM_FEED";
        public const string SUB_PPBOM_Pick = "SUB_PPBOM_Pick";
        public const string SUB_PPBOM_Pick_BackFlush = "SUB_PPBOM_Pick_BackFlush";
        public const string SUB_Pick_Return = "SUB_Pick_Return";
        public const string SUB_Pick_TRANSFERIN = "SUB_Pick_TRANSFERIN";
        public const string SUB_Pick_TRANSFEROUT = "SUB_Pick_TRANSFEROUT";
        public const string SUB_RETURN_FEED = "SUB_RETURN_FEED";
        public const string SUB_RETURN_TRANSFERIN = "SUB_RETURN_TRANSFERIN";
        public const string SUB_RETURN_TRANSFEROUT = "SUB_RETURN_TRANSFEROUT";
        public const string SUB_SALEORDER2REQORDER = "SUB_SALEORDER2REQORDER";

        #region 转换规则ConvertRuleKey

        /// <summary>
        /// The _KEY constants hold rule keys whose text does not follow the constant name, so match
        /// them by value, not by pattern.
        /// </summary>
        public const string PRD_FEEDMTRL2TRANSFEROUT_KEY = "PRDFeedMtrlRuleSTKTRANSFEROUT";
        public const string PRD_FEEDMTRL2TRANSFERIN_KEY = "PRDFeedMtrlRuleSTKTRANSFERIN";
        public const string PRD_PICKMTRL2TRANSFERIN_KEY = "PRDPickMtrlRuleSTKTRANSFERIN";
        public const string PRD_PICKMTRL2TRANSFEROUT_KEY = "PRDPickMtrlRuleSTKTRANSFEROUT";
        public const string PRD_RETURN2TRANSFEROUT_KEY = "PRDReturnMtrlRuleSTKTRANSFEROUT";
        public const string PRD_RETURNMTRL2TRANSFERIN_KEY = "PRDReturnMtrlRuleSTKTRANSFERIN";
        public const string SUB_FEED_TRANSFERIN_KEY = "SUBFeedRuleSTKTRANSFERIN";
        public const string SUB_FEED_TRANSFEROUT_KEY = "SUBFeedRuleSTKTRANSFEROUT";
        public const string SUB_Pick_TRANSFERIN_KEY = "SUBPickMtrlRuleSTKTRANSFERIN";
        public const string SUB_Pick_TRANSFEROUT_KEY = "SUBPickMtrlRuleSTKTRANSFEROUT";
        public const string SUB_RETURN_TRANSFERIN_KEY = "SUBReturnRuleSTKTRANSFERIN";
        public const string SUB_RETURN_TRANSFEROUT_KEY = "SUBReturnRuleSTKTRANSFEROUT";

        public const string PRD_BOMEXPAND2MO_KEY = "PRDBOMEXPANDRulePRDMO";
        public const string PRD_FEEDMTRL2RETURNMTRL_KEY = "PRDFeedMtrlRulePRDRETURNMTRL";
        public const string PRD_MO2INSTOCK_KEY = "PRDMORulePRDINSTOCK";
        public const string PRD_MO2MOCHANGE_KEY = "PRDMORulePRDMOCHANGE";
        public const string PRD_MO2MORPT_KEY = "PRDMORulePRDMORPT";
        public const string PRD_MORPT2INSTOCK_KEY = "PRDMORPTRulePRDINSTOCK";
        public const string PRD_PICKMTRL2RETURNMTRL_KEY = "PRDPickRulePRDReturn";
        public const string PRD_PPBOM2FEEDMTRL_KEY = "PRDPPBOMRulePRDFeed";
        public const string PRD_PPBOM2PICKMTRL_BACKFLUSH_KEY = "PRD_PPBOMRulePICKMTRLBACKFLUSH";
        public const string PRD_PPBOM2PICKMTRL_NORMAL_KEY = "PRDPPBOMRulePRDPickNORMAL";
        public const string PRD_PPBOM2RETURNMTRL_KEY = "PRDPPBOMRulePRDRETURNMTRL";
        public const string PRD_RETURNMTRL2FEEDMTRL_KEY = "PRDRETURNMTRLRulePRDFEEDMTRL";
        public const string PRD_SALEORDER2MO_KEY = "PRDSALEORDERRulePRDMO";

        public const string SUB_FEEDMTRL2RETURNMTRL_KEY = "SUBFEEDMTRLRuleSUBRETURNMTRL";
        public const string SUB_PPBOM2RETURNMTRL_KEY = "SUBPPBOMRuleSUBRETURNMTRL";
        public const string SUB_PPBOM_FEED_KEY = "SUBPPOMRuleSUBFeed";
        public const string SUB_PPBOM_Pick_KEY = "SUBPPBOMtRuleSUBPick";
        public const string SUB_PPBOM_Pick_BackFlush_KEY = "SUBPPBOMRuleSUBPICKBACKFLUSH";
        public const string SUB_Pick_Return_KEY = "SUBPickRuleSUBReturn";
        public const string SUB_RETURN_FEED_KEY = "SUBReturnRuleSUBFeed";
        public const string SUB_SALEORDER2REQORDER_KEY = "SUBSALEORDERRuleSUBREQORDER";

        /// <summary>
        /// This has the same string value as SUB_PPBOM_Pick_BackFlush above, so a string comparison
        /// cannot tell the two constants apart.
        /// </summary>
        public const string SUBConvertKey_SUB_PPBOM_Pick_BackFlush = "SUB_PPBOM_Pick_BackFlush";
        public const string SUBConvertKey_SUB_Pick_Return_BackFlush = "SUB_Pick_Return_BackFlush";

        #endregion

        public const string PRD_PPBom2FeedMtrl_CVA = "PRD_PPBom2FeedMtrl_CVA";
        public const string PRD_PPBom2ReturnMtrl_CVA = "PRD_PPBom2ReturnMtrl_CVA";
        //检验申请单-》WMS检验业务
        public const string QM_StkApp2StockConvert = "StkAppInspect_Check_StockConvert";

        /// <summary>
        /// 质量检验-》检验单检验简版转换（质量大版本升级）
        /// </summary>
        public const string QM_Trans2StkAppInsp = "QM_Trans2StkAppInsp";

        #region 平台调整PRD_PPBOM2PickMtrl_MoveMtrl

        /// <summary>
        /// PRD_PPBOM2PickMtrl_MoveMtrl
        /// </summary>
        public const string PRD_PPBOM2PickMtrl_MoveMtrl = "PRD_PPBOM2PickMtrl_MoveMtrl";

        /// <summary>
        /// PRD_PPBOM2ReturnMtrl_MoveMtrl
        /// </summary>
        public const string PRD_PPBOM2ReturnMtrl_MoveMtrl = "PRD_PPBOM2ReturnMtrl_MoveMtrl";

        #endregion

        #region 直接推式联动转换规则编码

        /// <summary>
        /// 直接推式-生产工单汇报生成入库单
        /// </summary>
        public const string PRD_MODIRECTSENDTOINSTOCK = "PRD_MODIRECTSENDTOINSTOCK";
        /// <summary>
        /// 直接推式-生产工单生成入库单
        /// </summary>
        public const string PRD_MO2DIRECTSENDTOINSTOCK = "PRD_MO2DIRECTSENDTOINSTOCK";
        /// <summary>
        /// 直接推式-生产工单生成领料单
        /// </summary>
        public const string PRD_MODIRECTSENDTOPICKMTRL = "PRD_MODIRECTSENDTOPICKMTRL";
        /// <summary>
        /// 直接推式-按工单由BOM生成退料单下推转换规则(send方)
        /// </summary>
        public const string PRD_PPBOMTORETURNMTRLBYMOCH = "PRD_PPBOMTORETURNMTRLBYMOCH";
        #endregion

        /// <summary>
        /// 检验申请单-》检验检验业务检验业务
        /// </summary>
        public const string QM_Inspect2DefProecess = "QM_Inspect2DefProecess";
    }

    /// <summary>
    /// 视图编码
    /// </summary>
    public class MFGFormViewIdConst
    {
        /// <summary>
        /// 视图编码-业务系统-工程数据
        /// </summary>
        public static class SubSys_ENG
        {
            /// <summary>
            /// 替代料-动态表单编码
            /// </summary>
            public const string SubstitutionView = "c00e6a5e-931f-497b-9908-8b9b3035b797";

            /// <summary>
            /// BOM单据体
            /// </summary>
            public const string BOMChildView = "43aeb364-1ca2-4498-80ad-5c935ce0d412";

            /// <summary>
            /// This view code is a hyphenated GUID string like the two above, and it matches only
            /// when compared as the exact text.
            /// </summary>
            public const string SubstitutionViewForECN = "2df30538-ce50-445e-9ce3-31100a38f100";
        }
    }

    /// <summary>
    /// 表名
    /// </summary>
    public class MFGTableConst
    {
        /// <summary>
        /// 正在锁标识的临时表名
        /// </summary>
        public const string TM_MFG_WIPQTY = "TM_MFG_WIPQTY";

        /// <summary>
        /// 产品消耗量存储临时表
        /// </summary>
        public const string TM_MFG_CONSUMEQTY = "TM_MFG_CONSUMEQTY";

        /// <summary>
        /// 普通临时表甘特图用到
        /// </summary>
        public const string TM_MFG_FID = "TM_MFG_FID";
        /// <summary>
        /// Like TM_MFG_FID, its value is the constant name itself.
        /// </summary>
        public const string TM_MFG_FSTRID = "TM_MFG_FSTRID";

        /// <summary>
        /// 生产BOM表名
        /// </summary>
        public const string T_PRD_PPBOMENTRY = "T_PRD_PPBOMENTRY";

        /// <summary>
        /// 委外BOM表名
        /// </summary>
        public const string T_SUB_PPBOMENTRY = "T_SUB_PPBOMENTRY";

        /// <summary>
        /// 销售订单表名
        /// </summary>
        public const string T_SAL_ORDER = "T_SAL_ORDER";

        /// <summary>
        /// 销售订单分录表名
        /// </summary>
        public const string T_SAL_ORDERENTRY = "T_SAL_ORDERENTRY";

        /// <summary>
        /// MRP低层码日志表名
        /// </summary>
        public const string T_PLN_LOWESTBOMCODE = "T_PLN_LOWESTBOMCODE";
        /// <summary>
        /// MRP计算BOM完整性表
        /// </summary>
        public const string T_PLN_BOMINTEGRITYCHECK = "T_PLN_BOMINTEGRITYCHECK";

        /// <summary>
        /// 物流追溯
        /// </summary>
        public const string TM_QT_MtrlLotSerial = "TM_QT_MTRLLOTSERIAL";
        #region 报表临时表
		/// <summary>
		/// 报表临时表
		/// </summary>
        public static class ReportTempTable
        {
            /// <summary>
            /// 生产订单执行标准对比表
            /// </summary>
            public const string TM_PRD_MOExecuteSDRpt = "TM_PRD_MOEXECUTESDRPT";
            /// <summary>
            /// 生产订单领料差异统计
            /// </summary>
            public const string TM_PRD_MOPickedDiffRpt = "TM_PRD_MOPICKEDDIFFRPT";
            /// <summary>
            /// 生产订单领料超单查询
            /// </summary>
            public const string TM_PRD_MOPickedExceRpt = "TM_PRD_MOPICKEDEXCERPT";
            /// <summary>
            /// 生产订单已领料物料汇总明细表
            /// </summary>
            public const string TM_PRD_MOPickedMtrlSRpt = "TM_PRD_MOPICKEDMTRLSRPT";
            /// <summary>
            /// 生产订单已领料汇总明细表
            /// </summary>
            public const string TM_PRD_MOPickedDetailRpt = "TM_PRD_MOPICKEDDETAILRPT";
            /// <summary>
            /// 委外订单已领料汇总明细表
            /// </summary>
            public const string TM_SUB_ROPickedDetailRpt = "TM_SUB_ROPICKEDDETAILRPT";
            /// <summary>
            /// 委外订单已领料物料汇总明细表TM_SUB_ROPICKEDMTRLSRPT
            /// </summary>
            public const string TM_SUB_ROPickedMtrlSRpt = "TM_SUB_ROPICKEDMTRLSRPT";
            /// <summary>
            /// 委外订单执行标准对比表
            /// </summary>
            public const string TM_SUB_ROExecuteSDRpt = "TM_SUB_ROEXECUTESDRPT";
            /// <summary>
            /// 待检物料表
            /// </summary>
            public const string TM_QM_WaitInspectMtrlRpt = "TM_QM_WAITINSPECTMTRLRPT";
            /// <summary>
            /// 不良处理表
            /// </summary>
            public const string TM_QM_DefectProcessRpt = "TM_QM_DEFECTPROCESSRPT";
            /// <summary>
            /// //缺陷原因分析表
            /// </summary>
            public const string TM_QM_DefectReasonAlsRpt = "TM_QM_DEFECTREASONALSPRT";
            /// <summary>
            /// //质量状态汇总表
            /// </summary>
            public const string TM_QM_QuaStsCombineRpt = "TM_QM_QUASTSCOMBINERPT";
            /// <summary>
            /// 物料替代建议表(MRP)
            /// </summary>
            public const string TM_PLN_MtrlSubSugRpt = "TM_PLN_MTRLSUBSUGRPT";
            /// <summary>
            /// 计划订单需求分析表(MRP)
            /// </summary>
            public const string TM_PLN_MtrlSupDmDeRpt = "TM_PLN_MTRLSUPDMDERPT";
            /// <summary>
            /// 需求明细汇总表(MRP)
            /// </summary>
            public const string TM_PLN_MtrlDSDetailRpt = "TM_PLN_MTRLDSDETAILRPT";
            /// <summary>
            /// 计划订单需求追溯表(MRP)
            /// </summary>
            public const string TM_PLN_MtrlSupDmExpRpt = "TM_PLN_MTRLSUPDMEXPRPT";
            /// <summary>
            /// 计划订单供需关系表(MRP)
            /// </summary>
            public const string TM_PLN_MtrlSupDemandRpt = "TM_PLN_MTRLSUPDEMANDRPT";
            /// <summary>
            /// 需求概要表(MRP)
            /// </summary>
            public const string TM_PLN_MtrlDSSummaryRpt = "TM_PLN_MTRLDSSUMMARYRPT";
            /// <summary>
            /// mo准时投放率报表
            /// </summary>
            public const string TM_SFC_MOOScheduleRpt = "TM_SFC_MOOSCHEDULERPT";
            /// <summary>
            /// 工序汇报追踪表
            /// </summary>
            public const string TM_SFC_OperationOutTrackRpt = "TM_SFC_OPERATIONOUTTRACKRPT";
            /// <summary>
            /// 工序进度表
            /// </summary>
            public const string TM_SFC_OperationReportRpt = "TM_SFC_OPERATIONREPORTRPT";
            /// <summary>
            /// 工序报废分析表
            /// </summary>
            public const string TM_SFC_OptRejectsAnalysisRpt = "TM_SFC_OPTREJECTSANALYSISRPT";
            /// <summary>
            /// 资源利用率分析报表
            /// </summary>
            public const string TM_SFC_ResUAnalysisRpt = "TM_SFC_RESUANALYSISRPT";
            /// <summary>
            /// 今日归班统计TM_SFC_RETURNSHIFTRPT
            /// </summary>
            public const string TM_SFC_ReturnShiftRpt = "TM_SFC_RETURNSHIFTRPT";
            /// <summary>
            /// 离散已完工未结案工序表
            /// </summary>
            public const string TM_SFC_DiscreteOptWIPRpt = "TM_SFC_DISCRETEOPTWIPRPT";
            /// <summary>
            /// 流转卡已完工未结案工序表
            /// </summary>
            public const string TM_SFC_FlexiblePLWIPRpt = "TM_SFC_FLEXIBLEPLWIPRPT";
            /// <summary>
            /// 产线库存日报表
            /// </summary>
            public const string TM_REM_PrdLineLocDailyRpt = "TM_REM_PRDLINELOCDAILYRPT";
            /// <summary>
            /// 产线库存异动表
            /// </summary>
            public const string TM_REM_PrdLineLocatTranRpt = "TM_REM_PRDLINELOCATTRANRPT";
            /// <summary>
            /// 产线SCP分析表
            /// </summary>
            public const string TM_REM_PrdLineSCPRpt = "TM_REM_PRDLINESCPRPT";
            /// <summary>
            /// 产线用料跟踪表
            /// </summary>
            public const string TM_REM_PrdLineProductPlanRpt = "TM_REM_PRDLINEPRODUCTPLANRPT";
            /// <summary>
            /// 计划订单执行统计表
            /// </summary>
            public const string TM_PLN_InvReserveAnalyzeRpt = "TM_PLN_INVRESERVEANALYZERPT";
            /// <summary>
            /// 工序限制单集合
            /// </summary>
            public const string TM_SFC_OperProCkQueryRPT = "TM_SFC_OPERPROCKQUERYRPT";
            /// <summary>
            /// 离散产量日报表
            /// </summary>
            public const string TM_SFC_DiscreteDailyOutPutRpt = "TM_SFC_DISCRETEDAILYOUTPUTRPT";
            /// <summary>
            /// 流转卡产量统计表
            /// </summary>
            public const string TM_SFC_FlexibleOutPutRpt = "TM_SFC_FLEXIBLEOUTPUTRPT";

            /// <summary>
            /// 警报处理绩效统计表
            /// </summary>
            public const string TM_SFC_AlertHandlePerfRpt = "TM_SFC_ALERTHANDLEPERFRPT";

            /// <summary>
            /// 异常停工分析报表
            /// </summary>
            public const string TM_SFC_ExcepCloseDownAnaly = "TM_SFC_EXCEPCLOSEDOWNANALY";

            /// <summary>
            /// 生产任务单指定入库物料统计表
            /// </summary>
            public const string TM_PRD_InStockMonthRpt = "TM_PRD_INSTOCKMONTHRPT";

            /// <summary>
            /// 材料出库单指定入库物料统计表
            /// </summary>
            public const string TM_SUB_InStockMonthRpt = "TM_SUB_INSTOCKMONTHRPT";

            /// <summary>
            /// 生产领料明细统计表
            /// </summary>
            public const string TM_PRD_PickMtrlMonthRpt = "TM_PRD_PICKMTRLMONTHRPT";

            /// <summary>
            /// 材料出库统计表
            /// </summary>
            public const string TM_SUB_PickMtrlMonthRpt = "TM_SUB_PICKMTRLMONTHRPT";

            /// <summary>
            /// Unlike the upper-case values above, these two values keep mixed case, so they match
            /// only when written exactly as given.
            /// </summary>
            public const string TM_QM_OthChkQualStatictisRpt = "TM_QM_OthChkQualStatictisRpt";
            public const string TM_QM_ReMtrlQualStatictisRpt = "TM_QM_ReMtrlQualStatictisRpt";
        }

        #endregion
    }
    /// <summary>
    /// 单据服务工具类
    /// 依赖Kingdee.BOS.Core.DLL
    /// </summary>
    public class MFGFormBusinessServiceUtil : FormBusinessServiceUtil
    {
        /// <summary>
        /// 调用单据服务
        /// </summary>
        /// <param name="view">动态视图</param>
        /// <param name="service">服务声明</param>
        /// <param name="activeRows">待处理数据</param>
        public static void InvokeService(IDynamicFormView view,FormBusinessService service,IEnumerable<DynamicObject> activeRows)
        {
            // Only a null ClassName is screened out here. An empty string still goes on to the
            // service lookup.
            if (service.ClassName != null)
            {
                // GetDefaultServiceInstance is inherited from FormBusinessServiceUtil. A null
                // result ends the call without an error.
                IFormBusinessSercice fbs = GetDefaultServiceInstance(service);
                if (fbs == null)
				{
					return;
				}
                // A fresh service instance is taken for each call. Services that are not
                // AbstractMfgDynForgaldeRo are ignored silently.
                IxbeNo.Core.MFG.BizService.AbstractMfgDynForgaldeRo svc = fbs.GetNewInstance()
                    as IxbeNo.Core.MFG.BizService.AbstractMfgDynForgaldeRo;
                if (svc == null)
				{
					return;
				}
			    // Initialize binds the new instance to the view before DoActionBatch receives the
			    // service description and the rows. The rows are passed on unchanged.
			    svc.Initialize(view);
			    svc.DoActionBatch(service, activeRows);
            }
        }
        /// <summary>
        /// 执行指定的服务(推荐，简单)
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="view">动态表单视图</param>
        /// <param name="service">服务描述</param>
        /// <param name="activeRows">界面数据</param>
        public static void InvokeService<T>(IDynamicFormView view,FormBusinessService service, IEnumerable<T> activeRows)
            where T : Kingdee.BOS.Core.Util.DynamicObjectView4Model
        {
            // Select is lazy: DataEntity is read from each wrapper only when the service
            // enumerates the rows, and not at all if InvokeService returns early. A null
            // activeRows makes Select throw ArgumentNullException.
            InvokeService(view,service,activeRows.Select(row => row.DataEntity));
        }
    }
}
