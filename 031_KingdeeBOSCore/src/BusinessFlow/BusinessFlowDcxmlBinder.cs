/*
 * Maps XML element names of business-flow definitions to ORM data-entity types, and changes how
 * locale-value properties are compared, read and written while IsSaveToDatabase is false. A static
 * table that every instance shares holds the name-to-type map. The static constructor fills it,
 * AddDataEntityType adds to or overwrites it, and TryBindToType looks names up in it.
 * GetDataEntityType falls back to the entity's runtime type when the base binder finds nothing.
 * Each Bind override checks IsSaveToDatabase when it builds its delegate, not when the delegate
 * runs, so the flag must be set before the binder is used.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.BusinessFlow.Extend;
using Kingdee.BOS.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Kingdee.BOS.Core.BusinessFlow
{
    public class BusinessFlowDcxmlBinder : DcxmlBinder
    {
        /// <summary>
        /// Static and concurrent, so one table serves every binder instance and thread; an entry
        /// registered through any instance is visible to all of them.
        /// </summary>
        static ConcurrentDictionary<string, IDataEntityType> _dts = new ConcurrentDictionary<string, IDataEntityType>();



        /// <summary>
        /// Registers fifteen element names, each keyed by the element name that appears in the XML;
        /// here every key matches the name of the type it maps to.
        /// </summary>
        static BusinessFlowDcxmlBinder()
        {
            _dts["FlowElement"] = OrmUtils.GetDataEntityType(typeof(FlowElement));
            _dts["NodeElement"] = OrmUtils.GetDataEntityType(typeof(NodeElement));
            _dts["BillNodeElement"] = OrmUtils.GetDataEntityType(typeof(BillNodeElement));
            _dts["PartnerFlowNodeElement"] = OrmUtils.GetDataEntityType(typeof(PartnerFlowNodeElement));
            _dts["LineElement"] = OrmUtils.GetDataEntityType(typeof(LineElement));
            _dts["WriteBackRuleElement"] = OrmUtils.GetDataEntityType(typeof(WriteBackRuleElement));
            _dts["MessageElement"] = OrmUtils.GetDataEntityType(typeof(MessageElement));
            _dts["StringInArgument"] = OrmUtils.GetDataEntityType(typeof(StringInArgument));
            _dts["ConstExpression"] = OrmUtils.GetDataEntityType(typeof(ConstExpression));
            _dts["MixObjectWrapper"] = OrmUtils.GetDataEntityType(typeof(MixObjectWrapper));
            _dts["UserMember"] = OrmUtils.GetDataEntityType(typeof(UserMember));
            _dts["RoleMember"] = OrmUtils.GetDataEntityType(typeof(RoleMember));
            _dts["FlowExtend"] = OrmUtils.GetDataEntityType(typeof(FlowExtend));
            _dts["NodeExtend"] = OrmUtils.GetDataEntityType(typeof(NodeExtend));
            _dts["LineExtend"] = OrmUtils.GetDataEntityType(typeof(LineExtend));
        }

        /// <summary>
        /// While false, the three ILocaleValue overrides below supply their own delegates; while
        /// true, they defer to the base binder.
        /// </summary>
        public bool IsSaveToDatabase { get; set; }

        /// <summary>
        /// Overwrites any existing entry with the same name, and because the table is static the
        /// change reaches every binder in the process.
        /// </summary>
        public void AddDataEntityType(string elementName,IDataEntityType type)
        {
            _dts[elementName] = type;
        }

        /// <summary>
        /// Only the element name decides the type and the attributes are ignored; an unregistered
        /// name returns false with result left null.
        /// </summary>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            return _dts.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// The base binder is asked first; only when it returns null for a non-null entity is the
        /// type reflected from the entity's runtime type, and a null entity returns the base result
        /// unchanged.
        /// </summary>
        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            IDataEntityType dt = base.GetDataEntityType(dataEntity);
            if (dt == null && dataEntity != null)
            {
                dt = OrmUtils.GetDataEntityType(dataEntity.GetType());
            }
            return dt;
        }

        //保存到数据库和下载的方式不一致
        public override Func<object, object, bool> BindEqualsFunc(Type dataType, Func<object, object, bool> defaultFunc)
        {
            // Two null locale values are equal and a single null is not; otherwise the counts must
            // match and every language key of a must map to the same string in b. Order does not
            // matter: {K1:"A", K2:"B"} and {K2:"B", K1:"A"} are equal.
            if (typeof(ILocaleValue).IsAssignableFrom(dataType) && !IsSaveToDatabase)
            {
                return (a, b) =>
                {
                    ILocaleValue la = (ILocaleValue)a;
                    ILocaleValue lb = (ILocaleValue)b;
                    if (la == null)//两个都是null才相等
                    {
                        if (lb == null)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (lb == null)
                    {
                        return false;
                    }
                    if (la.Count()!=lb.Count())
                    {
                        return false;
                    }

                    foreach (var itemA in la)
                    {
                        if (lb[itemA.Key] != itemA.Value)
                        {
                            return false;
                        }
                    }
                    return true;
                };
            }
            return base.BindEqualsFunc(dataType,defaultFunc);
        }

        protected override Action<ISimpleProperty, XmlReader, object> BindReadAction(Type dataType, Action<ISimpleProperty, XmlReader, object> defaultAction)
        {
            if (typeof(ILocaleValue).IsAssignableFrom(dataType) && !IsSaveToDatabase)
            {
                return (property, reader, entity) =>
                {
                    // Starts from the value already on the entity, so languages that are absent
                    // from the XML text keep their current text and only the languages that are
                    // read get overwritten.
                    var exValue = (ILocaleValue)((IDataEntityProperty)property).GetValue(entity);
                    if (exValue == null)
                    {
                        exValue = new LocaleValue();
                    }

                    // Empty element text yields an empty LocaleValue, so the loop adds nothing,
                    // but the entity's value is still set, which turns a null into an empty
                    // LocaleValue.
                    string text = reader.ReadString();
                    ILocaleValue value = null;
                    if (string.IsNullOrEmpty(text))
                    {
                        value = new LocaleValue();
                    }
                    else
                    {
                        value = LocaleValue.Parse(text, this.Culture);
                    }

                    //这里不需要再从缓存中读取，只需要把当前语言的值设置进去就行
                    foreach (var item in value)
                    {
                        // Each language's text is parsed again as a locale string; if that inner
                        // parse holds an entry for the same key, the text of that entry replaces
                        // the raw text, otherwise the raw text is kept.
                        string itemText = item.Value;
                        var itemTextValue = LocaleValue.Parse(item.Value, this.Culture);
                        foreach (var itemValue in itemTextValue)
                        {
                            if (itemValue.Key == item.Key)
                            {
                                itemText = itemValue.Value;
                            }
                        }
                        exValue[item.Key] = itemText;
                    }

                    ((IDataEntityProperty)property).SetValue(entity, exValue);
                };
            }
            return base.BindReadAction(dataType,defaultAction);
        }

        //保存本地语言
       public override Func<ISimpleProperty, object, object, string> BindToStringFunc(Type dataType, Func<ISimpleProperty, object, object, string> defaultFunc, out bool isCData)
        {
            if (typeof(ILocaleValue).IsAssignableFrom(dataType) && !IsSaveToDatabase)
            {
                // The text is written as a plain XML string rather than as a CDATA section.
                isCData = false;
                return (property, dataEntity, value) =>
                {
                    if (value == null)
                    {
                        return null;
                    }
                    // Writes a "/key/text" segment for each language and doubles any slash inside
                    // the text, so "a/b" under key K becomes "/K/a//b". Blank or whitespace-only
                    // text writes just "/K/".
                    StringBuilder data = new StringBuilder();
                    foreach (var item in (ILocaleValue)value)
                    {
                        data.Append("/");
                        data.Append(item.Key);
                        data.Append("/");
                        if (!string.IsNullOrWhiteSpace(item.Value))
                        {
                            // Uses the same unwrapping as the read action, so text that is itself
                            // a locale string is reduced to its entry for this key before it is
                            // written.
                            string itemText = item.Value;
                            var itemTextValue = LocaleValue.Parse(item.Value, this.Culture);
                            foreach (var itemValue in itemTextValue)
                            {
                                if (itemValue.Key == item.Key)
                                {
                                    itemText = itemValue.Value;
                                }
                            }
                            data.Append(itemText.Replace("/", "//"));
                        }
                    }
                    return data.ToString();
                };
            }
            return base.BindToStringFunc(dataType, defaultFunc, out isCData);
        }
    }
}
