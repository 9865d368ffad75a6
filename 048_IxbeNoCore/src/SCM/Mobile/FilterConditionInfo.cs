/*
 * Holds one filter condition as a name, key and value string.
 */
namespace IxbeNo.Core.SCM.Mobile
{
    public class FilterConditionInfo
    {
        public string Name { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

    }
}
