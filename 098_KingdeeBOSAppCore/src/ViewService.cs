// Kingdee.BOS.App.Core (part 098): the view (read) service 063's ServiceFactory names for IViewService. Reads by primary
// key go through the ORM's data manager over the data layer (the type's tables, entry rows too; see DBService for the
// references); reads by form id or filter find the keys through the query service over the form's stored metadata
// (MetaDataService) and read those. The operation validators belong to the application server's operation engine, which
// is not in the tree (see OperationEngineStandIn).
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

        /// <summary>The form's object with the key, if the filter keeps it (null otherwise).</summary>
        public DynamicObject LoadSingle(Context ctx, object pk, BusinessInfo businessInfo, OQLFilter ofilter = null)
        {
            OQLFilter filter = new OQLFilter { new OQLFilterHeadEntityItem { FilterString = businessInfo.GetForm().PkFieldName + " = @FPKValue" } };
            foreach (OQLFilterItem item in ofilter ?? new OQLFilter())
            {
                filter.Add(item);
            }
            return this.Load(ctx, businessInfo, null, filter, new SqlParam("@FPKValue", KDDbType.Object, pk)).FirstOrDefault();
        }

        /// <summary>As Load by form id (read from the database each time).</summary>
        public DynamicObject[] LoadFromCache(Context ctx, string formid, List<SelectorItemInfo> selector, OQLFilter ofilter)
        {
            return this.Load(ctx, formid, selector, ofilter);
        }

        /// <summary>The objects of the stored form (its metadata by id) that the filter keeps; see Load by BusinessInfo.</summary>
        public DynamicObject[] Load(Context ctx, string formid, List<SelectorItemInfo> selector = null, OQLFilter ofilter = null)
        {
            IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                return this.Load(ctx, ((FormMetadata)metaDataService.Load(ctx, formid)).BusinessInfo, selector, ofilter);
            }
            finally
            {
                ServiceFactory.CloseService(metaDataService);
            }
        }

        /// <summary>
        /// The form's objects whose rows meet every filter item (no filter: all), in key order, with the selected fields
        /// only when a selector is given (all fields otherwise).
        /// </summary>
        public DynamicObject[] Load(Context ctx, BusinessInfo businessInfo, List<SelectorItemInfo> selector, OQLFilter ofilter)
        {
            return this.Load(ctx, businessInfo, selector, ofilter, new SqlParam[0]);
        }

        private DynamicObject[] Load(Context ctx, BusinessInfo businessInfo, List<SelectorItemInfo> selector, OQLFilter ofilter, params SqlParam[] sqlParams)
        {
            QueryBuilderParemeter para = new QueryBuilderParemeter
            {
                FormId = businessInfo.GetForm().Id,
                BusinessInfo = businessInfo,
                FilterClauseWihtKey = string.Join(" AND ", (ofilter ?? new OQLFilter()).Where(p => !string.IsNullOrWhiteSpace(p.FilterString)).Select(p => "(" + p.FilterString + ")"))
            };
            para.SqlParams.AddRange(sqlParams);
            BusinessInfo info = selector == null || selector.Count == 0 ? businessInfo : businessInfo.GetSubBusinessInfo(selector.Select(p => p.Key).ToList());
            return this.Load(ctx, info.GetDynamicObjectType(), para);
        }

        public DynamicObject[] Load(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter)
        {
            return this.LoadWithCache(ctx, QueryKeys(ctx, queryParemeter), type, false);
        }

        public DynamicObject[] LoadFromCache(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter)
        {
            return this.Load(ctx, type, queryParemeter);
        }

        /// <summary>
        /// The primary keys of the query's form that its filter keeps, each once, in key order (the parameter is set to
        /// select and order by the key, with the form's metadata when it names only the form id).
        /// </summary>
        private static object[] QueryKeys(Context ctx, QueryBuilderParemeter para)
        {
            IQueryService queryService = ServiceFactory.GetService<IQueryService>(ctx);
            try
            {
                string pkFieldName = para.BusinessInfo != null ? para.BusinessInfo.GetForm().PkFieldName : null;
                if (pkFieldName == null)
                {
                    IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
                    try
                    {
                        para.BusinessInfo = ((FormMetadata)metaDataService.Load(ctx, para.FormId)).BusinessInfo;
                        pkFieldName = para.BusinessInfo.GetForm().PkFieldName;
                    }
                    finally
                    {
                        ServiceFactory.CloseService(metaDataService);
                    }
                }
                para.SelectItems = SelectorItemInfo.CreateItems(pkFieldName);
                para.OrderByClauseWihtKey = pkFieldName;
                return queryService.GetDynamicObjectCollection(ctx, para).Select(p => p[0]).Distinct().ToArray();
            }
            finally
            {
                ServiceFactory.CloseService(queryService);
            }
        }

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
