/*
 * Handles a save request. Revole parses the request JSON, loads the bill by primary key or creates
 * a new one, and maps the "Model" dictionary onto the data object. Execute then stops with an
 * error response if verification is on and messages were collected; otherwise it saves through the
 * bill model, and HandlerResult builds the response. Draft reuses Revole and HandlerResult around
 * a different operation. Flags read from the request are kept in fields and exposed through
 * overridden properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class Save : MapPropertyService
    {
        /// <summary>
        /// PK是否有值
        /// </summary>
        private bool _hasPKValue = false;

        public override void Execute()
        {
            // Clearing first means VerifyBill sees only text added after this point.
            SbVerifyResult.Clear();
            Revole();

            if (IsVerifyBaseDataField)
            {
                //校验单据的基础资料字段录入值是否正确
                bool isVerifySuccess = VerifyBill();
                // VerifyBill has already set the error response, so the method returns without
                // saving.
                if (!isVerifySuccess)
                {
                    return;
                }
            }

            // Model must be an IBillModel; otherwise the cast yields null and this call throws.
            ServiceContext.OperationResult = (Model as IBillModel).Save(Option);

            HandlerResult();
        }

        public virtual void Revole()
        {
            bool validateFlag = true;
            // The request is turned into a string and parsed as JSON. The license is checked for
            // the optional SubSystemId before any data is loaded.
            var json = JSONObject.Parse(Convert.ToString(ServiceContext.RequestDTO));
            string subSystemId = string.Empty;
            json.TryGetValue("SubSystemId", string.Empty, out subSystemId);
            PermissionInnerServiceHelper.LicenseValidate4WebService(Model.Context, BillBusinessInfo, subSystemId);
            // MapperEnable and NumberSearch are kept as objects; null or true later means enabled.
            // ValidateFlag defaults to true.
            json.TryGetValue("MapperEnable", out _enableMapper, true);
            json.TryGetValue("NumberSearch", out _numberSearch, true);
            json.TryGetValue("ValidateFlag", true, out validateFlag);

            // 获取单据内码
            object pkValue4Remote = null;
            // 新套model数据包中的参数json对象
            var jsonModel = (Dictionary<string, object>)json["Model"];
            // The primary key is looked up in the "Model" dictionary by exact name first, then
            // case-insensitively.
            var pkField = GetPKProperty(BillBusinessInfo);
            //assign pk value
            if (jsonModel.ContainsKey(pkField))
            {
                pkValue4Remote = jsonModel[pkField];
            }
            else
            {
                var pkEntry = jsonModel.FirstOrDefault(p => p.Key.EqualsIgnoreCase(pkField));
                pkValue4Remote = pkEntry.Value;
            }

            // A null, empty or "0" key creates a new bill between BeginIniti and EndIniti. Any
            // other key loads that bill, and HasPKValue then reports true.
            if (pkValue4Remote == null || pkValue4Remote.ToString() == "" || pkValue4Remote.ToString() == "0")
            {
                // 创建一个新的单据数据包
                Model.BeginIniti();
                Model.CreateNewData();
                Model.EndIniti();
            }
            else
            {
                (Model as IBillModel).Load(pkValue4Remote);
                _hasPKValue = true;
            }

            // 需要修改的字段Key集合
            var needUpdateFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Non-blank names in NeedUpDateFields go into a case-insensitive set that is passed to
            // the mapping.
            json.TryGetValue("NeedUpDateFields", out var needUpdateFiledsObj, true);
            if (needUpdateFiledsObj != null)
                foreach (var item in (IEnumerable)needUpdateFiledsObj)
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item))
                        needUpdateFields.Add(item.ToString());

            //是否清除明细行（默认清除明细行）
            json.TryGetValue("IsDeleteEntry", true, out _isDeleteEntry);

            // 需要返回数据的字段Key集合
            json.TryGetValue("NeedReturnFields", out var needReturnFiledsObj, true);
            // These names are read later by ResolveNeedReturnFields when HandlerResult builds
            // NeedReturnData.
            if (needReturnFiledsObj != null)
                foreach (var item in (IEnumerable)needReturnFiledsObj)
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item))
                        NeedReturnFields.Add(item.ToString());

            //是否验证基础资料字段
            bool isVerifyBaseDataField = false;
            json.TryGetValue("IsVerifyBaseDataField", false, out isVerifyBaseDataField);
            this.IsVerifyBaseDataField = isVerifyBaseDataField;

            // The head is mapped with row index 0: organisation fields first, then the other
            // properties with the primary key field name passed in, then summary data is filled.
            UpdateOrgField(jsonModel, 0);
            MapComplexProperty(BillBusinessInfo.GetForm().PkFieldName, jsonModel, Model.DataObject, 0, needUpdateFields);
            //处理汇总数据
            SummaryDataAndFill();

            // Options are set after mapping, so they affect only the following operation call.
            Option.SetVariableValue("MapperEnable", true);
            OperateOptionUtils.SetValidateFlag(Option, validateFlag);
        }

        /// <summary>
        /// 校验单据的基础资料字段录入值是否正确
        /// </summary>
        /// <returns></returns>
        private bool VerifyBill()
        {
            // Any non-blank collected text fails verification and becomes the message of one
            // failed operate result.
            string sbverifyresult = SbVerifyResult.ToString();

            if (!string.IsNullOrWhiteSpace(sbverifyresult))
            {
                Dictionary<string, object> errResult = new Dictionary<string, object>();
                Dictionary<string, object> result = new Dictionary<string, object>();
                errResult.Add("Result", result);

                IOperationResult operationResult = new OperationResult();
                operationResult.IsSuccess = false;
                operationResult.OperateResult.Add(
                    new OperateResult()
                    {
                        SuccessStatus = false,
                        Name = "关键字段",
                        Message = sbverifyresult
                    }
                );
                // The error response nests ResponseStatus under "Result", the same shape
                // HandlerResult uses but without Id or Number.
                result.Add("ResponseStatus", ResultConvertor.ResultConvert(operationResult));
                ServiceContext.ResponseDTO = errResult;
            }

            return string.IsNullOrWhiteSpace(sbverifyresult);
        }

        /// <summary>
        /// 处理结果
        /// </summary>
        public virtual void HandlerResult()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            Dictionary<string, object> resultdic = ResultConvertor.ResultConvert(ServiceContext.OperationResult);

            dic.Add("ResponseStatus", resultdic);
            // On success, Id is the first operate result's PKValue, so at least one result must
            // exist. On failure it is an empty string.
            dic.Add("Id", ServiceContext.OperationResult.IsSuccess ? ServiceContext.OperationResult.OperateResult[0].PKValue : string.Empty);

            Field fieldNumber = BillBusinessInfo.GetBillNoField();

            // Number is added only on success and only when the bill has a bill number field; it
            // is read from the current data object.
            if (ServiceContext.OperationResult.IsSuccess && fieldNumber != null)
            {
                object numberValue = fieldNumber.DynamicProperty.GetValueFast(Model.DataObject);

                string number = numberValue != null ? numberValue.ToString() : string.Empty;

                dic.Add("Number", number);
            }

            Dictionary<string, object> resultData = new Dictionary<string, object>();

            resultData.Add("Result", dic);

            var needFields = ResolveNeedReturnFields();
            // NeedReturnData is always a list holding one object.
            dic.Add("NeedReturnData", new List<JSONObject> { needFields });

            ServiceContext.ResponseDTO = resultData;
        }

        private void LoadData(object pkValue4Remote)
        {
            if ((pkValue4Remote == null) || (pkValue4Remote.ToString().Equals("0")))
            {
                return;
            }

            DynamicObject result = null;

            string filePKID = "";
            try
            {
                if (result != null)
                {
                    filePKID = result["FLOCALPKID"].ToString();
                }
                if (!ObjectUtils.IsNullOrEmpty(filePKID))
                {
                    (Model as IBillModel).Load(filePKID);

                    _hasPKValue = true;
                }
            }
            catch (Exception)
            {
                if (result != null)
                {
                    ObjectUtils.IsNullOrEmpty(filePKID);
                }
            }
        }

        object _enableMapper = true;
        object _numberSearch = true;

        protected override bool HasPKValue => _hasPKValue;

        /// <summary>
        /// Enabled when the stored value is null or true; a non-bool value would throw on the cast.
        /// </summary>
        protected override bool IsEnableMapper => _enableMapper == null || (bool)_enableMapper;

        protected override bool IsNumberSearch => _numberSearch == null || (bool)_numberSearch;

        bool _isDeleteEntry = true;

        /// <summary>
        /// Defaults to true and is replaced by the request's IsDeleteEntry value in Revole.
        /// </summary>
        public override bool IsDeleteEntry
        {
            get { return _isDeleteEntry; }
            set { _isDeleteEntry = value; }
        }
    }
}
