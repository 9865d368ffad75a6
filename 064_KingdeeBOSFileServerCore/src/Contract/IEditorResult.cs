/*
 * Outcome contract reporting whether an edit succeeded, with an accompanying message.
 */
namespace Kingdee.BOS.FileServer.Core.Contract
{
    public interface IEditorResult
    {
        bool Success { get; set; }
        string Message { get; set; }
    }
}
