// Kingdee.BOS.App.Core (part 098): the view (read) service 063's ServiceFactory names for IViewService. Reads by primary
// key go through the ORM's data manager over the data layer (the type's tables, entry rows too; see DBService for the
// references); reads by form/filter/query and the operation validators belong to the application server's engines that
// are not in the tree (see OperationEngineStandIn).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.App.Core
{
    public class ViewService : IViewService
    {
        /// <summary>The objects of the type with the given keys, their references filled (keys not found are left out; no key gives none).</summary>
        public DynamicObject[] Load(Context ctx, object[] pkArray, DynamicObjectType type)
        {
            return this.LoadWithCache(ctx, pkArray, type, true);
        }

        public DynamicObject[] Load4Private(Context ctx, object[] pkArray, DynamicObjectType type)
        {
            return Read(ctx, pkArray, type, null);
        }

        /// <summary>As Load (read from the database each time).</summary>
        public DynamicObject[] LoadFromCache(Context ctx, object[] pkArray, DynamicObjectType type)
        {
            return Read(ctx, pkArray, type, null);
        }

        /// <summary>As Load (read from the database each time; the option may carry "BatchSize"); with loadReferenceData the references are filled (DBService.LoadReferenceObject).</summary>
        public DynamicObject[] LoadWithCache(Context ctx, object[] pkArray, DynamicObjectType dt, bool loadReferenceData = false, OperateOption option = null)
        {
            DynamicObject[] objects = Read(ctx, pkArray, dt, option);
            if (loadReferenceData && objects.Length > 0)
            {
                new DBService().LoadReferenceObject(ctx, objects, dt, true);
            }
            return objects;
        }

        /// <summary>The object of the type with the key (null when there is none).</summary>
        public DynamicObject LoadSingle(Context ctx, object pk, DynamicObjectType type)
        {
            return Read(ctx, new[] { pk }, type, null).FirstOrDefault();
        }

        public DynamicObject LoadSingle(Context ctx, object pk, DynamicObjectType type, OperateOption option)
        {
            return Read(ctx, new[] { pk }, type, option).FirstOrDefault();
        }

        public DynamicObject LoadSingleNoDirty(Context ctx, object pk, DynamicObjectType type, OperateOption option)
        {
            return Read(ctx, new[] { pk }, type, option).FirstOrDefault();
        }

        private static DynamicObject[] Read(Context ctx, object[] pkArray, DynamicObjectType type, OperateOption option)
        {
            if (pkArray == null || pkArray.Length == 0)
            {
                return new DynamicObject[0];
            }
            IDataManager manager = DataManagerUtils.GetDataManager(type, new OLEDbDriver(ctx), option);
            return manager.Read(pkArray).OfType<DynamicObject>().ToArray();
        }

        public DynamicObject LoadSingle(Context ctx, object pk, BusinessInfo businessInfo, OQLFilter ofilter = null) { throw OperationEngineStandIn.NotSupported("LoadSingle"); }

        public DynamicObject[] LoadFromCache(Context ctx, string formid, List<SelectorItemInfo> selector, OQLFilter ofilter) { throw OperationEngineStandIn.NotSupported("LoadFromCache"); }

        public DynamicObject[] Load(Context ctx, string formid, List<SelectorItemInfo> selector = null, OQLFilter ofilter = null) { throw OperationEngineStandIn.NotSupported("Load"); }

        public DynamicObject[] Load(Context ctx, BusinessInfo businessInfo, List<SelectorItemInfo> selector, OQLFilter ofilter) { throw OperationEngineStandIn.NotSupported("Load"); }

        public DynamicObject[] Load(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter) { throw OperationEngineStandIn.NotSupported("Load"); }

        public DynamicObject[] LoadFromCache(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter) { throw OperationEngineStandIn.NotSupported("LoadFromCache"); }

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
