/*
 * List plug-in argument carrying a temporary table name, which is set at construction and
 * read-only afterward.
 */
namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    public class BeforeGetDataForTempTableAccessArgs : AbstractListArgs
    {
        public string TableName { get; private set; }

        public BeforeGetDataForTempTableAccessArgs(string tableName)
        {
            this.TableName = tableName;
        }
    }
}
