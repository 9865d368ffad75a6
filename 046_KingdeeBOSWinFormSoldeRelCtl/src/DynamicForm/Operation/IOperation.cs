/*
 * Declares one operation contract that takes business metadata plus an untyped parameter and
 * returns a BizOperationResult.
 */
using System.Windows.Forms;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.SyveDor;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation
{
    public interface IOperation
    {
        BizOperationResult DoOperation(BusinessInfo businessInfo, object param);
    }
}
