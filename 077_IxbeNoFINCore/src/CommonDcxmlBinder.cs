/*
 * Generic binder mapping T's simple name to T's ORM entity type. Each closed type
 * CommonDcxmlBinder<T> has its own static dictionary, filled once by its static constructor.
 * TryBindToType matches only that exact, case-sensitive name and ignores attributes;
 * GetDataEntityType works from the object's runtime type.
 */
using System.Collections.Generic;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;

namespace IxbeNo.FIN.Core
{
    public class CommonDcxmlBinder<T> : DcxmlBinder
    {
        protected static Dictionary<string, IDataEntityType> _dctDataEntityType;

        static CommonDcxmlBinder()
        {
            _dctDataEntityType = new Dictionary<string, IDataEntityType>();
            _dctDataEntityType.Add(typeof(T).Name,
                OrmUtils.GetDataEntityType(typeof(T)));
        }

        #region DcxmlBinder 成员

        public override bool TryBindToType(string elementName
            , IDictionary<string, string> attributes, out IDataEntityType result)
        {
            return _dctDataEntityType.TryGetValue(elementName, out result);
        }

        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            // A null dataEntity throws NullReferenceException on GetType, before OrmUtils is
            // reached.
            return OrmUtils.GetDataEntityType(dataEntity.GetType());
        }
        #endregion
    }
}
