/*
 * Declares a hook that receives the context and an event argument before import.
 */
namespace Kingdee.BOS.Core.InputOutput
{
    public interface IBeforeImportDataPlugIn
    {
        /// <summary>
        /// 输入前事件
        /// </summary>
        void BeforeImport(Context ctx, BeforeImportDataServiceEventArg e);
    }
}
