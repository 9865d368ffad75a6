// Kingdee.BOS.App.Core (part 098): the delete service 063's ServiceFactory names for IDeleteService. A delete by keys
// removes the rows of the form's data type (head, its side tables, entry rows) through the ORM's data manager, by the
// metadata's table and key names; the delete operation's validators and plug-ins belong to the application server's
// operation engine, which is not in the tree (see OperationEngineStandIn), so they are not run.
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.App.Core
{
    public class DeleteService : IDeleteService
    {
        /// <summary>Deletes the objects of the type with these keys, their entry rows too (no key: nothing).</summary>
        public void Delete(Context ctx, object[] Ids, DynamicObjectType dynamicObjectType)
        {
            if (Ids == null || Ids.Length == 0)
            {
                return;
            }
            DataManagerUtils.GetDataManager(dynamicObjectType, new OLEDbDriver(ctx)).Delete(Ids);
        }

        /// <summary>Deletes the form's objects with these keys; the result lists each key as deleted.</summary>
        public IOperationResult Delete(Context ctx, BusinessInfo info, object[] Ids, OperateOption option = null, string operationNumber = "")
        {
            this.Delete(ctx, Ids, info.GetDynamicObjectType());
            OperationResult result = new OperationResult();
            result.IsSuccess = true;
            foreach (object id in Ids ?? new object[0])
            {
                result.OperateResult.Add(new OperateResult { PKValue = id, SuccessStatus = true });
            }
            return result;
        }

        /// <summary>As Delete by the form's metadata (the stored form of this id).</summary>
        public IOperationResult Delete(Context ctx, string formid, object[] Ids, OperateOption option = null, string operationNumber = "")
        {
            IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                return this.Delete(ctx, ((FormMetadata)metaDataService.Load(ctx, formid)).BusinessInfo, Ids, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(metaDataService);
            }
        }

        public OperateResultCollection DeleteFormGroup(Context ctx, BusinessInfo info, string groupId, object[] Ids) { throw OperationEngineStandIn.NotSupported("DeleteFormGroup"); }

        public OperateResultCollection DeleteFormGroupRecursive(Context ctx, BusinessInfo info, string groupId, object id) { throw OperationEngineStandIn.NotSupported("DeleteFormGroupRecursive"); }

        public IOperationResult Validate(Context ctx, BusinessInfo info, object[] pkArray, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }

        public IOperationResult Validate(Context ctx, BusinessInfo info, DynamicObject[] obj, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }

        public ValidateContext TryValidate(Context ctx, BusinessInfo info, IEnumerable<DynamicObject> dataEntities, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null)
        {
            throw OperationEngineStandIn.NotSupported("TryValidate");
        }
    }
}
