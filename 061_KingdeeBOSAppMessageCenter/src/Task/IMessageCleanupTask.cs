/*
 * Declares a message cleanup task that runs through one parameterless method.
 */
namespace Kingdee.BOS.App.MessageCenter.Task
{
	public interface IMessageCleanupTask
	{
		void Run();
	}
}
