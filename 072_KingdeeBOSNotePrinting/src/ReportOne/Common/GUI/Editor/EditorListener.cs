namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor
{
    /// <summary>
    /// Listener added to an in-place editor (IDoubleClickEditor.addEditorListener); the page
    /// container's EditorHandler is one.
    /// </summary>
    public interface EditorListener
    {
    }
}
