/*
 * Serializable entity that holds the lock and visibility flags for one bar item, found by Key;
 * ElementControlCollection.InSertOrUpdateBarItem merges it into its list.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.Models.Template.Config
{
	/// <summary>
	/// BarItemElementControl
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class BarItemElementControl 
	{
		/// <summary>
		/// Key is the value that the collection's upsert matches on, ignoring case.
		/// </summary>
		[SimpleProperty(true)]
		public System.String Key { get; set; }
		
		[DefaultValue(false), SimpleProperty()]
		public bool IsLock { get; set; }
		
		/// <summary>
		/// There is no constructor, so both flags start false, which agrees with their
		/// DefaultValue(false).
		/// </summary>
		[SimpleProperty(), DefaultValue(false)]
		public bool IsVisable { get; set; }
	}
}
