/*
 * Data shared by organization-change hooks: a context, a Cancle flag and a message.
 */
namespace Kingdee.BOS.Core.Organizations
{
    public class ChangeEventArgs
    {
        public Context Context { get; set; }

        public bool Cancle { get; set; }

        public string Message { get; set; }
    }
}
