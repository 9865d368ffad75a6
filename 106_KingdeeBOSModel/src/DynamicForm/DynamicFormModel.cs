// Kingdee.BOS.Model (part 106): the data model of a dynamic form (031 AbstractDynamicFormModel).
// It loads referenced base data through the view service and checks function permissions of
// its rows through the permission service. Written from its callers (062 MobileTrackService);
// the loaders that no caller reaches yet say so.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Model.DynamicForm
{
    /// <summary>
    /// A form data model that fetches referenced base data and checks row permissions through
    /// platform services. The single and batch reference loads each take a view service from
    /// ServiceFactory, load by primary key or by query, and close the service in a finally block,
    /// so every call opens and releases its own service. LoadFieldDataWithCoreFilter screens out
    /// empty keys before reaching LoadReferenceData. FuncPermissionAuth turns rows into
    /// BusinessObject entries, sends them to the permission service in one call and writes each
    /// row's key back onto its result.
    /// </summary>
    public class DynamicFormModel : AbstractDynamicFormModel
    {
        private const string NotServed = "This loader of the form model has no caller yet.";

        public DynamicFormModel()
        {
        }

        /// <summary>
        /// Values chosen on the client go straight through SetItemValueByID, with no extra
        /// client-side handling.
        /// </summary>
        public override void SetItemValueByIDFromClient(string key, object id, int row)
        {
            this.SetItemValueByID(key, id, row);
        }

        public override void SetItemValueByNumber(string key, string number, int row)
        {
            throw new NotSupportedException(NotServed);
        }

        public override void SetItemValueByField(string key, string fieldKey, string fieldValue, int row)
        {
            throw new NotSupportedException(NotServed);
        }

        public override void SetItemValueByNumbers(string key, string[] numbers, int startRow)
        {
            throw new NotSupportedException(NotServed);
        }

        public override List<BatchBaseDataQueryParam> LoadFieldDataWithCoreFilter(BaseDataField baseDataField, string[] numbers, int startRow)
        {
            throw new NotSupportedException(NotServed);
        }

        public override List<BatchBaseDataQueryParam> LoadFieldDataWithCoreFilter(BatchBaseDataQueryInputParam queryParam)
        {
            throw new NotSupportedException(NotServed);
        }

        public override void SetCombinedValue(string combinedKey, string valueKey, object value, int row)
        {
            throw new NotSupportedException(NotServed);
        }

        /// <summary>
        /// The base data of the field with that key (null for an empty key).
        /// </summary>
        public override DynamicObject LoadFieldDataWithCoreFilter(BaseDataField field, object pkValue, DynamicObject activeRow)
        {
            // A key that is null, blank or whose text is "0" means no reference: 0L, "" and " "
            // all return null here without opening a service. Other values, such as 15, go on to
            // LoadReferenceData.
            if (field == null || pkValue == null || string.IsNullOrWhiteSpace(Convert.ToString(pkValue)) || Convert.ToString(pkValue) == "0")
            {
                return null;
            }
            // Loads by the field's RefFormDynamicObjectType, the shape of the referenced form's
            // data.
            return this.LoadReferenceData(field.RefFormDynamicObjectType, pkValue);
        }

        public override DynamicObject LoadReferenceData(DynamicObjectType dt, object pkValue)
        {
            IViewService service = ServiceFactory.GetViewService(this.Context);
            // The finally block closes the service even when LoadSingle throws; both batch loads
            // below follow the same rule.
            try
            {
                return service.LoadSingle(this.Context, pkValue, dt);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public override DynamicObject[] LoadReferenceDataBatch(DynamicObjectType dt, object[] pkValues)
        {
            IViewService service = ServiceFactory.GetViewService(this.Context);
            try
            {
                return service.Load(this.Context, pkValues, dt);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public override DynamicObject[] LoadReferenceDataBatch(DynamicObjectType dt, QueryBuilderParemeter queryParemeter)
        {
            IViewService service = ServiceFactory.GetViewService(this.Context);
            try
            {
                return service.Load(this.Context, dt, queryParemeter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public override int GetFileStorgaeType()
        {
            throw new NotSupportedException(NotServed);
        }

        public override DynamicObject[] LoadFileInfos(string[] fileIds)
        {
            throw new NotSupportedException(NotServed);
        }

        /// <summary>
        /// The function permission of each row: one business object per row (the form, its
        /// permission control, the row's primary key and main organisation) checked by the
        /// permission service; each result carries the row's primary key as its Id.
        /// </summary>
        public override List<PermissionAuthResult> FuncPermissionAuth(IEnumerable<DynamicObject> datas, string strPermissionItemId, string strFuncName = null, bool bUseFilterScope = true)
        {
            // Materialised once, so datas is enumerated a single time. An empty input returns an
            // empty list without calling the permission service.
            List<DynamicObject> rows = datas.ToList();
            if (rows.Count == 0)
            {
                return new List<PermissionAuthResult>();
            }
            // The bill's business info wins when it is set, otherwise the form's own is used; its
            // form and main organisation field drive every row below.
            BusinessInfo info = this.BillBusinessInfo ?? this.BusinessInfo;
            Kingdee.BOS.Core.Metadata.FormElement.Form form = info.GetForm();
            OrgField orgField = info.MainOrgField;
            List<BusinessObject> bizObjects = new List<BusinessObject>();
            foreach (DynamicObject row in rows)
            {
                long orgId = 0;
                // The organisation is read through the org field's "_Id" property: a field with
                // PropertyName "SaleOrgId" is read from "SaleOrgId_Id". With no org field, with a
                // row that lacks that property, or with a null value, the organisation is 0.
                if (orgField != null && row.DynamicObjectType.Properties.ContainsKey(orgField.PropertyName + "_Id"))
                {
                    orgId = Convert.ToInt64(row[orgField.PropertyName + "_Id"] ?? 0L);
                }
                BusinessObject bizObject = new BusinessObject(orgId);
                bizObject.Id = form.Id;
                bizObject.PermissionControl = form.SupportPermissionControl;
                bizObject.pkId = Convert.ToString(row["Id"]);
                bizObjects.Add(bizObject);
            }
            IPermissionService service = ServiceFactory.GetPermissionService(this.Context);
            List<PermissionAuthResult> results;
            try
            {
                results = service.FuncPermissionAuth(this.Context, bizObjects, strPermissionItemId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            // Results are matched to rows by position, so the permission service must answer in
            // the order it was given. The loop stops at the shorter list, and any extra results
            // keep their own Id.
            for (int i = 0; i < results.Count && i < bizObjects.Count; i++)
            {
                results[i].Id = bizObjects[i].pkId;
            }
            return results;
        }
    }
}
