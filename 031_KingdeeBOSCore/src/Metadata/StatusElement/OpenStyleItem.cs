/*
 * Carries an object type id, its name and an open type as string simple properties on an operation
 * parameter, and has no logic of its own.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    [Serializable]
	[DataEntityType]
    public class OpenStyleItem : OperationParameter
    {
        public OpenStyleItem()
        {}

		[SimpleProperty]
		public String ObjectTypeId
		{ get; set; }
		[SimpleProperty]
		public string ObjectTypeName
		{ get; set; }
		[SimpleProperty]
		public String OpenType
		{ get; set; }
    }
}
