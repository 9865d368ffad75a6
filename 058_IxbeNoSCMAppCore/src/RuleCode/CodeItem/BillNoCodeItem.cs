/*
 * A code-rule segment taken straight from a bill field: it passes only the field key to
 * BillFieldCodeItem and uses that class's filling and formatting unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class BillNoCodeItem : BillFieldCodeItem
    {
        public BillNoCodeItem(String billFieldKey)
            : base(billFieldKey)
        {
        }
    }
}
