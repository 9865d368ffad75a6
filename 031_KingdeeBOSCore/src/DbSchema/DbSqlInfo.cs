using System;

namespace Kingdee.BOS.Core.DbSchema
{
    /// <summary>One KSQL statement handed to the database service for translation.</summary>
    [Serializable]
    public class DbSqlInfo
    {
    }
}
