/*
 * Loads one bill for a web API view request and returns it as Result containing ResponseStatus and
 * the model's data object in ResponseDTO. The key comes from Id. If Id is empty or "0" and a
 * Number is given, the key is looked up by number within CreateOrgId. If no key results, an
 * exception names the service and the number.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class View : OperationWebServiceBase
    {
        public override void Execute()
        {
            JSONObject jSONObject = JSONObject.Parse(Convert.ToString(this.ServiceContext.RequestDTO));
            string value = jSONObject.GetValue<string>("Number", string.Empty);
            int num = ObjectUtils.Object2Int(jSONObject.Get("CreateOrgId"), 0);
            object pkValue = jSONObject.Get("Id");
            string text = ObjectUtils.Object2String(pkValue);
            // For example, {"Id":0,"Number":"X1"} resolves the key by looking up number X1.
            if ((text.Length == 0 || text == "0") && !ObjectUtils.IsNullOrEmpty(value))
            {
                pkValue = OperationUtil.GetPkByNumber(this.Model.Context, this.BillBusinessInfo, value, num);
            }
            else if (this.Model.BillBusinessInfo.GetForm().PkFieldType != EnumPkFieldType.String)
            {
                // For forms whose key is not a string, Id is converted to Int64 before loading, so
                // "100044" becomes 100044.
                pkValue = Convert.ToInt64(pkValue);
            }
            if (pkValue != null)
            {
                (this.Model as IBillModel).Load(pkValue);
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                // ResponseStatus carries whatever OperationResult already holds; this method does
                // not set it.
                dictionary.Add("ResponseStatus", this.ServiceContext.OperationResult);
                dictionary.Add("Result", this.Model.DataObject);
                Dictionary<string, object> resultDto = new Dictionary<string, object>();
                resultDto.Add("Result", dictionary);
                this.ServiceContext.ResponseDTO = resultDto;
                return;
            }
            throw new KDException("###", string.Format(ResManager.LoadKDString("执行服务{0}时，未发现编码为 {1}的数据。", "002012030013738", SubSystemType.BD, new object[0]), this.ServiceContext.ServiceModel.Name, value));
        }
    }
}
