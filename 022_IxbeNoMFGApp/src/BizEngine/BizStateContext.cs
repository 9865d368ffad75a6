/*
 * Carries the shared state of one state-transfer run: the context, business info, options, a
 * plug-in proxy and a result that starts as successful. The input entities are kept by the string
 * form of their primary key. A validation error or Remove takes an entity out of that set, so
 * later reads of InputBizData no longer return it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App.ServicePlugIn;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.BizEngine
{
    public class BizStateContext
    {
        private Dictionary<string, DynamicObject> _inputDataEntities;

        public BizStateContext(Context ctx, BusinessInfo info, IEnumerable<DynamicObject> inputBizData)
        {
            this.Context = ctx;
            this.BusinessInfo = info;
            this.OperationResult = new OperationResult();
            this.OperationResult.IsSuccess = true;
            this.ForceNoTransaction = false;
            this.EventProxy = new StateTransferPlugInProxy();
            this.Option = OperateOption.Create();

            this._inputDataEntities = new Dictionary<string, DynamicObject>();

            foreach (DynamicObject dataEntity in inputBizData)
            {
                // A repeated primary key overwrites the earlier entry, so only the last entity
                // with that key is kept.
                this._inputDataEntities[Convert.ToString(OrmUtils.GetPrimaryKeyValue(dataEntity, true))] = dataEntity;
            }
        }

        public BusinessInfo BusinessInfo { get; private set; }

        public OperateOption Option { get; set; }

        public Context Context { get; set; }

        public string OperationNumber { get; set; }

        public IOperationResult OperationResult { get; private set; }

        public List<DynamicObject> InputBizData
        {
            get
            {
                // Returns a new list on each call, so callers can call Remove or
                // AddValidationError while looping over it.
                return _inputDataEntities.Values.ToList();
            }
        }

        public bool ForceNoTransaction { get; set; }

        public bool IsExecuteForward { get; set; }

        public StateTransferPlugInProxy EventProxy { get; set; }

        public void AddValidationError(string dispField, string billPkId, string message)
        {
            // The error is logged under the fixed code StateTransfer001 at Error level.
            this.OperationResult.ValidationErrors.Add(new ValidationErrorInfo(
                dispField, billPkId, 0, 0, "StateTransfer001", message, "", ErrorLevel.Error));

            // Only a Form service marks the whole result failed; other service types keep
            // IsSuccess true and just drop the failing entity.
            if (Context.ServiceType == WebType.Form)
                this.OperationResult.IsSuccess = false;

            if (_inputDataEntities.ContainsKey(billPkId))
            {
                _inputDataEntities.Remove(billPkId);
            }
        }

        public void Remove(string billPkId)
        {
            if (_inputDataEntities.ContainsKey(billPkId))
                _inputDataEntities.Remove(billPkId);
        }
    }
}
