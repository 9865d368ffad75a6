/*
 * Maps XML element names to data entity types for deserialization; the binder is seeded with one
 * type keyed by its name, and TryBindToType looks an element name up in that dictionary.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.DynamicForm
{
    public class DynamicObjectDcxmlBinder : DcxmlBinder
    {
        protected Dictionary<string, IDataEntityType> _dts;
        public DynamicObjectDcxmlBinder(BusinessInfo businessInfo)
        {
            _dts = new Dictionary<string, IDataEntityType>();
            DynamicObjectType dt = businessInfo.GetDynamicObjectType();
            // Registers the form's dynamic object type under its metadata name.
            _dts.Add(((DynamicMetadata)dt).Name, dt);
        }
        public DynamicObjectDcxmlBinder(IDataEntityType dt)
        {
            _dts = new Dictionary<string, IDataEntityType>();
            _dts.Add(dt.Name, dt);
        }

        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            // A null name fails here because Dictionary.TryGetValue throws on a null key.
            if (null == elementName)
            {
                result = null;
                return false;
            }

            return (_dts.TryGetValue(elementName, out result));
        }
    }
}
