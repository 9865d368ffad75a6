/*
 * Provides an expression function that reads one field's value from a related flex field row. The
 * function is handed to the expression engine as a delegate through GetFuncDefine. The two factory
 * methods build a new instance from a context and either a plain object or a dictionary. The
 * function returns an empty string when the row, field, or value can't be found. For base data
 * fields it returns the number or the name, and for any other field it returns the stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    public class GetFlexDetailValueFuncDefine : AbstractFuncDefine
    {
        /// <summary>
        /// 需要添加一个无参的构造函数
        /// 否则反序列化时，无法找到相应的构造函数
        /// 报错信息为：未将对象引用设置为对象的实例
        /// 这样的错误信息很难定位
        /// </summary>
        public GetFlexDetailValueFuncDefine() { }
        public GetFlexDetailValueFuncDefine(Context ctx, object obj)
        {
            m_ctx = ctx;
            m_obj = obj;
        }

        public GetFlexDetailValueFuncDefine(Context ctx, IDictionary<string,object> obj)
        {
            m_ctx = ctx;
            m_objV2 = obj;
        }

        public override object GetFuncDefine()
        {
            // The delegate has no optional parameters, so callers through it must pass the type
            // argument. The default of 1 in the method applies only to direct calls.
            return new Func<object, string, int, object>(GetFlexDetailValue);
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            return new GetFlexDetailValueFuncDefine(ctx, obj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            return new GetFlexDetailValueFuncDefine(ctx, obj);
        }

        /// <summary>
        /// An empty string, not null, stands for "not found" at every early return, so an
        /// expression always gets a value it can use as text.
        /// </summary>
        private object GetFlexDetailValue(object flexDynamicRow, string propKey, int type = 1)
        {
            if (!(flexDynamicRow is RelatedFlexFieldDynamicRow))
            {
                return "";
            }
            RelatedFlexFieldDynamicRow flex = (RelatedFlexFieldDynamicRow)flexDynamicRow;
            DynamicObject obj = flex.ActiveObject;
            if (obj == null || flex.Field == null || flex.Field.RelateFlexBusinessInfo == null)
            {
                return "";
            }
            BusinessInfo flexBusinessInfo = flex.Field.RelateFlexBusinessInfo;
            // propKey is looked up in the related flex business info, not in the form's own
            // business info.
            Field bosField = flexBusinessInfo.GetField(propKey);
            if (bosField == null)
            {
                return "";
            }

            if (!obj.Contains(bosField.PropertyName))
            {
                return "";
            }
            if (bosField is BaseDataField)
            {
                DynamicObject baseDataObj = obj[bosField.PropertyName] as DynamicObject;
                if (baseDataObj == null)
                {
                    return "";
                }
                BaseDataField baseDataBosField = (BaseDataField)bosField;
                //1,编码 其他,名称
                string prop = type == 1 ? baseDataBosField.NumberProperty.PropertyName : baseDataBosField.NameProperty.PropertyName;
                if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(prop) || !baseDataObj.Contains(prop))
                {
                    return "";
                }
                // For example, type 1 reads the base data number property, and 2 or any other
                // value reads the name property. The result is turned into a string.
                return Kingdee.BOS.Util.ObjectUtils.GetString(baseDataObj[prop]);

            }
            // Fields that are not base data return the stored object as it is, which may be null
            // or a non-string value.
            return obj[bosField.PropertyName];

        }
    }
}
