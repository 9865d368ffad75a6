/*
 * Base item whose equality and hash depend only on Id.
 */
using System;

namespace Kingdee.BOS.Core.Permission
{
	[Serializable]
	public class BaseStringItem
	{
		public virtual string Id
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (object.ReferenceEquals(obj, this))
			{
				return true;
			}
			// The exact runtime types must match, so a subclass item and a base item with the same
			// Id are unequal.
			if (base.GetType() == obj.GetType())
			{
				BaseStringItem baseStringItem = (BaseStringItem)obj;
				return baseStringItem.Id == Id;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
	}
}
