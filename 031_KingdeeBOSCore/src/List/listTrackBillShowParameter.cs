/*
 * A list show parameter whose only change is list type 4, which is sent to the client as listType.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.List
{
    [Serializable]
    public class ListTrackBillShowParameter : ListShowParameter
    {
        public ListTrackBillShowParameter()
        {
            this.ListType = 4;
        }
    }
}
