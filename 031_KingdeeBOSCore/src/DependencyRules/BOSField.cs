/*
 * Pairs a form metadata Field with the BOSTable it belongs to, giving the dependency-rule types a
 * field bound to their table model. BOSDynamicRow uses Table to decide which row or rows a field
 * is read from.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 表示已为插件操作建立的字段定义。此类不能被继承。
    /// </summary>
    [Serializable]
    public sealed class BOSField : Field<BOSTable, BOSField, BOSRelation, BOSRule>
    {
        /// <summary>
        /// 为已建立的字段定义进行初始化。
        /// </summary>
        /// <param name="field">已建立的字段定义。</param>
        /// <param name="table">字段所属的表。</param>
        public BOSField(Field field, BOSTable table)
        {
            _field = field;
            _bosTable = table;
        }

        /// <summary>
        /// 获取已建立的字段定义。
        /// </summary>
        public Field Field
        {
            get
            {
                return _field;
            }
        }

        /// <summary>
        /// 获取字段所属的表。
        /// </summary>
        public override BOSTable Table
        {
            get
            {
                return _bosTable;
            }
        }

        private Field _field;

        private BOSTable _bosTable;
    }
}
