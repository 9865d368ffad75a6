/*
 * Business service metadata that holds a list of reference object types, each with an id and a
 * name. Neither constructor creates the list, so ReferenceObjectTypes stays null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	[Serializable]
	public class ClearItemClassCacheBusinessServiceMeta : FormBusinessService
	{
		[CollectionProperty]
		public List<ReferenceObjectType> ReferenceObjectTypes { get; set; }

		public ClearItemClassCacheBusinessServiceMeta()
		{
		}

		public ClearItemClassCacheBusinessServiceMeta(FormBusinessService baseService)
			: base(baseService)
		{
		}
	}
	[Serializable]
	public class ReferenceObjectType
	{
		[SimpleProperty(true)]
		public string ObjectTypeId { get; set; }

		[SimpleProperty]
		public string ObjectTypeName { get; set; }
	}
}
