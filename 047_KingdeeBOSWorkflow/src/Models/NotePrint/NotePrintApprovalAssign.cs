/*
 * Wraps an approval-assignment record held in a DynamicObject with typed properties and a child
 * collection of approval items. The static constructor defines the ApprovalAssign entity type, its
 * string key, five further simple or locale properties and the ApprovalItems collection, whose
 * element type comes from NotePrintApprovalItem. Accessors then read and write the wrapped
 * DataEntity through those shared handles. The only per-instance state is a cached view over the
 * item collection. Callers either wrap an existing DynamicObject, directly or through the implicit
 * conversion, or use the parameterless constructor to get a new empty entity of this type.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
	[DataEntityType]
	[Serializable]
	public class NotePrintApprovalAssign : DynamicObjectView
	{
		public static readonly DynamicObjectType ApprovalAssignType;

		public static readonly DynamicProperty ApprovalAssignIdProperty;

		public static readonly DynamicProperty AssignIdProperty;

		public static readonly DynamicProperty ResultProperty;

		public static readonly DynamicProperty ResultNameProperty;

		public static readonly DynamicProperty DispositionProperty;

		public static readonly DynamicProperty ApprovalItemsProperty;

		public static readonly DynamicProperty HasAddsignProperty;

		/// <summary>
		/// Holds the item view built on the first read of ApprovalItems. Nothing in this class
		/// resets it, so it keeps pointing at the collection found on that first read, even if the
		/// entity's value is later replaced.
		/// </summary>
		private DynamicObjectViewCollection<NotePrintApprovalItem> _approvalItems;

		[SimpleProperty]
		public string ApprovalAssignId
		{
			get
			{
				return (string)ApprovalAssignIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string AssignId
		{
			get
			{
				return (string)AssignIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				AssignIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string Result
		{
			get
			{
				return (string)ResultProperty.GetValue(base.DataEntity);
			}
			set
			{
				ResultProperty.SetValue(base.DataEntity, value);
			}
		}

		public LocaleValue ResultName
		{
			get
			{
				// ResultName is registered through LocaleHelper rather than
				// RegisterSimpleProperty, so its stored value is read back as a LocaleValue and
				// not as a plain string.
				return (LocaleValue)ResultNameProperty.GetValue(base.DataEntity);
			}
			set
			{
				ResultNameProperty.SetValue(base.DataEntity, value);
			}
		}

		public string Disposition
		{
			get
			{
				return (string)DispositionProperty.GetValue(base.DataEntity);
			}
			set
			{
				DispositionProperty.SetValue(base.DataEntity, value);
			}
		}

		public string HasAddsign
		{
			get
			{
				return (string)HasAddsignProperty.GetValue(base.DataEntity);
			}
			set
			{
				HasAddsignProperty.SetValue(base.DataEntity, value);
			}
		}

		public DynamicObjectViewCollection<NotePrintApprovalItem> ApprovalItems
		{
			get
			{
				if (_approvalItems == null)
				{
					// The stored value is cast through object to DynamicObjectCollection. If the
					// entity holds anything else under this property, the cast throws before the
					// cache is set, so the next read tries again.
					_approvalItems = new DynamicObjectViewCollection<NotePrintApprovalItem>((DynamicObjectCollection)(object)ApprovalItemsProperty.GetValue(base.DataEntity));
				}
				return _approvalItems;
			}
		}

		/// <summary>
		/// Starts from a new empty DynamicObject of ApprovalAssignType, which the static
		/// constructor has already set by this point.
		/// </summary>
		public NotePrintApprovalAssign()
			: this(new DynamicObject(ApprovalAssignType))
		{
		}

		public NotePrintApprovalAssign(DynamicObject obj)
			: base(obj)
		{
		}

		public static implicit operator NotePrintApprovalAssign(DynamicObject obj)
		{
			return new NotePrintApprovalAssign(obj);
		}

		static NotePrintApprovalAssign()
		{
			ApprovalAssignType = new DynamicObjectType("ApprovalAssign", null, null, 0, new DataEntityTypeAttribute
			{
				Alias = "T_WF_APPROVALASSIGN"
			});
			ApprovalAssignIdProperty = ApprovalAssignType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FApprovalAssignId",
				PrimaryKey = true
			});
			AssignIdProperty = ApprovalAssignType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FAssignId"
			});
			ResultProperty = ApprovalAssignType.RegisterSimpleProperty("Result", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FResult"
			});
			ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalAssignType, "ResultName", typeof(string), new SimplePropertyAttribute
			{
				Alias = "FResultName"
			}, typeof(string));
			DispositionProperty = ApprovalAssignType.RegisterSimpleProperty("Disposition", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FDisposition"
			});
			// Reading NotePrintApprovalItem.ApprovalItemType runs that class's static
			// initialisation first, so the child type exists before the collection is registered
			// here.
			ApprovalItemsProperty = ApprovalAssignType.RegisterCollectionProperty("ApprovalItems", NotePrintApprovalItem.ApprovalItemType);
			HasAddsignProperty = ApprovalAssignType.RegisterSimpleProperty("HasAddsign", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FHasAddsign"
			});
		}
	}
}
