// STAND-IN (Kingdee.BOS.App.Core, part 098): the platform's flex-field save engine. On a bill's save it writes the
// fixed columns of the bills' flex fields (auxiliary properties, stock locations) into the flex value tables; that
// engine and the flex value tables' layout are not in the tree, so SaveFlexFixedColumn saves nothing: the bills'
// own flex value ids are kept as saved by the caller. Callers: 058 CommonService.SaveFlexColumnValueForDataObject,
// 022 MFGFlexHelperUtil.SaveFlexFixedColumn.
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Core
{
    public class FlexSaveService
    {
        private readonly Context _ctx;

        private readonly string _operationNumber;

        public FlexSaveService(Context ctx, string operationNumber)
        {
            this._ctx = ctx;
            this._operationNumber = operationNumber;
        }

        /// <summary>Saves the flex fixed columns of the data entities of the business info: nothing here (see top).</summary>
        public void SaveFlexFixedColumn(BusinessInfo businessInfo, DynamicObject[] dataEntities)
        {
        }
    }
}
