/*
 * A row model whose member lookup falls back to a caller-supplied function for keys the base row
 * cannot resolve. The static dictionary is one instance shared by every row.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    public class MrpDynamicRow : DynamicRowModel
    {
        private Func<string, object> _getMemberValueHandler;

        public MrpDynamicRow(string entityKey, BusinessInfo info, Func<string, object> tryGetValueHandler = null)
            : base(entityKey, info)
        {
            this._getMemberValueHandler = tryGetValueHandler;
        }

        public static Dictionary<string, string> FormIdIndex = new Dictionary<string, string>();

        /// <summary>
        /// The base lookup runs first. With a handler set, every key that lookup misses is reported
        /// as found, even if the handler returns null, so callers never see false here. Without a
        /// handler, a miss returns false.
        /// </summary>
        public override bool TryGetMember(string key, out object result)
        {
            if (base.TryGetMember(key, out result))
            {
                return true;
            }

            if (this._getMemberValueHandler != null)
            {
                result = this._getMemberValueHandler(key);
                return true;
            }

            return false;
        }
    }
}
