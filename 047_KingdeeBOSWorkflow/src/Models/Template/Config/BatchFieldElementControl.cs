/*
 * Serializable entity that holds the lock and visibility flags for one batch field, found by Key.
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
	/// BatchFieldElementControl
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class BatchFieldElementControl 
	{
		[SimpleProperty(true)]
		public System.String Key { get; set; }
		
		[DefaultValue(true), SimpleProperty()]
		public bool IsLock { get; set; }
		
		[DefaultValue(true), SimpleProperty()]
		public bool IsVisable { get; set; }
		
		/// <summary>
		/// DefaultValueAttribute never assigns a property by itself, so the constructor sets both
		/// flags to true to match the attributes. An entity that is not constructed this way would
		/// otherwise start with false.
		/// </summary>
		public BatchFieldElementControl()
		{
			this.IsLock = true;
			this.IsVisable = true;
		}
	}
}
