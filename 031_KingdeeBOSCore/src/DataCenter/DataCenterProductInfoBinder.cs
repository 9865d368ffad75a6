/*
 * Maps XML element names to ORM data entity types for the DcxmlBinder base class. A static table
 * is built once with two entries, and every bind call is a plain lookup in it.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DataCenter
{
	/// <summary>
	///绑定器
	/// </summary>
	internal class DataCenterProductInfoBinder : DcxmlBinder
	{
		/// <summary>
		/// Shared by all instances and written only in the static constructor; keys must match
		/// element names exactly, since the dictionary uses the default case-sensitive comparison.
		/// </summary>
		private static Dictionary<string, IDataEntityType> _dts;

		/// <summary>
		///静态构造函数
		/// </summary>
		static DataCenterProductInfoBinder()
		{
		_dts = new Dictionary<string, IDataEntityType>();


		_dts.Add("DataCenterProductInfo", OrmUtils.GetDataEntityType(typeof(DataCenterProductInfo)));


		_dts.Add("DataCenterStatusType", OrmUtils.GetDataEntityType(typeof(DataCenterStatusType)));
		}

		/// <summary>
		/// 绑定实体的类型
		/// </summary>
		/// <param name="elementName"></param>
		/// <param name="attributes"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
		{
			// Attributes are ignored; an unknown element name returns false with result set to
			// null.
			return _dts.TryGetValue(elementName, out result);
		}
	}
}
