/*
 * Holds a message cell's field key, localized field name and value, and a message entity's id with
 * localized title and content.
 */
namespace Kingdee.BOS.Core.Warn.Message
{
    public class DisplayMessageCellItem
    {
        public string FieldKey { get; set; }
        public LocaleValue FieldName { get; set; }
        public string Value { get; set; }
    }  

    public class MessageEntity_L
    {
        public string Id { get; set; }

        public LocaleValue Title { get; set; }

        public LocaleValue Content { get; set; }
    }
}
