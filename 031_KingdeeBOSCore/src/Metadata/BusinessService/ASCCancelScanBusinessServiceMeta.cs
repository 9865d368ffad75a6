/*
 * Business service metadata that carries a CancelScanParameter as a complex property. One
 * constructor leaves it unset, and the other passes an existing FormBusinessService to the base
 * constructor.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [DataEntityType]
    [Serializable]
    public class ASCCancelScanBusinessServiceMeta : FormBusinessService
    {
        [ComplexProperty]public CancelScanParameter CancelScanParameter { get; set; }

        public ASCCancelScanBusinessServiceMeta()
        {
        }

        public ASCCancelScanBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
        }
    }
}
