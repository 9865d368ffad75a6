/*
 * Subscriber signature for the MSMessageRecived event of every receiver client.
 */
namespace Kingdee.BOS.CloudQueue
{
	public delegate void MSMessageRecivedHandle<T>(object sender, MSMessageRecivedEventArgs<T> e);
}
