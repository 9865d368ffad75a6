/*
 * Runs an operation on a new, unsaved data object built from the request's "Model" dictionary,
 * passing the optional "Parameters" value through Option to
 * BusinessDataServiceHelper.DoNothingWithDataEntity.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class DoNothing : MapPropertyService
    {
        protected override bool IgnorePKValue
        {
            get
            {
                return false;
            }
        }
        public override void Execute()
        {
            var jsonObj = JSONObject.Parse(Convert.ToString(ServiceContext.RequestDTO));
            var para = jsonObj.GetValue<object>("Parameters", null);

            Model.BeginIniti();
            Model.CreateNewData();
            Model.EndIniti();
            // "Model" must be present and be a dictionary; otherwise the lookup or the cast
            // throws.
            var mvo = (Dictionary<string, object>)((Dictionary<string, object>)jsonObj)["Model"];
            UpdateOrgField(mvo);//更新组织字段
            MapComplexProperty(BillBusinessInfo.GetForm().PkFieldName, mvo, Model.DataObject, 0, null);
            // Parameters is null when absent and is still stored under the same variable name.
            Option.SetVariableValue("Parameters", para);
            ServiceContext.OperationResult = BusinessDataServiceHelper.DoNothingWithDataEntity(Model.Context,
                Model.BillBusinessInfo, new DynamicObject[] { Model.DataObject }, ServiceContext.FormOperation.Operation, Option);
        }


    }
}
