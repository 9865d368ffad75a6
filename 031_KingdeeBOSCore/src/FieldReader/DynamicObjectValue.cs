/*
 * Wraps one value read for a field, with an optional Id string.
 */
namespace Kingdee.BOS.Core.FieldReader
{
    public class DynamicObjectValue
    {
        public string Id { get; set; }

        public object Value { get; set; }
    }
}
