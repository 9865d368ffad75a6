/*
 * Serializable base for items identified by Id. Equals and GetHashCode both use only Id, so Name
 * never affects equality or hashing.
 */
using System;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class BaseItem
    {
        public virtual long Id { get; set; }

        public string Name { get; set; }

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
            // GetType gives the runtime type, so a subclass instance never equals a plain
            // BaseItem, even with the same Id.
            if (base.GetType() == obj.GetType())
            {
                BaseItem other = (BaseItem)obj;
                return other.Id == this.Id;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
