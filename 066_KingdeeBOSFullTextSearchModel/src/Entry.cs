/*
 * Generic key/value pair with value semantics: two entries are equal when both key and value
 * match, and the hash combines both parts in a way consistent with that equality.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 键值对
    /// </summary>
    public class Entry<K, V>
    {

        private K key;

        private V value;

        public Entry()
        {
        }

        public Entry(K key, V value)
        {
            this.key = key;
            this.value = value;
        }
        public override string ToString()
        {
            return "{key=" + key + ", value=" + value + "}";
        }

        /// <summary>
        /// Combines the two hashes with multiplier 31 and treats null as 0; for a null key and a
        /// null value the result is 31 * (31 * 1 + 0) + 0 = 961. Arithmetic is unchecked by
        /// default, so large hashes wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 1;
            result = 31 * result + ((key == null) ? 0 : key.GetHashCode());
            result = 31 * result + ((value == null) ? 0 : value.GetHashCode());
            return result;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain Entry, even with a matching key and value.
            if (GetType() != obj.GetType())
            {
                return false;
            }
            Entry<K, V> other = (Entry<K, V>)obj;
            if (key == null)
            {
                if (other.key != null)
                {
                    return false;
                }
            }
            else if (!key.Equals(other.key))
            {
                return false;
            }
            if (value == null)
            {
                if (other.value != null)
                {
                    return false;
                }
            }
            else if (!value.Equals(other.value))
            {
                return false;
            }
            return true;
        }


        [JsonProperty("key")]
        public K Key
        {
            get { return key; }
            set { key = value; }
        }


        [JsonProperty("value")]
        public V Value
        {
            get { return value; }
            set { this.value = value; }
        }


    }
}
