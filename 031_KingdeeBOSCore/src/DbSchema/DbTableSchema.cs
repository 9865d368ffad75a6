using System;

namespace Kingdee.BOS.Core.DbSchema
{
    /// <summary>A table's schema as the database service returns it (keyed by table name).</summary>
    [Serializable]
    public class DbTableSchema
    {
    }
}
