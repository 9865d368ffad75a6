/*
 * Extends the data-rule filter parameter with base-data field filters; both constructors pass the
 * form id, and optionally the version, straight to the base class.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    [Serializable]
    public class BaseDataRuleFilterParamenter : Kingdee.BOS.Core.Permission.Objects.DataRuleFilterParamenter
    {
        public BaseDataRuleFilterParamenter(string strFormId)
            : base(strFormId)
        {
        }

        public BaseDataRuleFilterParamenter(string strFormId, Kingdee.BOS.Core.Permission.Objects.DataRuleFilterVersion version)
            : base(strFormId,version)
        {
        }

        /// <summary>
        /// Neither constructor sets this, so it stays null until assigned.
        /// </summary>
        public List<BaseDataFieldFilterParamenter> BaseDataFields { get; set; }
    }
}
