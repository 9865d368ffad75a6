/*
 * A serializable description of one extra table joined into a built query: its naming and key
 * data, plus a join kind that starts as an inner join unless set.
 */
using System;

namespace Kingdee.BOS.Core.SqlBuilder
{
    [Serializable]
    public class ExtJoinTableDescription
    {
        public ExtJoinTableDescription()
        {
            this.JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin;
        }

        public string TableName { get; set; }

        public string TableNameAs { get; set; }

        public string FieldName { get; set; }

        public string ScourceKey { get; set; }

        public bool JoinFirst { get; set; }

        public QueryBuilderParemeter.JoinOption JoinOption { get; set; }
    }
}
