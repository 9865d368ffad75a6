using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 消息发送测试服务
    /// </summary>
    public interface ITransSendMessageTestService
    {
        /// <summary>
        /// 发送测试消息
        /// </summary>
        /// <param name="ctx"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void TestSendMessage(Context ctx);
    }
}
