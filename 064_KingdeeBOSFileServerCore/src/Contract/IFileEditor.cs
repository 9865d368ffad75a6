/*
 * Generic editor contract: check with CanEdit whether options are editable, then Edit to produce a
 * result.
 */
namespace Kingdee.BOS.FileServer.Core.Contract
{
    /// <summary>
    /// The in/out variance lets an editor declared for IEditorOptions and WatermarkResult also
    /// serve as one for WatermarkOptions and IEditorResult.
    /// </summary>
    public interface IFileEditor<in TOptions, out TResult> 
        where TOptions : IEditorOptions 
        where TResult: IEditorResult
    {
        bool CanEdit(TOptions options);

        TResult Edit(TOptions options);
    }
}
