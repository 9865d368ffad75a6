/*
 * ASYNCQUEUENAME is the path that both MSMQ workflow clients repeat as a literal.
 */
namespace Kingdee.BOS.CloudQueue
{
	public class QueueConst
	{
		public const string ASYNCQUEUENAME = ".\\private$\\K3AsyncQueue";

		public const string COMPUTESITEURL = "ComputeSiteUrl";
	}
}
