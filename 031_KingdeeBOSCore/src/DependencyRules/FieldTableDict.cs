/*
 * Lookup tables for dependency rules, from entity keys to BOSTable and from field keys to
 * BOSField, both case-insensitive, so "FEntity" and "fentity" hit the same entry.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 依赖规则的字段、表索引：BOSTable.Build 按实体、字段的标识填入，BusinessInfo 按标识查找
    /// </summary>
    [Serializable]
    internal sealed class FieldTableDict
    {
        public FieldTableDict()
        {
            // Created once here, with private setters, so the dictionaries are only filled, never
            // replaced.
            this.Tables = new Dictionary<string, BOSTable>(StringComparer.OrdinalIgnoreCase);
            this.Fields = new Dictionary<string, BOSField>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 实体标识 -> 所在的表（子单据体与其父表共用一个表）
        /// </summary>
        public Dictionary<string, BOSTable> Tables { get; private set; }

        /// <summary>
        /// 字段标识 -> 字段
        /// </summary>
        public Dictionary<string, BOSField> Fields { get; private set; }
    }
}
