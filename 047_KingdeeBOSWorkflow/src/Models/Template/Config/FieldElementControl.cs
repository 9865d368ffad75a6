/*
 * Serializable entity that holds the lock, visibility and required-input flags for one form field,
 * found by Key.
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
	/// FieldElementControl
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class FieldElementControl 
	{
		[SimpleProperty(true)]
		public System.String Key { get; set; }
		
		[DefaultValue(false), SimpleProperty()]
		public bool IsLock { get; set; }
		
		[DefaultValue(true), SimpleProperty()]
		public bool IsVisable { get; set; }
		
		/// <summary>
		/// InSertOrUpdateFieldItem copies this value only when it appends a new entry, never when
		/// it updates an existing one.
		/// </summary>
		[DefaultValue(false), SimpleProperty()]
		public bool MustInput { get; set; }
		
		/// <summary>
		/// Only IsVisable needs setting to match its DefaultValue(true); IsLock and MustInput keep
		/// false, as their attributes declare.
		/// </summary>
		public FieldElementControl()
		{
			this.IsVisable = true;
			
		}
	}
}
