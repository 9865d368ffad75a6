/*
 * Two list header subclasses that each hold one specific kind of entity table. SetEntityTable
 * casts the table it is given to its own table type and stores it only when the cast succeeds.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.Core.List
{
    [Serializable]
    public class ListHeaderMultiApproval : ListHeader
    {
        public MultiApprovalEntityTable EntityTable { get; private set; }

        public void SetEntityTable(EntityTable entityTable)
        {
            MultiApprovalEntityTable _entityTable = entityTable as MultiApprovalEntityTable;
            // A null argument or a table of another type also returns here, so EntityTable keeps
            // whatever it held before instead of being cleared.
            if (_entityTable == null)
            {
                return;
            }
            this.EntityTable = _entityTable;
        }
    }

    [Serializable]
    public class ListHeaderVchInfo : ListHeader
    {
        public VchInfoEntityTable EntityTable { get; private set; }

        public void SetEntityTable(EntityTable entityTable)
        {
            VchInfoEntityTable _entityTable = entityTable as VchInfoEntityTable;
            if (_entityTable == null)
            {
                return;
            }
            this.EntityTable = _entityTable;
        }
    }
}
