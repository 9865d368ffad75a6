/*
 * A serializable pair of identifiers: process definition and version.
 */
using System;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    [Serializable]
    public class NotePrintProcessInfo
    {
        public string ProcessDefId;

        public string VersionId;
    }
}
