/*
 * MessageClientFactory compares MQModel only against MSMQ; other values pick MDS clients.
 */
namespace Kingdee.BOS.CloudQueue
{
	public enum Enum_MQModel
	{
		ALL,
		MSMQ,
		CLOUDMQ
	}
}
