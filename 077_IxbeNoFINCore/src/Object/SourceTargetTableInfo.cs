/*
 * Names a source table, a target table and a filter for the source table as plain strings; nothing
 * here checks or quotes them.
 */
using System;

namespace IxbeNo.FIN.Core.Object
{
    public class SourceTargetTableInfo
    {
        public string SourceTable
        {
            get;
            set;
        }

        public string TargetTable
        {
            get;
            set;
        }

        public string SourceTableFilter
        {
            get;
            set;
        }

    }


}
