/*
 * Provides an expression function that looks up the primary key value of a base data record from
 * its number. The field can be given as a field key string or as a BaseFieldDynamicRow. The
 * function reads the ActiveInfo and ActiveObject entries from the instance's parameter dictionary.
 * It works out an organization id and an optional page id, then hands the lookup to
 * IExprFuncService taken from the active model. It returns null whenever the field, organization
 * or lookup object can't be found.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// 查找基础资料PK值函数
    /// </summary>
    [Serializable]
    public class GetPKValueFuncDefine: AbstractFuncDefine
    {
        /// <summary>
        /// 需要添加一个无参的构造函数
        /// 否则反序列化时，无法找到相应的构造函数
        /// 报错信息为：未将对象引用设置为对象的实例
        /// 这样的错误信息很难定位
        /// </summary>
        public GetPKValueFuncDefine() { }
        public GetPKValueFuncDefine(Context ctx, object obj)
        {
            m_ctx = ctx;
            m_obj = obj;
        }

        public GetPKValueFuncDefine(Context ctx, IDictionary<string,object> obj)
        {
            m_ctx = ctx;
            m_objV2 = obj;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            return new GetPKValueFuncDefine(ctx, obj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            return new GetPKValueFuncDefine(ctx, obj);
        }

        /// <summary>
        /// A dictionary passed to GetFunctionDefineV2 takes priority over the plain object. The
        /// chosen dictionary must hold both the ActiveInfo and ActiveObject keys.
        /// </summary>
        public object GetPKValue(object baseFieldDynamic, string number)
        {

            if (baseFieldDynamic == null || number == null)
            {
                return null;
            }

            BaseDataField baseDataField = null;
            IDictionary<string,object> dicObject = null;
            if (m_objV2 != null)
            {
                dicObject = m_objV2;
            }
            else
            {
                dicObject = m_obj as IDictionary<string,object>;
            }
            BusinessInfo activeInfo = dicObject["ActiveInfo"] as BusinessInfo;
                
            IBOSDynamicRow activeObject = dicObject["ActiveObject"] as IBOSDynamicRow;

            // A field key that names an ordinary field, neither group nor base data, leaves
            // baseDataField null. The call then returns null at the check below.
            if (baseFieldDynamic is string)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseFieldDynamic))
                {
                    return null;
                }

                Field field = activeInfo.GetField(baseFieldDynamic.ToString().Trim());

                if (field == null || field is GroupField)
                {
                    return null;
                }

                if(field is BaseDataField)
                {
                     baseDataField = (BaseDataField)field; 
                    if(baseDataField.LookUpObject == null)
                    {
                        return null;
                    }
                }
            }
            else if (baseFieldDynamic is BaseFieldDynamicRow)
            {
                BaseFieldDynamicRow row = baseFieldDynamic as BaseFieldDynamicRow;
                if (row == null || row.Field == null || row.Field is GroupField || row.Field.LookUpObject == null)
                {
                    return null;
                }
                baseDataField = row.Field;
            }

            if(baseDataField == null)
            {
                return null;
            }

            // The organization comes from the field's OrgFieldKey when it is set. If that key
            // names no field on the model, or the value is null, the result is null. When no key
            // is set, or the org Id reads as 0, the current organization is used instead. For
            // example, an org value with Id 100 gives 100, and a missing Id gives the current
            // organization's ID.
            long orgId = 0;
            IDynamicFormModel model = activeObject.Model;
            //核算组织
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDataField.OrgFieldKey))
            {
                if (model.BusinessInfo.GetField(baseDataField.OrgFieldKey) == null)
                {
                    return null;
                }
                var orgObj = (DynamicObject)model.GetValue(baseDataField.OrgFieldKey);
                if (orgObj == null )
                {
                    return null;
                }
                orgId = ObjectUtils.Object2Int64(orgObj["Id"], 0);

            }
            if (orgId == 0)
            {
                orgId = m_ctx.CurrentOrganizationInfo.ID;
            }
            string pageid = string.Empty;
            // Only assistant fields need a page id, taken from LookUpObjectID. Other base data
            // fields pass an empty string.
            if (baseDataField is AssistantField)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDataField.LookUpObjectID))
                {
                    return null;
                }
                pageid = baseDataField.LookUpObjectID;
            }

            var exprService = model.GetService<IExprFuncService>();
            // The lookup uses the form id of the field's lookup object, the raw number, the
            // organization and the page id. Its result is returned unchanged.
            var result = exprService.GetBaseDataPKValue(m_ctx,baseDataField.LookUpObject.FormId,number,orgId,pageid);
            return result;
        }

        public override object GetFuncDefine()
        {
            // The delegate has two parameters, field and number, and matches GetPKValue's
            // signature.
            return new Func<object, string,object>(GetPKValue);
        }
    }
}
