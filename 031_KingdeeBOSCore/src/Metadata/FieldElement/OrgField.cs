/*
 * Describes an organization field in form metadata. It sets the element type and default
 * data-range settings, and stores the organization options: main-organization flag, business
 * relation and relation field. It also works out which other organization field a business
 * organization follows. At run time GetBizOrgField and GetRefOrgValue both read OrgBizRel and
 * OrgBizRelField, and fall back to the form's main organization field when no relation field is
 * named. At design time CheckLookupObject warns when the lookup object differs from OrgLookUpId.
 * PropertyChangingCheck follows the OrgBizRelField chain through CheckOrgRef to reject circular
 * references between organization fields.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 组织字段
    /// </summary>
    [Serializable]
    public class OrgField : BaseDataField
    {
        /// <summary>
        /// 组织字段的LookUpId
        /// </summary>
        private const string OrgLookUpId = "3f8da3f4-fe84-4456-9548-7c2c38b7c57f";

        /// <summary>
        /// 构造函数
        /// </summary>
        public OrgField() : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public OrgField(string key) : base(key)
        {
            // These values match the DefaultValue attributes declared on ElementType and
            // DefaultCondition below, so change both places together.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_ORG;
            this.ConditionType = "0,20";
            this.DefaultCondition = "67";
        }

        /// <summary>
        /// 默认数据过滤
        /// </summary>
        [DefaultValue("67")]
        [SimpleProperty]
        public override string DefaultCondition
        {
            // The value is stored in the base class; this override only adds the attributes
            // declared above it.
            get
            {
                return base.DefaultCondition;
            }
            set
            {
                base.DefaultCondition = value;
            }
        }


        /// <summary>
        /// 数据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_ORG)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 数据范围类型列表
        /// 
        /// 字段设置时用到的数据范围类型
        /// </summary>
        [SimpleProperty]
        public override string ConditionType
        {
            get
            {
                return base.ConditionType;
            }
            set
            {
                base.ConditionType = value;
            }
        }

        /// <summary>
        /// 是否是主组织字段
        /// <remarks>1为主组织 0标识非主组织/业务组织</remarks>
        /// </summary>
        public bool IsMainOrgField()
        {
            // Only the value 1 counts as a main organization; 0 or any other number is treated as
            // a business organization.
            return this.IsMainOrg == 1;
        }

        /// <summary>
        /// 是否是主组织字段
        /// </summary>
        [SimpleProperty]
        public int IsMainOrg
        {
            get;
            set;
        }

        /// <summary>
        /// 多行录入
        /// </summary>
        [SimpleProperty]
        public int MulLines
        {
            get;
            set;
        }

        /// <summary>
        /// 组织功能
        /// </summary>
        [SimpleProperty]
        public string OrgFuncs
        {
            get;
            set;
        }

        /// <summary>
        /// 组织类型
        /// </summary>
        [SimpleProperty]
        public int OrgKind
        {
            get;
            set;
        }

        /// <summary>
        /// 业务关系
        /// </summary>
        [SimpleProperty]
        public string OrgBizRel
        {
            // GetBizOrgField and GetRefOrgValue read this as an integer: empty or zero means no
            // business relation, and non-numeric text makes Int32.Parse throw.
            get;
            set;
        }
        /// <summary>
        /// 业务关系类型
        /// </summary>
        [SimpleProperty]
        public string OrgBizRelWay
        {
            get;
            set;
        }

        /// <summary>
        /// 业务关系字段
        /// </summary>
        [SimpleProperty]
        public string OrgBizRelField
        {
            // Key of the organization field this one follows; when empty, the form's main
            // organization field is used instead, and CheckOrgRef follows these keys from field to
            // field.
            get;
            set;
        }

        /// <summary>
        /// 新增权限点
        /// </summary>
        [SimpleProperty]
        public string OrgPermissionItem
        {
            get;
            set;
        }

        /// <summary>
        /// 当前组织的业务关系对象字段,如果当前字段为主数据则为null
        /// </summary>
        /// <returns></returns>
        public OrgField GetBizOrgField(BusinessInfo info)
        {
            OrgField orgField = null;
            // A main organization never follows another one, so null is returned before the
            // relation settings are read.
            if (this.IsMainOrgField())
            {
                return null;
            }
            string strOrgBizRel = OrgBizRel;
            // The relation is active only when OrgBizRel holds a nonzero number; otherwise the
            // method returns null.
            if (!string.IsNullOrWhiteSpace(strOrgBizRel) && Int32.Parse(strOrgBizRel) != 0)
            {
                string bizOrgField = OrgBizRelField;
                // An empty relation key falls back to the main organization field; if the form has
                // none, the empty key is passed to GetField as it is.
                if (string.IsNullOrWhiteSpace(bizOrgField) && info.MainOrgField != null)
                {
                    bizOrgField = info.MainOrgField.Key;
                }
                // The as cast yields null when the key names a field that is not an OrgField.
                orgField = info.GetField(bizOrgField) as OrgField;
            }
            return orgField;
        }

        /// <summary>
        /// 获取引用对象的实际组织值。
        /// eg:采购员物料力控(物料显示为引用到物料档案，组织为引用到采购员)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <remarks>应避免此函数，逐步取消其用法，组织值获取应直接从OrgRef取</remarks>
        public long GetRefOrgValue(IDynamicFormModel model, DynamicObject activeRow)
        {
            // Zero is returned whenever no organization can be resolved: no row, no active
            // relation, a relation key not found in BusinessInfo, or a null value in the row.
            long result = 0;
            BOSDynamicRow dynRow = this.GetDynamicRow(model, activeRow);
            if (dynRow == null)
            {
                return 0;
            }

            var fOrgBizRel = OrgBizRel;
            if (!StringUtils.IsEmpty(fOrgBizRel) && Int32.Parse(fOrgBizRel) != 0)
            {
                var fOrgBizRelField = this.OrgBizRelField;
                // Same fallback to the main organization field as GetBizOrgField, but here an
                // empty key after the fallback ends the lookup with zero.
                if (StringUtils.IsEmpty(fOrgBizRelField) && model.BusinessInfo.MainOrgField != null)
                {
                    fOrgBizRelField = model.BusinessInfo.MainOrgField.Key;
                }
                if (!StringUtils.IsEmpty(fOrgBizRelField))
                {
                    // Returns zero before the row is read when the key names no field of this
                    // form.
                    if (model.BusinessInfo.GetField(fOrgBizRelField) == null)
                    {
                        return result;
                    }
                    object refOrgObj = dynRow.GetFieldValue(fOrgBizRelField);
                    if (refOrgObj != null)
                    {
                        // A base-data row yields the Id of its active object, or 0 when there is
                        // none. Any other object has its Id read by reflection, and a failed read
                        // gives null, which Convert.ToInt64 turns into 0. For example, an active
                        // object with Id 100 gives 100.
                        object refOrgId = refOrgObj is BaseFieldDynamicRow ? (((BaseFieldDynamicRow)refOrgObj).ActiveObject == null ? 0 : ((BaseFieldDynamicRow)refOrgObj).ActiveObject["Id"]) : this.GetObjectId(refOrgObj);
                        result = Convert.ToInt64(refOrgId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a property or field named Id by reflection; any exception, including the member
        /// not existing, is swallowed and null is returned.
        /// </summary>
        private object GetObjectId(object obj)
        {
            try
            {
                return obj.GetType().InvokeMember("Id", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.GetField,
                    null, obj, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region 设计期

        /// <summary>
        /// 检查字段是否满足设计期所需要的条件
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId">本地化Id,取Context中UserLocal属性，默认为冗余时的LocaleId</param>
        /// <param name="propertys">设计器配置文件定义的属性</param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys,
            ISV isv)
        {
            // Adds nothing to the base checks.
            PropertyCheckResult propertyCheckResult = base.Check(metadata, currentLocaleId, propertys, isv);
            return propertyCheckResult;
        }

        /// <summary>
        /// 检查关联的查找对象是否满足条件
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys">设计器配置文件定义的属性</param>
        /// <param name="checkResult">检查结果</param>
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string checkPropertyName = "LookUpObjectID";
            ElementProperty property = null;
            // The check runs only when the designer configuration defines a LookUpObjectID
            // property; otherwise nothing is reported.
            if (!TryGetPropertyDefine(propertys, checkPropertyName, out property))
            {
                return;
            }
            // The comparison ignores case, and a mismatch is reported as a warning, not an error.
            if (!StringUtils.EqualsIgnoreCase(OrgLookUpId, this.LookUpObjectID))
            {
                string msg = string.Format(ResManager.LoadKDString("{0}，必须指向到组织机构", "002024030022836", SubSystemType.BASE, new object[0]), property.Name.ToString());
                checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), checkPropertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        /// <summary>
        /// 属性修改后校验
        /// </summary>
        /// <param name="formMetaData">表单元数据</param>
        /// <param name="e">动态属性修改事件</param>
        /// <returns></returns>
        public override PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata formMetaData, Core.Designer.PropertyChangingEventArgs e)
        {
            var checkResult = base.PropertyChangingCheck(formMetaData, e);
            // Only a change to OrgBizRelField is checked. The new key comes from e.Value, while
            // every other field's relation is read from the current BusinessInfo.
            if (StringUtils.EqualsIgnoreCase(e.PropertyName, "OrgBizRelField"))
            {
                var formMeta = formMetaData as FormMetadata;
                if (formMeta != null)
                {
                    var bizInfo = formMeta.BusinessInfo;
                    string relFieldKey = e.Value.ToString();
                    var relField = bizInfo.GetField(relFieldKey) as OrgField;
                    if (relField != null)
                    {
                        var checkOrgs = new List<string>();
                        // The chain starts with this field's own key, so a path that leads back to
                        // it is caught as a cycle.
                        checkOrgs.Add(this.Key);
                        var checkRes = CheckOrgRef(relField, this.Name, bizInfo, checkOrgs);
                        if (!string.IsNullOrEmpty(checkRes))
                        {
                            // A non-empty message becomes an error, unlike the warnings from the
                            // design-time checks.
                            checkResult.AddErrorMsg(checkRes);
                        }
                    }
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Walks relation keys depth first, adding each visited key to checkedOrgs before following
        /// its OrgBizRelField. It ends with an empty message when a field has no organization field
        /// to follow, and with a message when it reaches a key already in the list.
        /// </summary>
        private string CheckOrgRef(OrgField relOrg, string prtOrgName, BusinessInfo info, List<string> checkedOrgs)
        {
            var errorMsg = string.Empty;
            if (checkedOrgs.Contains(relOrg.Key))
            {
                // idx is the position of the last key added and refIdx the first position of the
                // repeated key. For example, if this field A relates to B and B back to A, the
                // list is [A, B], idx 1, refIdx 0, a gap of 1 and the mutual-reference message. A
                // to B to C to A gives [A, B, C], idx 2, refIdx 0 and the cross-reference message.
                var idx = checkedOrgs.Count() - 1;
                var refIdx = checkedOrgs.IndexOf(relOrg.Key);
                // When the repeated key is the last one added, for example a field that relates to
                // itself, idx equals refIdx and no message is produced.
                if (idx != refIdx)
                {
                    if (idx - refIdx > 1)
                    {// X跟Y存在跨域相互引用，不允许使用
                        errorMsg = string.Format(ResManager.LoadKDString("({0})跟({1})存在跨越相互引用，不允许使用。", "002024030031696", SubSystemType.BASE, new object[0]), prtOrgName, relOrg.Name);
                    }
                    else
                    {// X跟Y存在相互引用，不允许使用
                        errorMsg = string.Format(ResManager.LoadKDString("({0})跟({1})存在相互引用，不允许使用。", "002024030031697", SubSystemType.BASE, new object[0]), prtOrgName, relOrg.Name);
                    }
                }

                return errorMsg;
            }
            else
            {
                // A relation key that resolves to no field, or to a field that is not an OrgField,
                // ends the chain with no error.
                var nextRef = info.GetField(relOrg.OrgBizRelField) as OrgField;
                if (nextRef == null)
                {
                    return errorMsg;
                }
                checkedOrgs.Add(relOrg.Key);
                errorMsg += CheckOrgRef(nextRef, relOrg.Name, info, checkedOrgs);
                return errorMsg;
            }
        }
        #endregion
    }
}
