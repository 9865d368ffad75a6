/*
 * Maps serialized element names and objects to ORM entity types, for BizVchTplFilter only. The
 * static constructor fills the dictionary once with one entry, the class's simple name mapped to
 * its entity type; TryBindToType reads only that dictionary.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm;

namespace IxbeNo.FIN.Core
{
    public class BizVchTplFilterDcxmlBinder : DcxmlBinder
    {
        protected static Dictionary<string, IDataEntityType> _dctDataEntityType;

        static BizVchTplFilterDcxmlBinder()
        {
            _dctDataEntityType = new Dictionary<string, IDataEntityType>();
            _dctDataEntityType.Add(typeof(BizVchTplFilter).Name,
                OrmUtils.GetDataEntityType(typeof(BizVchTplFilter)));
        }

        #region DcxmlBinder 成员

        public override bool TryBindToType(string elementName
            , IDictionary<string, string> attributes, out IDataEntityType result)
        {
            // Lookup uses the dictionary's default ordinal, case-sensitive comparison and ignores
            // attributes; any other name returns false with result null.
            return _dctDataEntityType.TryGetValue(elementName, out result);
        }

        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            return OrmUtils.GetDataEntityType(dataEntity.GetType());
        }
        #endregion
    }
}
