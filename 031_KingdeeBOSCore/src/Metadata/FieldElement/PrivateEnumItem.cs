/*
 * A single entry of a privately defined enumeration, with Id, Caption, Value, Seq and Invalid
 * exposed as ORM simple properties. Id and Caption both fill themselves in on first read, so
 * neither reads back as null or empty.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    [DataEntityType()]
    public class PrivateEnumItem
    {
        private string id;

        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // Reading Id while it is null or empty stores a new Guid string, so the first read
                // fixes the Id from then on. Two items that were never given an Id get different
                // Ids once each is read.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        private LocaleValue _caption;

        [SimpleProperty()]
        public LocaleValue Caption
        {
            get
            {
                // Created on demand, so callers can write into Caption without a null check;
                // assigning null only means the next read creates a new one.
                if (_caption == null)
                {
                    _caption = new LocaleValue();
                }
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }

        [SimpleProperty()]
        public string Value { get; set; }

        [SimpleProperty()]
        public int Seq { get; set; }

        [SimpleProperty()]
        public bool Invalid { get; set; }
    }
}
