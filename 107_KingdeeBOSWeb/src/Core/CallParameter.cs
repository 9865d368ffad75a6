// Kingdee.BOS.Web (own logic): one call of a client control's method, as sent in an "InvokeControlMethod" action.
namespace Kingdee.BOS.Web.Core
{
    public class CallParameter
    {
        public string key { get; set; }

        public string methodname { get; set; }

        public object[] args { get; set; }
    }
}
