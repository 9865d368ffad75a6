/*
 * A mutable key-value struct with public fields; ToString joins key and value with a hyphen, so
 * key 5 and value "abc" give "5-abc".
 */
namespace IxbeNo.Core.MFG
{
    public struct WriteableKeyValuePair<TKey, TValue>
    {
        public TKey Key;

        public TValue Value;

        public WriteableKeyValuePair(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", this.Key, this.Value);
        }
    }
}
