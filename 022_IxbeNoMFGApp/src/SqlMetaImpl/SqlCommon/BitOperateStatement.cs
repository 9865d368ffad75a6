/*
 * Produces a single UPDATE that sets FieldName to a bitwise expression of itself and BitValue,
 * built by SqlMetaUtil.GetBitOperateSqlString for the chosen operation. ToSqlString formats the
 * SQL directly instead of going through the base class's KSQL translation, and ToKSqlString is not
 * supported.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlCommon
{
    /// <summary>
    /// 位运算
    /// 对指定表指定字段以指定的数值进行按位的运算(与、或、反)
    /// create:2015-07-02
    /// </summary>
    public class BitOperateStatement : SqlUpdateStatement
    {
        public BitOperateStatement(Context ctx, Enu_BitOperateType operateType) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("本action主要完成指定表的指定字段的位运算!", "015064000002286", SubSystemType.MFG,new object[0]);
            // Fixed at construction; the private setter keeps the operation from changing
            // afterwards.
            this.BitOperateType = operateType;
        }

        public Enu_BitOperateType BitOperateType
        {
            get;
            private set;
        }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 表的对象名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 按于指定值进行位运行
        /// </summary>
        public long BitValue { get; set; }

    

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        protected void BuildActionTables()
        {
           
        }

        protected void BuildActionFields()
        {
           
        }

        /// <summary>
        /// WhereCondition is appended verbatim, so it must include the where keyword itself; table
        /// T, field F and "where FID=1" give "update T set F=&lt;expression&gt; where FID=1;"
        /// followed by a line break. The empty build steps leave MasterTable and Fields out of the
        /// result.
        /// </summary>
        public override string ToSqlString()
        {
            InitializeStatement();
            return string.Format("update {0} set {1}={2} {3};\r\n", this.TableName, this.FieldName, SqlMetaUtil.GetBitOperateSqlString(this.FieldName, this.Context, this.BitOperateType, this.BitValue), string.IsNullOrWhiteSpace(this.WhereCondition) ? "" : this.WhereCondition);
        }

        public override string ToKSqlString()
        {
            throw new NotSupportedException();
        }
    }
}
