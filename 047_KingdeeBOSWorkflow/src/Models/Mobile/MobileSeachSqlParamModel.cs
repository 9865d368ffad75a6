/*
 * Holds a SQL text, arguments for string formatting and a list of SQL parameters. The list is
 * created in the constructor and has a private setter, so callers add to it rather than replace
 * it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 搜索语句
    /// </summary>
    public class MobileSeachSqlParamModel
    {
        public MobileSeachSqlParamModel()
        {
            this.SqlParams = new List<SqlParam>();
        }

        public Object[] SqlStrFormatArgs { get; set; }

        public string SqlText { get; set; }

        public IList<SqlParam> SqlParams { get; private set; }
    }
}
