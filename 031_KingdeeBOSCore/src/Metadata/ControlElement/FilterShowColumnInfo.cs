/*
 * Holds the list of filter display columns. The list is not created here and stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[DataEntityType]
	[Serializable]
	public class FilterShowColumnInfo
	{
		[CollectionProperty]
		public List<FilterShowColumnField> ColumnInfoList { get; set; }
	}
}
