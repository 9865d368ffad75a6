/*
 * Maps XML element names to ORM entity types for permission-related data, so deserialization can
 * resolve DataRule, WarnCondition and BusinessChartCondition elements. The static constructor
 * fills a shared lookup table once per process; TryBindToType only reads that table, and
 * GetDataEntityType resolves through the object's runtime type instead.
 */
using Kingdee.BOS.Core.BusinessChart;
using Kingdee.BOS.Core.Warn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 权限bc序列化配置绑定类型
    /// </summary>
    public class DataRuleDcxmlBinder : DcxmlBinder
    {
        /// <summary>
        /// Shared by all instances and written only in the static constructor; keys are matched as
        /// exact, case-sensitive element names.
        /// </summary>
        protected static Dictionary<string, IDataEntityType> _dctDataEntityType;

        /// <summary>
        /// 权限bc序列化配置绑定类型实现
        /// </summary>
        static DataRuleDcxmlBinder()
        {
            _dctDataEntityType = new Dictionary<string, IDataEntityType>();
            _dctDataEntityType.Add("DataRule", OrmUtils.GetDataEntityType(typeof(DataRule)));
            _dctDataEntityType.Add("WarnCondition", OrmUtils.GetDataEntityType(typeof(WarnCondition)));
            _dctDataEntityType.Add("BusinessChartCondition", OrmUtils.GetDataEntityType(typeof(BusinessChartCondition)));
        }
        /// <summary>
        /// 尝试将元素转换为实体类型
        /// </summary>
        /// <param name="elementName">元素名</param>
        /// <param name="attributes">属性</param>
        /// <param name="result">转换得到的实体类型</param>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            // Attributes are ignored; an element name outside the three registered keys returns
            // false with result set to null.
            return _dctDataEntityType.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// 获取数据实体类型
        /// </summary>
        /// <param name="dataEntity">数据实体</param>
        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            // Uses the runtime type, so a subclass resolves to its own entity type; a null
            // dataEntity throws here.
            return OrmUtils.GetDataEntityType(dataEntity.GetType());
        }
    }
}
