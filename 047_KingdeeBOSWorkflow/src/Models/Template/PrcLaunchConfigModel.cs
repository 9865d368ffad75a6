/*
 * Exposes one ORM dynamic entity, aliased t_wf_PrcLaunchConfig, as a typed launch rule: process
 * definition ID, version, default flag, localized description, launch condition and forbidden
 * flag. The typed properties read and write the wrapped DataEntity through its indexer, keyed by
 * the static DynamicProperty fields. There is no implicit conversion, so callers must construct
 * the view from a DynamicObject themselves.
 */
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.Models.Template
{
	/// <summary>
	/// PrcLaunchConfigModel
	/// </summary>
	public class PrcLaunchConfigModel : DynamicObjectView
	{
		/// <summary>
		/// Must stay above the property fields, because static initializers run in text order and
		/// each field registers against this type.
		/// </summary>
		public static readonly DynamicObjectType PrcLaunchConfigModelType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("PrcLaunchConfigModel", null, null, Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag.None, new Attribute[]
			{
				new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() { Alias = "t_wf_PrcLaunchConfig"  }
			});

		/// <summary>ID</summary>
		public readonly static DynamicProperty IDProperty = PrcLaunchConfigModelType.RegisterSimpleProperty("ID", typeof (Int32), null, false, new Attribute[] {
			new SimplePropertyAttribute(true){ Alias="FTmpDetailID"}
		});

		/// <summary>
		/// Process definition key, stored as a string under FPROCDEFID.
		/// </summary>
		public readonly static DynamicProperty PrcIDProperty = PrcLaunchConfigModelType.RegisterSimpleProperty("PrcID", typeof (string), null, false, new Attribute[] {
			new SimplePropertyAttribute(){ Alias="FPROCDEFID"}
		});

		/// <summary>
		/// Registered under the name "Version" with alias FVERSIONID; the Version property below
		/// reads and writes it.
		/// </summary>
		public readonly static DynamicProperty DefaultVerProperty = PrcLaunchConfigModelType.RegisterSimpleProperty("Version", typeof(string), null, false, new Attribute[] {
			new SimplePropertyAttribute() { Alias="FVERSIONID"}
		});

		/// <summary>
		/// A Boolean mapped to a one-character fixed-length column; this class only ever sees the
		/// Boolean.
		/// </summary>
		public readonly static DynamicProperty IsDefaultPrcProperty = PrcLaunchConfigModelType.RegisterSimpleProperty("IsDefaultPrc", typeof (Boolean), null, false, new Attribute[] {
			new SimplePropertyAttribute(){Alias="FDEFAULTPRC", DbType = DbType.StringFixedLength, Size = 1 }
		});

		/// <summary>
		/// Registered through LocaleHelper instead of RegisterSimpleProperty, which is why
		/// LaunchDes casts the stored value to LocaleValue and not to string.
		/// </summary>
		public readonly static DynamicProperty LaunchDesProperty = Kingdee.BOS.Core.Metadata.FieldElement.LocaleHelper.RegisterLocaleProperty(PrcLaunchConfigModelType, "LaunchDes", typeof(string), new Attribute[] {
			new SimplePropertyAttribute(){Alias="flaunchdes"}
		}, typeof(String));

		public readonly static DynamicProperty LaunchConditionProperty = PrcLaunchConfigModelType.RegisterSimpleProperty("LaunchCondition", typeof(string), null, false, new Attribute[] {
			new SimplePropertyAttribute(){Alias="FLAUNCHVALUE"}
		});

		/// <summary>
		/// Same one-character storage as IsDefaultPrc, under alias FROWFORBID.
		/// </summary>
		public readonly static DynamicProperty ForbidStatusProperty = PrcLaunchConfigModelType.RegisterSimpleProperty("ForbidStatus", typeof (Boolean), null, false, new Attribute[] {
			new SimplePropertyAttribute(){Alias="FROWFORBID", DbType = DbType.StringFixedLength, Size = 1 }
		});

		public PrcLaunchConfigModel(DynamicObject obj) : base(obj) { }

		/// <summary>
		/// Chains to the wrapping constructor with a new DynamicObject of PrcLaunchConfigModelType.
		/// </summary>
		public PrcLaunchConfigModel(): this(new DynamicObject(PrcLaunchConfigModelType))
		{
		}

		#region Properties

		public Int32 ID
		{
			get
			{
				// Unboxing to Int32 throws if the entity holds null for ID; the same holds for the
				// Boolean getters below.
				return (Int32)this.DataEntity[IDProperty];
			}
			set
			{
				this.DataEntity[IDProperty] = value;
			}
		}

		public String PrcID
		{
			get
			{
				return (String)this.DataEntity[PrcIDProperty];
			}
			set
			{
				this.DataEntity[PrcIDProperty] = value;
			}
		}

		public string Version
		{
			get
			{
				return (String)this.DataEntity[DefaultVerProperty];
			}
			set
			{
				this.DataEntity[DefaultVerProperty] = value;
			}
		}

		public Boolean IsDefaultPrc
		{
			get
			{
				return (Boolean)this.DataEntity[IsDefaultPrcProperty];
			}
			set
			{
				this.DataEntity[IsDefaultPrcProperty] = value;
			}
		}

		public LocaleValue LaunchDes
		{
			get
			{
				// The cast matches the locale registration of LaunchDesProperty.
				return (LocaleValue)this.DataEntity[LaunchDesProperty];
			}
			set
			{
				this.DataEntity[LaunchDesProperty] = value;
			}
		}

		public String LaunchCondition
		{
			get
			{
				return (String)this.DataEntity[LaunchConditionProperty];
			}
			set
			{
				this.DataEntity[LaunchConditionProperty] = value;
			}
		}

		public Boolean ForbidStatus
		{
			get
			{
				return (Boolean)this.DataEntity[ForbidStatusProperty];
			}
			set
			{
				this.DataEntity[ForbidStatusProperty] = value;
			}
		}
		#endregion
	}
}
