/*
 * Mirrors NotePrintApprovalAssign for the history form of an approval assignment. It keeps the
 * same property names and value types, but registers them on its own ApprovalAssignHis entity
 * type, whose items are NotePrintApprovalItemHis. As in that class, a static constructor builds
 * the type and its property handles once. Every accessor reads or writes the wrapped DataEntity
 * through those handles, and the only per-instance state is the lazily built item view. Each class
 * keeps its own static handles, so a property object from one belongs to a different type object
 * than the matching property of the other.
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
	public class NotePrintApprovalAssignHis : DynamicObjectView
	{
		public static readonly DynamicObjectType ApprovalAssignHisType;

		public static readonly DynamicProperty ApprovalAssignIdProperty;

		public static readonly DynamicProperty AssignIdProperty;

		public static readonly DynamicProperty ResultProperty;

		public static readonly DynamicProperty ResultNameProperty;

		public static readonly DynamicProperty DispositionProperty;

		public static readonly DynamicProperty ApprovalItemsProperty;

		public static readonly DynamicProperty HasAddsignProperty;

		/// <summary>
		/// Filled on the first read of ApprovalItems and never cleared here, so later reads return
		/// the same view over the collection found at that time.
		/// </summary>
		private DynamicObjectViewCollection<NotePrintApprovalItemHis> _approvalItems;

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
				// Registered through LocaleHelper, so the stored value is cast to LocaleValue; a
				// plain string stored here would make the cast throw.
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

		public DynamicObjectViewCollection<NotePrintApprovalItemHis> ApprovalItems
		{
			get
			{
				if (_approvalItems == null)
				{
					// Casts through object to DynamicObjectCollection. A failed cast throws before
					// the field is assigned, so the cache stays null and a later read retries.
					_approvalItems = new DynamicObjectViewCollection<NotePrintApprovalItemHis>((DynamicObjectCollection)(object)ApprovalItemsProperty.GetValue(base.DataEntity));
				}
				return _approvalItems;
			}
		}

		/// <summary>
		/// Creates an empty DynamicObject of the history type. That type is already set up because
		/// the static constructor runs before this constructor body.
		/// </summary>
		public NotePrintApprovalAssignHis()
			: this(new DynamicObject(ApprovalAssignHisType))
		{
		}

		public NotePrintApprovalAssignHis(DynamicObject obj)
			: base(obj)
		{
		}

		/// <summary>
		/// Lets a DynamicObject be assigned straight to this type. Each conversion makes a new view
		/// over the same object, with its own empty item cache.
		/// </summary>
		public static implicit operator NotePrintApprovalAssignHis(DynamicObject obj)
		{
			return new NotePrintApprovalAssignHis(obj);
		}

		static NotePrintApprovalAssignHis()
		{
			ApprovalAssignHisType = new DynamicObjectType("ApprovalAssignHis", null, null, 0, new DataEntityTypeAttribute
			{
				Alias = "T_WF_APPROVALASSIGNHIS"
			});
			ApprovalAssignIdProperty = ApprovalAssignHisType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FApprovalAssignId",
				PrimaryKey = true
			});
			AssignIdProperty = ApprovalAssignHisType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FAssignId"
			});
			ResultProperty = ApprovalAssignHisType.RegisterSimpleProperty("Result", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FResult"
			});
			ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalAssignHisType, "ResultName", typeof(string), new SimplePropertyAttribute
			{
				Alias = "FResultName"
			}, typeof(string));
			DispositionProperty = ApprovalAssignHisType.RegisterSimpleProperty("Disposition", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FDisposition"
			});
			// Reading NotePrintApprovalItemHis.ApprovalItemHisType triggers that class's static
			// initialisation, so the element type exists before the collection is registered.
			ApprovalItemsProperty = ApprovalAssignHisType.RegisterCollectionProperty("ApprovalItems", NotePrintApprovalItemHis.ApprovalItemHisType);
			HasAddsignProperty = ApprovalAssignHisType.RegisterSimpleProperty("HasAddsign", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FHasAddsign"
			});
		}
	}
}
