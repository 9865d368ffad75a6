/*
 * Carries the ids of the records to be deleted, plus a Cancel flag that a handler can set.
 */
namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    public class BeforeDeleteEventArgs : OperationEventArgs
    {
        public BeforeDeleteEventArgs(object[] ids)
        {
            Ids = ids;
        }

        public object[] Ids { get; set; }

        /// <summary>
        /// 删除前是否取消当前服务事件执行
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }
    }
}
