/*
 * CompositeFieldValidation holds the keys of several fields together with a comma-joined copy that
 * is displayed and serialized. MustInputValidation adds only the name of the validator class that
 * performs the check.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 组合字段校验
    /// </summary>
    [Serializable]
    public abstract class CompositeFieldValidation : AbstractValidation
    {
        public virtual string[] FieldKeys
        {
            get
            {
                return _fieldKeys;
            }
            set
            {
                _fieldKeys = value;
                // Setting the keys rebuilds the joined string, so ["FA","FB"] gives "FA,FB". A
                // null array leaves the previous string in place. Setting the string never updates
                // the array.
                if (_fieldKeys != null)
                {
                    _displayToFieldKey = string.Join(",", _fieldKeys);
                }
            }
        }
        /// <summary>
        /// 需要校验的字段
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual string DisplayToFieldKey
        {
            get
            {
                return _displayToFieldKey;
            }
            set
            {
                _displayToFieldKey = value;
            }
        }

        /// <summary>
        /// Json序列化和反序列化时使用的属性
        /// </summary>
        [JsonProperty]
        public string JsonDispFildKey
        {
            // JSON carries only this joined string, because DisplayToFieldKey is excluded and the
            // array has no JSON attribute.
            get { return _displayToFieldKey; }
            set { _displayToFieldKey = value; }
        }

        private string[] _fieldKeys;
        private string _displayToFieldKey;
    }

    /// <summary>
    /// 必录校验
    /// </summary>
    [Serializable]
    public class MustInputValidation : CompositeFieldValidation
    {
        /// <summary>
        /// 验校类(动态完成)
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.MustInputValidator,Kingdee.BOS.App.Core";
            }
        }
    }

}
