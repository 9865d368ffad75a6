/*
 * Query object that can carry a map from field key to field name without alias; the map can only
 * be set, and GetSelectFieldNameNoAs reads it.
 */
using Kingdee.BOS.Core.SqlBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core
{
    public class FINQueryObject : QueryObject
    {
        private Dictionary<string, string> _strFieldNoAsName;
        public FINQueryObject()
        {
        }
        public Dictionary<string, string> SqlFieldNoAsName
        {
            set
            {
                this._strFieldNoAsName = value;
            }
        }
        /// <summary>
        /// Returns an empty string when no map is set or no key matches ignoring case.
        /// </summary>
        public string GetSelectFieldNameNoAs(string strFieldKey)
        {
            string result = "";
            if (this._strFieldNoAsName != null && this._strFieldNoAsName.Any(o => o.Key.Equals(strFieldKey, StringComparison.OrdinalIgnoreCase)))
            {
                result = this._strFieldNoAsName[strFieldKey];
            }
            return result;
        }
    }
}
