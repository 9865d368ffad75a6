/*
 * Proxies conversion-rule operations to a remote convert service: rule existence checks, reading
 * rules and paths, saving and deleting rules, updating a rule's model version, and pushing
 * documents. The constructor turns on compression for the instance. SaveRules, Push and
 * UpdateConvertRuleVersion(ConvertRuleMetaData) branch on EnabledInputKingdeeXML. When it is
 * false, they use a separate NewConvertServiceProxy, JSON payloads or the V9 operation
 * respectively; when it is true, they send the objects directly. GetAllPaths switches the
 * instance's Format to Binary, and that setting stays for any later call.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Metadata
{
    /// <summary>
    ///转换服务代理类
    /// </summary>
    public class ConvertServiceProxy : BaseServiceProxy
    {
        public ConvertServiceProxy()
        {
            // Set at construction so that GetNewProxy copies it into the helper proxy as well.
            this.Compressed = true;
        }

        /// <summary>
        /// 转换服务客户端需实现该方法
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Metadata.ConvertService"; }
        }

        private NewConvertServiceProxy GetNewProxy()
        {
            // A fresh helper is built on each call, copying only the host and the three transport
            // flags. Settings such as Format or TimeOut are not carried over.
            return new NewConvertServiceProxy()
            {
                HostURL = this.HostURL,
                Compressed = this.Compressed,
                CompressedApk = this.CompressedApk,
                Stateless = this.Stateless
            };
        }

        /// <summary>
        /// 判断指定主键的转换规则是否存在
        /// </summary>
        public bool IsExistConvertRuleID(String convertRuleId)
        {
            return this.ExecuteService<bool>("IsExistConvertRuleID", convertRuleId);
        }

        /// <summary>
        /// 获取指定单据下的所有转换规则
        /// </summary>
        /// <param name="formID"></param>
        /// <returns></returns>
        public List<ConvertBillElement> GetConvertBills(FormOperationEnum op, String formID, bool isOnlyDefault = true)
        {
            // isOnlyDefault defaults to true, so callers get only default rules unless they pass
            // false.
            return this.ExecuteService<List<ConvertBillElement>>("GetConvertBills", op, formID, isOnlyDefault);
        }

        /// <summary>
        /// 转换路径
        /// </summary>
        /// <returns>转换路径</returns>
        public List<ConvertRulePath> GetAllPaths()
        {
            // Format is never reset, so every call made on this instance after GetAllPaths also
            // uses binary format.
            this.Format = MessageFormats.Binary;
            return this.ExecuteService<List<ConvertRulePath>>("GetAllPaths");
        }

        /// <summary>
        /// 根据传入的转化规则Id 获取转化规则信息
        /// </summary>
        public ConvertRuleMetaData GetConvertRule(string Id)
        {
            return this.ExecuteService<ConvertRuleMetaData>("GetConvertRule", Id);
        }


        /// <summary>
        /// 根据传入的转化规则Id 获取转化规则信息
        /// </summary>
        public ConvertRuleMetaData GetConvertRuleByRunTime(string Id, bool runTime)
        {
            return this.ExecuteService<ConvertRuleMetaData>("GetConvertRuleByRunTime", Id, runTime);
        }

        /// <summary>
        /// 获取元数据下转化规则列表 
        /// </summary>
        /// <param name="sourceFormId">转化来源列表</param>
        /// <param name="targetFormId">转化目标列表</param>
        /// <returns></returns>
        public List<ConvertRuleMetaData> GetRulesByFormId(string sourceFormId, string targetFormId)
        {
            return this.ExecuteService<List<ConvertRuleMetaData>>("GetRulesByFormId", sourceFormId, targetFormId);
        }


        /// <summary>
        /// 获取所有表单的转换规则
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetRules()
        {
            return this.ExecuteService<DynamicObjectCollection>("GetRules");
        }

        /// <summary>
        /// 保存单据转换
        /// </summary>
        public void SaveRules(List<ConvertRuleMetaData> rules, string[] oldIds, ISV isv)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The first argument is passed as null; rules, oldIds and isv follow in the same
                // order as the direct path.
                GetNewProxy().SaveRules(null, rules, oldIds, isv);
            }
            else
            {
                this.ExecuteService<Object>("SaveRules", rules, oldIds, isv);
            }
        }

        /// <summary>
        /// 删除指定来源单据和目标单据间的转换规则
        /// </summary>
        /// <param name="sourceFormId"></param>
        /// <param name="targetFormId"></param>
        public void DeleteRules(string sourceFormId, string targetFormId)
        {
            this.ExecuteService<Object>("DeleteRules", sourceFormId, targetFormId);
        }

        /// <summary>
        /// 判断指定ID的转换规则是否存在
        /// </summary>
        public bool IsConvertRuleExist(string id)
        {
            return this.ExecuteService<bool>("IsConvertRuleExist", id);
        }


        /// <summary>
        /// 下推服务接口
        /// </summary>
        /// <param name="serviceArgs">下推服务参数</param>
        /// <param name="option">操作参数</param> 
        /// <return>返回操作的结果</return>
        public ConvertOperationResult Push(PushArgs serviceArgs, OperateOption option = null)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // Stays empty when no rule object is supplied, and the empty string is sent as the
                // rule id.
                String convertRuleId = String.Empty;
                if (serviceArgs.ConvertRule != null)
                {
                    convertRuleId = serviceArgs.ConvertRule.Id;

                    // Clears the caller's ConvertRule before serialization so only its Id travels
                    // separately. For example, a rule with Id "R1" gives JSON without the rule and
                    // convertRuleId "R1". The caller's PushArgs keeps ConvertRule as null
                    // afterwards.
                    serviceArgs.ConvertRule = null;
                }

                Dictionary<String, Object> dicOption = null;
                if (option != null)
                {
                    // Only the option's variables are serialized, not the OperateOption object
                    // itself.
                    dicOption = option.GetVariables();
                }

                String serviceArgsJson = this.JsonProxy.Serialize(serviceArgs);
                // A missing option is sent as an empty string rather than null.
                String optionJson = dicOption == null ? String.Empty : this.JsonProxy.Serialize(dicOption);

                return ExecuteService<ConvertOperationResult>("PushV92", serviceArgsJson, convertRuleId, optionJson);
            }
            else
            {
                // Sends the original objects, with ConvertRule untouched.
                return ExecuteService<ConvertOperationResult>("Push", serviceArgs, option);
            }

        }

        /// <summary>
        /// 获取所有ID下的所有转换规则数据
        /// </summary>
        /// <param name="sourceFormId"></param>
        /// <param name="targetFormId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetRuleDatas(String sourceFormId, String targetFormId)
        {
            // The source and target form IDs are sent in that order.
            return ExecuteService<DynamicObjectCollection>("GetRuleDatas", sourceFormId, targetFormId);
        }

        /// <summary>
        /// 删除一个单据转换规则
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        public void DeleteRule(String ruleId)
        {
            ExecuteService<object>("DeleteRule", ruleId);
        }

        /// <summary>
        /// 会写指定单据转换规则元数据的建模版本信息
        /// </summary>
        /// <param name="baseMeta">转换规则元数据</param>
        /// <returns></returns>
        public void UpdateConvertRuleVersion(ConvertRuleMetaData baseMeta)
        {
            // A null rule is ignored silently, with no call and no error.
            if (baseMeta == null)
                return;

            if (!this.EnabledInputKingdeeXML)
            {
                // Only the Id and ModelTypeId, cast to int, reach the service here; the rest of
                // the metadata is not sent.
                this.UpdateConvertRuleVersion(baseMeta.Id, (int)baseMeta.ModelTypeId);
            }
            else
            {
                ExecuteService<object>("UpdateConvertRuleVersion", baseMeta);
            }
        }


        /// <summary>
        /// 会写指定单据转换规则元数据的建模版本信息
        /// </summary>
        /// <param name="convertId">目标单据转换规则Id</param>
        /// <param name="modelTypeId">建模版本 0：标准 1：精简版 2：开发版</param>
        /// <returns></returns>
        public void UpdateConvertRuleVersion(String convertId, int modelTypeId)
        {
            // Uses the V9 operation name, which the non-XML branch of the metadata overload also
            // relies on.
            ExecuteService<object>("UpdateConvertRuleVersionV9", convertId, modelTypeId);
        }
    }
}
