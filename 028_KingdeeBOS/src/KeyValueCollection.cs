/*
 * Defines a configuration collection whose child entries are written as "add" elements and keyed
 * by each entry's Key string.
 */
using System.Configuration;

namespace Kingdee.BOS
{
    public class KeyValueCollection : ElementCollection<KeyValuePairElement>
    {

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((KeyValuePairElement)element).Key;
        }

        protected override string ElementName
        {
            get
            {
                return "add";
            }
        }
    }
}
