/*
 * Builds a copy of a DynamicObjectCollection whose item type gains extra object-typed properties:
 * CopyAndAppendDynamicObjectCol first derives the new item type, then copies each item's values
 * into it by property name.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.Common
{
	internal static class DynamicObjectUtil
	{
		private static DynamicObjectCollection CopyDynamicObject(DynamicObjectCollection srcDataColl,
			DynamicObjectType tgtObjectType)
		{
			// Null input gives null; null items are skipped, so the copy can hold fewer items than
			// the source.
			if (srcDataColl == null || tgtObjectType == null) return null;
			var dstDataColl = new DynamicObjectCollection(tgtObjectType, null);
			for (int i = 0; i < srcDataColl.Count; i++)
			{
				DynamicObject srcDataRow = srcDataColl[i];
				if (srcDataRow == null) continue;
				var tgtDataItem = new DynamicObject(dstDataColl.DynamicCollectionItemPropertyType);
				foreach (var field in srcDataRow.DynamicObjectType.Properties)
				{
					if (field == null) continue;
					// Properties absent from the target type are skipped, and appended properties
					// are left unset.
					if (!tgtDataItem.DynamicObjectType.Properties.ContainsKey(field.Name)) continue;
					tgtDataItem[field.Name] = srcDataRow[field.Name];
				}
				dstDataColl.Add(tgtDataItem);
			}
			return dstDataColl;
		}

		private static DynamicObjectType CopyDynamicObjectType(DynamicObjectType srcObjectType,
			List<string> appendFieldList)
		{
			// The new type is built from the source type and named after it with a "_Dynamic"
			// suffix.
			var tgtObjType = new DynamicObjectType(string.Format("{0}_Dynamic", srcObjectType.Name), srcObjectType,
				null, DataEntityTypeFlag.None);
			AppendDynamicObjectType(tgtObjType, appendFieldList);
			return tgtObjType;
		}

		/// <summary>
		/// Changes the type passed in; blank names and names already registered are skipped, so
		/// duplicates in the list add one property.
		/// </summary>
		internal static void AppendDynamicObjectType(this DynamicObjectType srcObjectType, List<string> appendFieldList)
		{
			foreach (string fieldName in appendFieldList)
			{
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldName)) continue;
				if (srcObjectType.Properties.ContainsKey(fieldName))
				{
					continue;
				}
				srcObjectType.RegisterSimpleProperty(fieldName, typeof (object), null, false,
					new SimplePropertyAttribute
					{
						Alias = fieldName
					});
			}
		}

		/// <summary>
		/// srcDataColl must not be null, since its item type is read before any null check.
		/// </summary>
		public static DynamicObjectCollection CopyAndAppendDynamicObjectCol(DynamicObjectCollection srcDataColl,
			List<string> appendFieldList)
		{
			// 创建目标集合元数据
			DynamicObjectType tgtDataObjectType =
				CopyDynamicObjectType(srcDataColl.DynamicCollectionItemPropertyType, appendFieldList);
			// 创建目标集合
			DynamicObjectCollection tgtDataColl = CopyDynamicObject(srcDataColl, tgtDataObjectType);

			return tgtDataColl;
		}
	}
}
