/*
 * Describes a CREATE TABLE as a table name plus a list of field items. It produces KSQL by
 * registering each field as a simple property on a new DynamicObjectType and asking that type for
 * its KSQL. The native SQL is that KSQL passed through the KSQL translator for the context's
 * database type.
 */
using System;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using Kingdee.BOS;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// 建表语句的对象化结构描述
    /// </summary>
    [Serializable]
    public class SqlCreateTableStatement : AbstractSqlStatement
    {
        public SqlCreateTableStatement(Context ctx) 
            : base(ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用建表语句的对象化结构描述","015064000002295", SubSystemType.MFG);            
            this.Fields = new SqlFieldItemCollection();            
        }

        /// <summary>
        /// 全局唯一类型对象
        /// </summary>
        public DynamicObjectType DynamicObjectType { get; private set; }

        /// <summary>
        /// 表名
        /// </summary>
        public virtual string TableName { get; set; }

        /// <summary>
        /// 字段集合
        /// </summary>
        public SqlFieldItemCollection Fields { get; set; }

        /// <summary>
        /// A null defValue makes the column nullable. Convert.ToString turns null into an empty
        /// string, and ToKSqlString then treats that as "no default". Any other value is stored as
        /// its string form.
        /// </summary>
        public void AddField(string fieldName, System.Data.DbType type, bool bIsPrimaryKey = false, object defValue = null)
        {
            this.Fields.Add(new SqlFieldItem
            {
                Name = fieldName,
                DbType = type,
                AllowNull = defValue==null,
                IsPrimaryKey = bIsPrimaryKey,
                DefaultValue = Convert.ToString(defValue)
            });
        }

        public override void InitializeStatement()
        {
        }

        public override string ToKSqlString()
        {
            this.InitializeStatement();
            StringBuilder sb = new StringBuilder();

            // A new type is built on each call, so the DynamicObjectType property reflects the
            // Fields and TableName of the most recent call.
            this.DynamicObjectType = new DynamicObjectType(this.TableName);
            foreach (var field in this.Fields)
            {
                // The column's CLR type comes from its DbType. The column name is used both as the
                // property name and as its alias. An empty default is passed as null, so no
                // default is registered.
                this.DynamicObjectType.RegisterSimpleProperty(field.Name, field.DbType.ToClrType(), string.IsNullOrWhiteSpace(field.DefaultValue) ? null : field.DefaultValue, false, new SimplePropertyAttribute(field.IsPrimaryKey)
                {
                    Alias = field.Name
                });
            }

            sb.AppendLine(DynamicObjectType.ToKSqlString());

            return sb.ToString();
        }

        /// <summary>
        /// 翻译后的语句可读性不强，Overwritten，不建议使用！
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ToKSqlString());

            // Trims any semicolons at the very end of the translated text and then adds one, so
            // the result ends in a single ";".
            return AppServiceContext.KSqlUtil.Translate(sb, this.DatabaseType).TrimEnd(';') + ";";
        }

        public override string ToString()
        {
            return ToSqlString();
        }

    }
}
