/*
 * Extends the domain-model XML binder: for properties whose type implements ILocaleValue, reading
 * still uses the default action, then records the property and its entity in the caller's list;
 * other types use the base binding.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    public class MultiLangDcxmlBinder : DomainModleDcxmlBinder
    {
        private List<LocaleValueItem> _list;

        public MultiLangDcxmlBinder(List<LocaleValueItem> list,DomainModel domainModel):base(domainModel) {
            _list = list;
        }

        protected override Action<ISimpleProperty, XmlReader, object> BindReadAction(Type dataType,
            Action<ISimpleProperty, XmlReader, object> defaultAction)
        {
            if (typeof(ILocaleValue).IsAssignableFrom(dataType)) {
                return (property, reader, entity) => {
                    // The default read runs first, so each recorded entity already holds the read
                    // value.
                    defaultAction(property, reader, entity);
                    _list.Add(new LocaleValueItem() {Property = property, DataEntity = entity});
                };
            }
            return base.BindReadAction(dataType, defaultAction);
        }
    }
}
