/*
 * Settings contract naming the input and output file paths an editor uses.
 */
namespace Kingdee.BOS.FileServer.Core.Contract
{
    public interface IEditorOptions
    {
        string InputFilePath { get; set; }
        string OutputFilePath { get; set; }
    }
}
