/*
 * Holds one selected entity key and value with a sub-entity key and value, and the debugger shows
 * all four through ShowDebugInfo.
 */
using System;
using System.Diagnostics;

namespace Kingdee.BOS.Core.NotePrint
{
    [Serializable]
    [DebuggerDisplay("{ShowDebugInfo()}")]
    public class ExportSelectNode
    {
        public string EntityKey { get; set; }

        public string EntityValue { get; set; }

        public string SubEntityKey { get; set; }

        public string SubEntityValue { get; set; }

        /// <summary>
        /// Virtual so that derived node types can extend the debugger text.
        /// </summary>
        protected virtual string ShowDebugInfo()
        {
            return $"Entity:({this.EntityKey}, {this.EntityValue}), SubEntity:({this.SubEntityKey}, {this.SubEntityValue})";
        }
    }
}
