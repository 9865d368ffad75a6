/*
 * Carries a table name and its language table name between callers.
 */
using System;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class GetTableNameArgs
    {
        public String TableName { get; set;}

        public String LangTableName { get; set; }

    }
}
