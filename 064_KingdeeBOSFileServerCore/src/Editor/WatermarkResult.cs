/*
 * Plain implementation of the result contract, returned by watermark edits.
 */
namespace Kingdee.BOS.FileServer.Core.Editor
{
    using Kingdee.BOS.FileServer.Core.Contract;

    public class WatermarkResult : IEditorResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
