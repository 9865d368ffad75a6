/*
 * Holds the metadata for a write-back rule and the binder used to read it back from Dcxml.
 * WriteBackRuleMetadata wraps one WriteBackRuleElement and passes its form ids and auto-fit flags
 * straight through. ForbidStatus and Description carry no ORM property attribute, so they go
 * through the extended-property JSON methods, which must stay in step key by key.
 * WriteBackRuleDcxmlBinder maps the two element names to their ORM types.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;


namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 回写规则元数据
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class WriteBackRuleMetadata : AbstractBusinessMetadata,ICloneable,ISupportInitialize
    {
        /// <summary>
        /// Rule is set here because the pass-through properties below read it directly and would
        /// throw if it were null.
        /// </summary>
        public WriteBackRuleMetadata()
        {
            this.Rule = new WriteBackRuleElement();
        }

        /// <summary>
        /// 自动适配自由流
        /// </summary>
        public bool AutoFitFreeFlow
        {
            get
            {
                // Reads straight from Rule, with no copy kept on the metadata, so replacing Rule
                // changes what these getters return.
                return this.Rule.AutoFitFreeFlow;
            }
        }

        /// <summary>
        /// 自动适配所有流程
        /// </summary>
        public bool AutoFitAllFlows
        {
            get
            {
                return this.Rule.AutoFitAllFlows;
            }
        }

        /// <summary>
        /// 启用后,不允许修改回写规则的状态状态
        /// </summary>
        public string ForbidStatus { get; set; }

        /// <summary>
        /// 回写规则本身属性
        /// </summary>
        [ComplexProperty]
        public WriteBackRuleElement Rule { get; set; }


        /// <summary>
        /// 目标表单标识
        /// </summary>
        public string TargetFormId
        {
            get
            {
                return this.Rule.TargetFormId;
            }
        }

        /// <summary>
        /// 源表单标识
        /// </summary>
        public string SourceFormId
        {
            get
            {
                return this.Rule.SourceFormId;
            }
        }

        private bool _isIniting = false;


        public void BeginInit()
        {
            this._isIniting = true;
        }

        public void EndInit()
        {
            this._isIniting = false;
        }

        public object Clone()
        {
            // Uses ObjectUtils.CreateCopy, so the copy also covers the Rule that this metadata
            // holds.
            return ObjectUtils.CreateCopy(this);
        }        

        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty]
        public override string Id { get; set; }

        /// <summary>
        /// 模型类别，使用整数表示，使用IModelType扩展自定义类别。
        /// </summary>
        [SimpleProperty()]
        public override int ModelTypeId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [SimpleProperty()]
        public override LocaleValue Name { get; set; }

        /// <summary>
        /// Has no ORM attribute, so it survives serialization only through SerExtendProperties and
        /// DeserExtendProperties.
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 序列化扩展属性
        /// </summary>
        /// <returns></returns>
        public override JSONObject SerExtendProperties()
        {
            // 先获取源类型里未定义的属性
            var props = base.SerExtendProperties();

            // The key names used here must match the ones DeserExtendProperties reads.
            props["ForbidStatus"] = ForbidStatus;

            // Description is stored as a JSON string inside the JSON property bag, so it is parsed
            // twice when read back.
            props["Description"] = JsonConvert.SerializeObject(Description);

            return props;
        }

        /// <summary>
        /// 反序列化扩展属性
        /// </summary>
        /// <param name="props"></param>
        public override void DeserExtendProperties(JSONObject props)
        {
            base.DeserExtendProperties(props);

            this.ForbidStatus = props.GetString("ForbidStatus");

            // Turns the JSON text written by SerExtendProperties back into a LocaleValue.
            this.Description = JsonConvert.DeserializeObject<LocaleValue>(props.GetString("Description"));            
        }
    }

    /// <summary>
    /// 回写规则的Dcxml约定
    /// </summary>
    public class WriteBackRuleDcxmlBinder : DcxmlBinder
    {
        /// <summary>
        /// Built once in the static constructor and then only read, so every binder instance shares
        /// it.
        /// </summary>
        private static Dictionary<string, IDataEntityType> _dts;//描述名称与对象类型的对应关系

        /// <summary>
        /// 静态构造
        /// </summary>
        static WriteBackRuleDcxmlBinder()
        {
            _dts = new Dictionary<string, IDataEntityType>();
            _dts.Add("WriteBackRuleElement", OrmUtils.GetDataEntityType(typeof(WriteBackRuleElement)));
            _dts.Add("WriteBackRuleMetadata", OrmUtils.GetDataEntityType(typeof(WriteBackRuleMetadata)));
        }

        /// <summary>
        /// 根据反序列化的节点名和属性查找数据实体类型
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            // Ignores attributes and matches only the two registered element names; any other name
            // returns false with a null result.
            return _dts.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// 对于客户类型的类型节点查找
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            IDataEntityType dt = base.GetDataEntityType(dataEntity);
            // Falls back to the ORM type of the object's runtime type only when the base lookup
            // finds nothing; for a null entity, the base result is returned as it is.
            if (dt == null && dataEntity != null)
            {
                dt = OrmUtils.GetDataEntityType(dataEntity.GetType());
            }
            return dt;
        }
    }
}
