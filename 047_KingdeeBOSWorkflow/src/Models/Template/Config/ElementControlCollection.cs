/*
 * Holds the control settings for one layout: three keyed lists of flags for fields, bar items and
 * batch fields, plus a layout id, a close flag, the status after assignment and a mobile detail
 * id. The constructor creates all three lists, so the upsert methods can run on a new instance.
 * Each upsert looks for the first entry whose Key equals the incoming Key, ignoring case. If it
 * finds one, it copies IsLock and IsVisable into that entry; otherwise it appends the incoming
 * object.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Newtonsoft;
using Newtonsoft.Json;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.Template.Config
{
	[Serializable]
	[DataEntityType]
	public class ElementControlCollection 
	{

		public ElementControlCollection()
		{
			FieldElementCollection = new List<FieldElementControl>();

			BarItemElementCollection = new List<BarItemElementControl>();

			BatchFieldElementCollection = new List<BatchFieldElementControl>();

			// Set in code so that a new instance agrees with the DefaultValue(true) on isClose.
			isClose = true;

		    AssignDealRadioGroup = AfterAssignDealFormStatus.None;

		}

		[SimpleProperty]
		public string LayoutId { get; set; }

		[SimpleProperty,DefaultValue(true)]
		public bool isClose { get; set; }

        [DefaultValue(AfterAssignDealFormStatus.None), SimpleProperty()]
        public AfterAssignDealFormStatus AssignDealRadioGroup { get; set; }

		/// <summary>
		/// The setters are public; if a list is replaced with null, its upsert throws.
		/// </summary>
		[CollectionProperty]
		public List<FieldElementControl> FieldElementCollection { get; set; }

		[CollectionProperty]
		public List<BarItemElementControl> BarItemElementCollection { get; set; }

		// <summary>自动生成字段输入项</summary> 
		[CollectionProperty]
		public List<BatchFieldElementControl> BatchFieldElementCollection { get; set; }
        
		[SimpleProperty]
		public int MobApprovalDetailId { get; set; }

		public void InSertOrUpdateFieldItem(FieldElementControl item)
		{
			// Only the first match is updated; any duplicate keys already in the list stay
			// unchanged.
			var fieldItem = this.FieldElementCollection.Where(p=>p.Key.EqualsIgnoreCase(item.Key)).FirstOrDefault();

			if (fieldItem != null)
			{
				// Only IsLock and IsVisable are merged. With an existing {Key "fName", MustInput
				// false} and an incoming {Key "FNAME", IsLock true, MustInput true}, the entry
				// ends with IsLock true and MustInput still false.
				if (!item.IsLock.Equals(fieldItem.IsLock))
				{
					fieldItem.IsLock = item.IsLock;
				}
				if (!item.IsVisable.Equals(fieldItem.IsVisable))
				{
					fieldItem.IsVisable = item.IsVisable;
				}
			}
			else {
				// The incoming object itself is stored, so later changes to item show up in the
				// list.
				this.FieldElementCollection.Add(item);
			}
		}

		public void InSertOrUpdateBarItem(BarItemElementControl item)
		{
			// Same matching rule as the field upsert, applied to bar items.
			var barItem = this.BarItemElementCollection.Where(p => p.Key.EqualsIgnoreCase(item.Key)).FirstOrDefault();

			if (barItem != null)
			{
				if (!item.IsLock.Equals(barItem.IsLock))
				{
					barItem.IsLock = item.IsLock;
				}
				if (!item.IsVisable.Equals(barItem.IsVisable))
				{
					barItem.IsVisable = item.IsVisable;
				}
			}
			else {
				this.BarItemElementCollection.Add(item);
			}
		}
		/// <summary>
		/// Same merge for batch fields; since a BatchFieldElementControl starts with both flags
		/// true, an incoming item that was left unset turns them on.
		/// </summary>
		public void InSertOrUpdateBatchFieldItem(BatchFieldElementControl item)
		{
			var fieldItem= this.BatchFieldElementCollection.Where(p => p.Key.EqualsIgnoreCase(item.Key)).FirstOrDefault();

			if (fieldItem != null)
			{
				if (!item.IsLock.Equals(fieldItem.IsLock))
				{
					fieldItem.IsLock = item.IsLock;
				}
				if (!item.IsVisable.Equals(fieldItem.IsVisable))
				{
					fieldItem.IsVisable = item.IsVisable;
				}
			}
			else
			{
				this.BatchFieldElementCollection.Add(item);
			}
		}
	}
}
