/*
 * Pairs a key with a checked flag; both stay writable after construction.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class FEntryCheckArgs
    {
        public string Key { get; set; }
        public bool IsChecked { get; set; }

        public FEntryCheckArgs(string key, bool isCheck)
        {
            Key = key;
            IsChecked = isCheck;
        }
    }
}
