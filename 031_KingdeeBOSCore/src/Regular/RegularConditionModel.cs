/*
 * One condition as plain data: a field name, comparison text and value, Left and Right strings,
 * and an integer Logic. Every member except Logic is a string.
 */
namespace Kingdee.BOS.Core.Regular
{
    public class RegularConditionModel
    {
        public string FieldName
        {
            get;set;
        }
        public string Compare
        {
            get;set;
        }
        public string Value
        {
            get;set;
        }
        public string Left
        {
            get;set;
        }
        public string Right
        {
            get;set;
        }
        public int Logic
        {
            get;set;
        }
    }
}
