/*
 * Bundles a Context with a payload so SimpleMq queues and delivers them together.
 */
using Kingdee.BOS;

namespace Kingdee.BOS.Mq
{
    public class MqMessage<TData>
    {
        public MqMessage(Context ctx, TData data)
        {
            this.Context = ctx;
            this.Data = data;
        }
        public Context Context { get; set; }
        public TData Data { get; set; }
    }
}
