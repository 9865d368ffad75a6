/*
 * Serializable holder of three public option fields that default to false, false and null until a
 * caller sets them.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>自动查询字段处理选项
    /// </summary>
    [Serializable]
    public class SelectRefFieldBuildOption
    {
        public bool MergeTableAliases = false;

        public bool UseNameProperty = false;

        /// <summary>
        /// Stays null unless a caller assigns one.
        /// </summary>
        public BasePropertyField BasePropertyField = null;
    }
}
