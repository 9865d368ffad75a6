/*
 * Serializable bundle of a filter string, its SQL parameters, per-object filter objects and a
 * detail-rule flag; the constructor creates empty collections and leaves the flag false.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.Objects
{
	[Serializable]
	public class BaseDataRuleFilterObject
	{
		public BaseDataObjFilterObjectCollection FilterObjectCollection { get; set; }

		public string Filter { get; set; }

		public List<SqlParam> SqlParams { get; set; }

		public bool IsEnabledDetialBaseDataRule { get; set; }

		public BaseDataRuleFilterObject()
		{
			FilterObjectCollection = new BaseDataObjFilterObjectCollection();
			SqlParams = new List<SqlParam>();
			IsEnabledDetialBaseDataRule = false;
		}
	}
}
