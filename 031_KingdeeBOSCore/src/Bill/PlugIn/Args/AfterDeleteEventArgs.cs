/*
 * Holds the array of record ids handed to the constructor; the array stays publicly replaceable.
 */
namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    public class AfterDeleteEventArgs : OperationEventArgs
    {
        public AfterDeleteEventArgs(object[] ids)
        {
            Ids = ids;
        }

        public object[] Ids { get; set; }
    }
}
