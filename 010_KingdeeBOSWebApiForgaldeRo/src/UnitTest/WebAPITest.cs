/*
 * Defines serializable web API test cases and the binder that loads them from dcxml. Each case
 * names a form, an operation number and a JSON request, and Test runs it through
 * WebApiServiceCall.Execute and reads IsSuccess from the nested response. Subclasses for Save,
 * Delete, Submit, Audit and UnAudit supply the operation number, build the JSON, and override
 * ErrorMessage to name the operation. WebAPITestCollection holds the cases, and
 * WebAPITestDcxmlBinder maps dcxml element names to these types so a test file can list them.
 * ErrorMessageDetail is written only by a failing Test, so ErrorMessage carries detail only after
 * such a call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS.WebApi.ForgaldeRo;
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.WebApi.ForgaldeRo.UnitTest
{
    /// <summary>
    /// WebAPI操作测试抽象子类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public abstract class WebAPITest
    {
        /// <summary>
        /// 业务对象FormId
        /// </summary>
        [SimpleProperty]
        public string FormId
        {
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public string ErrorMessageDetail
        {
            // Stays null until a Test call reports failure; a later passing call on the same
            // object does not clear it.
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public virtual string ErrorMessage
        {
            get
            {
                // Joins localized text around FormId and the detail; subclasses replace this to
                // insert the operation's name.
                string errorMessage = ResManager.LoadKDString("业务对象（", "0022915000003767", SubSystemType.BD) + this.FormId + ResManager.LoadKDString("）Web API测试不成功", "0022915000003768", SubSystemType.BD)
                + ResManager.LoadKDString("\r\n详细信息:\r\n", "0022915000003763", SubSystemType.BD) + this.ErrorMessageDetail;
                return errorMessage;

            }
        }

        /// <summary>
        /// 操作编码
        /// </summary>
        public abstract string OperationNumber { get; }

        /// <summary>
        /// 请求参数Json格式
        /// </summary>
        public abstract string JsonData { get; }

        /// <summary>
        ///测试WebAPI操作服务
        /// </summary>
        /// <param name="context">自定义上下文</param>
        /// <returns></returns>
        public virtual bool Test(Context context)
        {
            string jsonData = this.JsonData;
            // A null or empty request fails the test at once, without calling the service and
            // without recording any detail.
            if (jsonData == null || jsonData == string.Empty)
            {
                return false;
            }
            // Execute finds the operation by this number on the form's cached metadata.
            object result = WebApiServiceCall.Execute(context, this.FormId, this.OperationNumber, jsonData);
            // The casts assume the response is nested dictionaries: Result, then ResponseStatus,
            // then IsSuccess.
            object isSuccess = ((Dictionary<string, object>)((Dictionary<string, object>)((Dictionary<string, object>)result)["Result"])["ResponseStatus"])["IsSuccess"];
            bool parseSuccess = false;
            bool success = false;
            // IsSuccess is parsed from its string form, so a boolean true or the text "True" both
            // give success. Any other text leaves parseSuccess false, and the test fails with no
            // detail.
            parseSuccess = bool.TryParse(isSuccess.ToString(), out success);
            if (parseSuccess && !success)
            {

                // Errors is read as a list of dictionaries. Each key/value pair becomes one
                // "key:value" line, so an error with two entries adds two lines.
                List<object> errorList = (List<object>)((Dictionary<string, object>)((Dictionary<string, object>)((Dictionary<string, object>)result)["Result"])["ResponseStatus"])["Errors"];
                StringBuilder details = new StringBuilder();
                foreach (var errorResult in errorList)
                {
                    Dictionary<string, object> oneError = (Dictionary<string, object>)errorResult;
                    foreach (KeyValuePair<string, object> fieldError in oneError)
                    {
                        string errormessage = fieldError.Key + ":" + fieldError.Value;
                        details.AppendLine(errormessage);
                    }

                }
                // Detail is replaced, not appended, on each failing call.
                this.ErrorMessageDetail = details.ToString();
            }
            // A parsed value is returned as is; an unparsable one counts as failure.
            if (parseSuccess)
            {
                return success;
            }
            return false;
        }
    }

    /// <summary>
    /// WebAPI保存测试类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class WebAPISaveTest : WebAPITest
    {
        /// <summary>
        /// 请求保存参数
        /// </summary>
        [SimpleProperty]
        public string SaveData
        {
            // Sent unchanged as the request body; leaving it empty makes Test return false without
            // calling the service.
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public override string ErrorMessage
        {
            get
            {
                string formName = "（" + this.FormId + "）";
                // Same layout as the base message, but with the localized operation name placed
                // between the form id and the failure text.
                string errorMessage = ResManager.LoadKDString("业务对象", "0022915000003760", SubSystemType.BD) + formName + ResManager.LoadKDString("保存", "0022915000003765", SubSystemType.BD) + ResManager.LoadKDString("Web API测试不成功", "0022915000003762", SubSystemType.BD) + ResManager.LoadKDString("\r\n详细信息:\r\n", "0022915000003763", SubSystemType.BD) + this.ErrorMessageDetail;
                return errorMessage;

            }
        }

        /// <summary>
        /// 测试保存操作
        /// </summary>
        public override string OperationNumber
        {
            get
            {
                // Operation number that Test passes to Execute, which looks it up on the form's
                // operations.
                return "Save";
            }
        }

        /// <summary>
        /// 请求参数Json格式
        /// </summary>
        public override string JsonData
        {
            get
            {
                return this.SaveData;
            }
        }


    }

    /// <summary>
    /// WebAPI删除测试类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class WebAPIDeleteTest : WebAPITest
    {
        /// <summary>
        /// 要删的单据编码
        /// </summary>
        [SimpleProperty]
        public string Numbers
        {
            // Placed verbatim between quotes in JsonData, so it travels as a single string value.
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public override string ErrorMessage
        {
            get
            {
                string formName = "（" + this.FormId + "）";
                string errorMessage = ResManager.LoadKDString("业务对象", "0022915000003760", SubSystemType.BD) + formName + ResManager.LoadKDString("删除", "0022915000003764", SubSystemType.BD) + ResManager.LoadKDString("Web API测试不成功", "0022915000003762", SubSystemType.BD) + ResManager.LoadKDString("\r\n详细信息:\r\n", "0022915000003763", SubSystemType.BD) + this.ErrorMessageDetail;
                return errorMessage;

            }
        }

        /// <summary>
        /// 操作编码
        /// </summary>
        public override string OperationNumber
        {
            get
            {
                return "Delete";
            }
        }

        /// <summary>
        /// 请求参数Json格式
        /// </summary>
        public override string JsonData
        {
            get
            {
                // For example, Numbers "A001" gives {"CreateOrgId":0,"Numbers":"A001"}. A null
                // Numbers gives an empty string value, so this body is never empty and Test always
                // calls the service.
                return "{\"CreateOrgId\":0,\"Numbers\":\"" + this.Numbers + "\"}";
            }
        }
    }

    /// <summary>
    /// WebAPI提交测试类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class WebAPISubmitTest : WebAPITest
    {

        /// <summary>
        /// 要提交的单据编码
        /// </summary>
        [SimpleProperty]
        public string Numbers
        {
            // Sent in the same body shape as the delete test, under the Submit operation.
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public override string ErrorMessage
        {
            get
            {
                string formName = "（" + this.FormId + "）";
                string errorMessage = ResManager.LoadKDString("业务对象", "0022915000003760", SubSystemType.BD) + formName + ResManager.LoadKDString("提交", "0022915000003766", SubSystemType.BD) + ResManager.LoadKDString("Web API测试不成功", "0022915000003762", SubSystemType.BD) + ResManager.LoadKDString("\r\n详细信息:\r\n", "0022915000003763", SubSystemType.BD) + this.ErrorMessageDetail;
                return errorMessage;

            }
        }

        /// <summary>
        /// 操作编码
        /// </summary>
        public override string OperationNumber
        {
            get
            {
                // Submit runs the workflow-aware submit path when the form's operation maps to it.
                return "Submit";
            }
        }

        /// <summary>
        /// 请求参数Json格式
        /// </summary>
        public override string JsonData
        {
            get
            {
                return "{\"CreateOrgId\":0,\"Numbers\":\"" + this.Numbers + "\"}";
            }
        }
    }

    /// <summary>
    /// WebAPI审核测试类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class WebAPIAuditTest : WebAPITest
    {
        /// <summary>
        /// 要提交的单据编码
        /// </summary>
        [SimpleProperty]
        public string Numbers
        {
            // Sent in the same body shape as the delete test, under the Audit operation.
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public override string ErrorMessage
        {
            get
            {
                string formName = "（" + this.FormId + "）";
                string errorMessage = ResManager.LoadKDString("业务对象", "0022915000003760", SubSystemType.BD) + formName + ResManager.LoadKDString("审核", "0022915000003761", SubSystemType.BD) + ResManager.LoadKDString("Web API测试不成功", "0022915000003762", SubSystemType.BD) + ResManager.LoadKDString("\r\n详细信息:\r\n", "0022915000003763", SubSystemType.BD) + this.ErrorMessageDetail;
                return errorMessage;

            }
        }

        /// <summary>
        /// 操作编码
        /// </summary>
        public override string OperationNumber
        {
            get
            {
                return "Audit";
            }
        }

        /// <summary>
        /// 请求参数Json格式
        /// </summary>
        public override string JsonData
        {
            get
            {
                return "{\"CreateOrgId\":0,\"Numbers\":\"" + this.Numbers + "\"}";
            }
        }
    }

    /// <summary>
    /// WebAPI反审核测试类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class  WebAPIUnAuditTest : WebAPITest
    {

        /// <summary>
        /// 要提交的单据编码
        /// </summary>
        [SimpleProperty]
        public string Numbers
        {
            // Sent in the same body shape as the delete test, under the UnAudit operation.
            get;
            set;
        }

        /// <summary>
        /// ErrorMessage属性,与Test方法配合使用。
        /// </summary>
        public override string ErrorMessage
        {
            get
            {
                string formName = "（" + this.FormId + "）";
                string errorMessage = ResManager.LoadKDString("业务对象", "0022915000003760", SubSystemType.BD) + formName + ResManager.LoadKDString("反审核", "0022915000003770", SubSystemType.BD) + ResManager.LoadKDString("Web API测试不成功", "0022915000003762", SubSystemType.BD) + ResManager.LoadKDString("\r\n详细信息:\r\n", "0022915000003763", SubSystemType.BD) + this.ErrorMessageDetail;
                return errorMessage;

            }
        }

        /// <summary>
        /// 操作编码
        /// </summary>
        public override string OperationNumber
        {
            get
            {
                return "UnAudit";
            }
        }

        /// <summary>
        /// 请求参数Json格式
        /// </summary>
        public override string JsonData
        {
            get
            {
                return "{\"CreateOrgId\":0,\"Numbers\":\"" + this.Numbers + "\"}";
            }
        }
    }

    /// <summary>
    /// WebAPI测试集合类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class WebAPITestCollection
    {

        /// <summary>
        /// Starts as an empty list, so a collection with no entries runs no cases. The setter may
        /// replace it, which deserialization can use.
        /// </summary>
        private List<WebAPITest> invokeList;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public WebAPITestCollection()
        {
            this.invokeList = new List<WebAPITest>();
        }

        /// <summary>
        /// web api 服务列表
        /// </summary>
        [CollectionPropertyAttribute]
        public List<WebAPITest> InvokeList
        {
            get
            {
                return this.invokeList;
            }
            set
            {
                this.invokeList = value;
            }
        }

    }

    /// <summary>
    /// WebAPI测试配置文件绑定
    /// </summary>
    public class WebAPITestDcxmlBinder : DcxmlBinder
    {
        /// <summary>
        /// Maps dcxml element names to ORM entity types. It is filled once in the static
        /// constructor, so only these six element names bind.
        /// </summary>
        static Dictionary<string, IDataEntityType> _dts;
        static WebAPITestDcxmlBinder()
        {
            _dts = new Dictionary<string, IDataEntityType>();
            _dts.Add("WebAPITestCollection", OrmUtils.GetDataEntityType(typeof(WebAPITestCollection)));
            _dts.Add("WebAPISaveTest", OrmUtils.GetDataEntityType(typeof(WebAPISaveTest)));
            _dts.Add("WebAPIDeleteTest", OrmUtils.GetDataEntityType(typeof(WebAPIDeleteTest)));
            _dts.Add("WebAPISubmitTest", OrmUtils.GetDataEntityType(typeof(WebAPISubmitTest)));
            _dts.Add("WebAPIAuditTest", OrmUtils.GetDataEntityType(typeof(WebAPIAuditTest)));
            _dts.Add("WebAPIUnAuditTest", OrmUtils.GetDataEntityType(typeof(WebAPIUnAuditTest)));

        }

        /// <summary>
        /// 尝试绑定类型
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out Kingdee.BOS.Orm.Metadata.DataEntity.IDataEntityType result)
        {
            // An unknown element name returns false, with result left at its default.
            return _dts.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// 获取对象类型
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public override Kingdee.BOS.Orm.Metadata.DataEntity.IDataEntityType GetDataEntityType(object dataEntity)
        {
            // Falls back to the ORM type of the object's runtime class when the base binder finds
            // none; a null entity still yields null.
            IDataEntityType dd = base.GetDataEntityType(dataEntity);
            if (dd == null && dataEntity != null)
            {
                dd = OrmUtils.GetDataEntityType(dataEntity.GetType());
            }
            return dd;
        }
    }
}
