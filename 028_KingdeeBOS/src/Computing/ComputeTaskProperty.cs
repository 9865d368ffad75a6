/*
 * Provides a typed view over a DynamicObject row for the T_BOS_COMPUTETASKPROPERTY table. The
 * static constructor builds the DynamicObjectType first, then registers four simple properties on
 * it, mapping each to a column alias, with Id marked as the primary key. Each instance property
 * reads and writes its value through the static DynamicProperty on the wrapped DataEntity, so the
 * view holds no data of its own.
 */
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Computing
{
	/// <summary>
	///  ComputeTaskProperty
	/// </summary>
	[Serializable]
	public class ComputeTaskProperty : DynamicObjectView
	{       
		/// <summary>
		/// Shared entity type; it must exist before any property is registered on it, which is why
		/// the static constructor creates it first.
		/// </summary>
		public static readonly DynamicObjectType ComputeTaskPropertyType;
       #region IdProperty
		/// <summary>
		/// Field names follow the PropertyNameProperty pattern and are assigned once in the static
		/// constructor.
		/// </summary>
		public static readonly DynamicProperty IdProperty;
		/// <summary>
		///  Id
		/// </summary>
		public long Id
		{
			get
			{
 				// Unboxes directly, so the stored value must really be a long.
 				return (long)IdProperty.GetValue(this.DataEntity);
			}
			set
			{ 
	            IdProperty.SetValue(this.DataEntity, value);
			}
		}
        #endregion
        #region PropertyStringProperty
		public static readonly DynamicProperty PropertyStringProperty;
		/// <summary>
		///  PropertyString
		/// </summary>
		public string PropertyString
		{
			get
			{
 				return (string)PropertyStringProperty.GetValue(this.DataEntity);
			}
			set
			{ 
	            PropertyStringProperty.SetValue(this.DataEntity, value);
			}
		}
        #endregion
        #region CreatorIdProperty
		public static readonly DynamicProperty CreatorIdProperty;
		/// <summary>
		///  CreatorId
		/// </summary>
		public long CreatorId
		{
			get
			{
 				return (long)CreatorIdProperty.GetValue(this.DataEntity);
			}
			set
			{ 
	            CreatorIdProperty.SetValue(this.DataEntity, value);
			}
		}
        #endregion
        #region CreateTimeProperty
		public static readonly DynamicProperty CreateTimeProperty;
		/// <summary>
		///  CreateTime
		/// </summary>
		public DateTime CreateTime
		{
			get
			{
 				return (DateTime)CreateTimeProperty.GetValue(this.DataEntity);
			}
			set
			{ 
	            CreateTimeProperty.SetValue(this.DataEntity, value);
			}
		}
        #endregion
        public ComputeTaskProperty(DynamicObject obj) : base(obj)
        {
        }
        /// <summary>
        /// Lets code assign a DynamicObject where this view is expected; each conversion wraps the
        /// same object in a new view.
        /// </summary>
        public static implicit operator ComputeTaskProperty(DynamicObject obj)
        {
			return new ComputeTaskProperty(obj) ;
        }
        static ComputeTaskProperty()
		{
			#region ComputeTaskPropertyType
		    ComputeTaskPropertyType= new DynamicObjectType("ComputeTaskProperty", null, null ,DataEntityTypeFlag.None, new MetadataAttributeBase[]{ 
		    	 new DataEntityTypeAttribute(){ Alias="T_BOS_COMPUTETASKPROPERTY" }
		    });
		    #endregion
            #region IdDyProperty
			IdProperty= ComputeTaskPropertyType.RegisterSimpleProperty("Id",typeof(long), null,false,
                     new SimplePropertyAttribute(true) { Alias="FID",PrimaryKey=true});
			#endregion
			#region PropertyStringDyProperty
			PropertyStringProperty= ComputeTaskPropertyType.RegisterSimpleProperty("PropertyString",typeof(string), null,false,
                     new SimplePropertyAttribute{ Alias="FPropertyString"});
			#endregion
			#region CreatorIdDyProperty
			CreatorIdProperty= ComputeTaskPropertyType.RegisterSimpleProperty("CreatorId",typeof(long), null,false,
                     new SimplePropertyAttribute{ Alias="FCreatorId"});
			#endregion
			#region CreateTimeDyProperty
			CreateTimeProperty= ComputeTaskPropertyType.RegisterSimpleProperty("CreateTime",typeof(DateTime), null,false,
                     new SimplePropertyAttribute{ Alias="FCreateTime"});
			#endregion
        }
	}
}
