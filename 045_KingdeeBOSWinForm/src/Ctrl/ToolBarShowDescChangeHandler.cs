/*
 * Declares a callback that receives only the toolbar's name, with no sender.
 */
namespace Kingdee.BOS.WinForm.Ctrl
{
    public delegate void ToolBarShowDescChangeHandle(string toolbarname);
}
