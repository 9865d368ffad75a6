/*
 * Serializable filter on one object type's field, with SQL parameters and a temporary table;
 * FilterModel defaults to 1.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.Objects
{
	[Serializable]
	public class BaseDataObjFilterObject
	{
		public string ObjectTypeId { get; set; }

		public string FieldKey { get; set; }

		public string Filter { get; set; }

		public List<SqlParam> SqlParams { get; set; }

		public string TemporaryTable { get; set; }

		public string TemporaryTableIdName { get; set; }

		public int FilterModel { get; set; }

		public BaseDataObjFilterObject()
		{
			SqlParams = new List<SqlParam>();
			FilterModel = 1;
		}

		/// <summary>
		/// Uses only the table, id column and FieldKey: "FID", "TMP1" and "t0.FORGID" give
		/// EXISTS(SELECT FID FROM TMP1 A WHERE A.FID = t0.FORGID ).
		/// </summary>
		public string BuildFilter()
		{
			return $"EXISTS(SELECT {TemporaryTableIdName} FROM {TemporaryTable} A WHERE A.{TemporaryTableIdName} = {FieldKey} )";
		}
	}
}
