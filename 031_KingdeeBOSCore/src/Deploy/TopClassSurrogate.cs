/*
 * Makes a serializable copy of a TopClass. It takes the class's identity, display and ordering
 * values and wraps each of its sub-systems in a SubSystemSurrogate. Equality and hashing use only
 * Id, so two surrogates with the same Id count as the same key in sets and dictionaries, whatever
 * their other values.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.SystemElement;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class TopClassSurrogate
    {
        public TopClassSurrogate(TopClass topClass)
        {
            // A null source is rejected before any property is read.
            if (topClass == null)
            {
                throw new ArgumentNullException("TopClass is null");
            }
            this.Id = topClass.Id;
            this.Name = topClass.Name;
            this.Seq = topClass.Seq;
            this.Visible = topClass.Visible;
            this.ToolTips = topClass.ToolTips;
            this.IsDefault = topClass.IsDefault;

            // SubSystemList is always set to a list. It stays empty when the source list is null
            // or empty, so readers of a surrogate need no null check.
            this.SubSystemList = new List<SubSystemSurrogate>();

            if (topClass.SubSystemList != null && topClass.SubSystemList.Count > 0)
            {
                foreach (SubSystem subSys in topClass.SubSystemList)
                {
                    // Each sub-system is converted in the source list's order.
                    this.SubSystemList.Add(new SubSystemSurrogate(subSys));
                }
            }
        }
        public string Id
        {
            get;
            set;
        }
        public LocaleValue Name
        {
            get;
            set;
        }
        public int Seq
        {
            get;
            set;
        }
        public int Visible
        {
            get;
            set;
        }
        public LocaleValue ToolTips
        {
            get;
            set;
        }
        public int IsDefault
        {
            get;
            set;
        }
        public List<SubSystemSurrogate> SubSystemList
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var target = obj as TopClassSurrogate;
            // Only a TopClassSurrogate, or a subclass instance that passes the "as" cast, can be
            // equal. Two surrogates whose Id is null compare equal.
            return target != null && Id == target.Id;
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, which agrees with Equals treating two null Ids as equal.
            return this.Id == null ? 0 : this.Id.GetHashCode();
        }
    }
}
