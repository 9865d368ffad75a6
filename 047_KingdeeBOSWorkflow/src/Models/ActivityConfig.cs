/*
 * Exposes one ORM dynamic entity, typed as ActivityConfig and aliased t_wf_ActivityConfig, through
 * typed properties for Id, ActivityID and an XML configuration string. The static type must be
 * declared before the three DynamicProperty fields, because static initializers run in text order
 * and each field registers itself against ActivityConfigType. Id is the primary key (alias FID),
 * and ActivityConfigXML is registered with DbType.Xml. The typed properties only read and write
 * the wrapped DataEntity through those registered properties, so the view keeps no state of its
 * own.
 */
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.Models
{
	/// <summary>
	/// ActivityConfig
	/// </summary>
	public class ActivityConfig : Kingdee.BOS.Orm.DataEntity.DynamicObjectView 
	{
		/// <summary>
		/// Dynamic类型
		/// </summary>
		public static readonly DynamicObjectType ActivityConfigType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("ActivityConfig", null, null, Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag.None, new Attribute[]
			{
				new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() { Alias = "t_wf_ActivityConfig"  }
			});
		
		/// <summary>
		/// Id property.
		/// </summary>
		public static DynamicProperty IdProperty = ActivityConfigType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new Attribute[]
			{
				new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() { Alias = "FID", PrimaryKey = true  }
			});
		
		/// <summary>
		/// ActivityID property.
		/// </summary>
		public static DynamicProperty ActivityIDProperty = ActivityConfigType.RegisterSimpleProperty("ActivityID", typeof(System.String), null, false, new Attribute[]
			{
				new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() { Alias = "FActivityID"  }
			});
		
		/// <summary>
		/// ActivityConfigXML property.
		/// </summary>
		public static DynamicProperty ActivityConfigXMLProperty = ActivityConfigType.RegisterSimpleProperty("ActivityConfigXML", typeof(System.String), null, false, new Attribute[]
			{
				new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() { Alias = "FActivityConfig", DbType = DbType.Xml  }
			});
		
		/// <summary>
		/// Builds a new DynamicObject of ActivityConfigType for the view to wrap.
		/// </summary>
		public ActivityConfig() : base(new Kingdee.BOS.Orm.DataEntity.DynamicObject(ActivityConfigType)) { }
		
		/// <summary>
		/// Wraps a DynamicObject supplied by the caller; nothing here checks that its type is
		/// ActivityConfigType.
		/// </summary>
		public ActivityConfig(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj) { }
		
		/// <summary>
		/// 实体对象隐式转换
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static implicit operator ActivityConfig(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
		{
			// Each conversion allocates a new view, and a null obj is passed to the constructor
			// unchanged.
			return new ActivityConfig(obj);
		}
		
		public System.Int64 Id
		{
			get
			{
				// Unboxing to Int64 throws if the entity holds null for Id.
				return (System.Int64)IdProperty.GetValue(this.DataEntity);
			}
			set
			{
				IdProperty.SetValue(this.DataEntity, value);
			}
		}
		
		public System.String ActivityID
		{
			get
			{
				// A string cast lets a stored null through as null.
				return (System.String)ActivityIDProperty.GetValue(this.DataEntity);
			}
			set
			{
				ActivityIDProperty.SetValue(this.DataEntity, value);
			}
		}
		
		public System.String ActivityConfigXML
		{
			get
			{
				// Returned as the raw XML text; nothing here parses or validates it.
				return (System.String)ActivityConfigXMLProperty.GetValue(this.DataEntity);
			}
			set
			{
				ActivityConfigXMLProperty.SetValue(this.DataEntity, value);
			}
		}
	}
}
