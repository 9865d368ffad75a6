/*
 * Supplies a fixed text segment for a generated code.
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
    class ConstCodeItem : CommonCodeItem
    {
        private String _constValue = "";

        public ConstCodeItem(String contValue)
        {
            this.oriValue = contValue;
            this._constValue = contValue;
        }

        /// <summary>
        /// oriValue is restored from the stored constant on every row, so anything written to it
        /// earlier is discarded, and the item always reports that it has a value.
        /// </summary>
        public override bool FillItemValue(ExtendedDataEntity rowData)
        {
            this.oriValue = this._constValue;

            return true;
        }
    }
}
