/*
 * Pairs a message id with an integer Model value for display.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageDisplayInfo
    {
        public int Model
        {
            get;set;
        }

        public string MessageId
        {
            get;set;
        }
    }
}
