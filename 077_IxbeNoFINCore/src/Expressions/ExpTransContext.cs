/*
 * Expression context used when rendering a formula as readable text: variable reads return display
 * names instead of values. Keys found in the supplied function-description dictionary map to their
 * captions. Otherwise, the part before the first dot is looked up as an element of the form. A
 * base-data key with a second part also gets the referenced form's element name appended. Unknown
 * keys are returned as written.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Scripting;

namespace IxbeNo.FIN.Core.Expressions
{
    /// <summary>
    /// 公式转名称环境类
    /// </summary>
    public class ExpTransContext : ExpressionContext
    {
        #region -属性
        private BusinessInfo _info;
        private Context _ctx;
        #endregion
        /// <summary>
        /// 函数描述字典
        /// </summary>
        Dictionary<string, string> _dctFuncDesc = new Dictionary<string, string>();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctx"></param>
        /// <param name="dctFuncDesc"></param>
        public ExpTransContext(BusinessInfo info, Context ctx, Dictionary<string, string> dctFuncDesc)
        {
            this._info = info;
            this._ctx = ctx;
            this._dctFuncDesc = dctFuncDesc;
            // These bindings route the scripting engine's variable reads and writes to this
            // instance during parsing.
            this.BindGetField(this.TryGetValue);
            this.BindSetField(this.TrySetValue);
        }

        /// <summary>
        /// 尝试获取key对应的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TryGetValue(string key, out object value)
        {
            // Every path returns true, so no key is ever reported as missing; the fallback is the
            // key echoed back.
            value = string.Empty;
            if (this._dctFuncDesc != null)
            {
                string funcCaption = string.Empty;
                // Function descriptions are checked first, so a key present there wins over a form
                // element with the same key.
                if (this._dctFuncDesc.TryGetValue(key, out funcCaption))
                {
                    value = funcCaption;
                    return true;
                }
            }
            string[] arrString = key.Split(new char[]
            {
                '.'
            });
            string text = (arrString != null && arrString.Length > 0) ? arrString[0] : "";
            Element element = this._info.GetElement(text);
            if (element == null)
            {
                value = key;
            }
            else
            {
                if (element is BaseDataField && arrString.Length > 1)
                {
                    // The raw second part is kept when the referenced form or its element cannot
                    // be found, giving the field's name followed by that part.
                    string name = arrString[1];
                    FormMetadata linkInfo = this.GetBaseDataFieldLinkInfo(element as BaseDataField);
                    if (linkInfo != null)
                    {
                        Element descField = linkInfo.BusinessInfo.GetElement(arrString[1]);
                        if (descField != null)
                        {
                            name = descField.Name.ToString();
                        }
                    }
                    // Both parts are joined with a dot, e.g. the field's display name and the
                    // referenced element's display name.
                    value = string.Format("{0}.{1}", element.Name.ToString(), name);
                }
                else
                {
                    value = element.Name.ToString();
                }
            }
            return true;
        }
        /// <summary>
        /// 获取基础资料的链接关系信息
        /// </summary>
        /// <param name="baseDataField"></param>
        /// <returns></returns>
        private FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
        {
            if (baseDataField.LookUpObject == null)
            {
                return null;
            }
            string formId = baseDataField.LookUpObject.FormId;
            if (string.IsNullOrWhiteSpace(formId))
            {
                return null;
            }
            // Metadata of the referenced form is loaded on each lookup; the method returns null
            // when the field has no lookup object or form id.
            return MetaDataServiceHelper.Load(this._ctx, formId, true) as FormMetadata;
        }
    }
}
