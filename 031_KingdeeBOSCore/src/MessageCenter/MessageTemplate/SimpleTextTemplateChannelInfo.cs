/*
 * A serializable text template channel holding plain and localized title, content and merge
 * content, a link URL, and two business variable lists: a main list and a table list.
 * GetMessageVariables returns both lists combined, while GetTableMessageVariables reads only the
 * table list instead of deriving it through the base helper.
 */
namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    using Kingdee.BOS.Core.MessageCenter.Variable;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class SimpleTextTemplateChannelInfo : MessageTemplateChannelInfo
    {
        public SimpleTextTemplateChannelInfo()
        {
            // Both lists start empty so the variable methods can enumerate them without setup.
            this.BusInfoMessageVariables = new List<BusinessInfoMessageVariable>();
            this.TabListBusInfoMessageVariables = new List<BusinessInfoMessageVariable>();
        }

        public override MessageVariableCollection GetMessageVariables()
        {
            MessageVariableCollection variables = new MessageVariableCollection();
            // An empty main list returns an empty result even when the table list has entries.
            // Example: 0 main and 3 table variables give 0.
            if (this.BusInfoMessageVariables.Count <= 0)
            {
                return variables;
            }
            foreach (BusinessInfoMessageVariable var in this.BusInfoMessageVariables)
            {
                variables.Add(var);
            }
            // The table list is null-checked and skipped when null; its entries come after the
            // main ones.
            if (this.TabListBusInfoMessageVariables != null)
            {
                foreach (BusinessInfoMessageVariable busInfoVar in this.TabListBusInfoMessageVariables)
                {
                    variables.Add(busInfoVar);
                }
            }
            return variables;
        }

        /// <summary>
        /// Overrides the base behaviour, which derives table variables from GetMessageVariables,
        /// and returns the table list directly. This result does not depend on the main list being
        /// non-empty.
        /// </summary>
        public override MessageVariableCollection GetTableMessageVariables()
        {
            MessageVariableCollection tabVariablee = new MessageVariableCollection();
            if (this.TabListBusInfoMessageVariables != null)
            {
                foreach (BusinessInfoMessageVariable var in this.TabListBusInfoMessageVariables)
                {
                    tabVariablee.Add(var);
                }
            }
            return tabVariablee;
        }

        public string Title { get; set; }

        public string Content { get; set; }

        public bool IsMergeContent { get; set; }

        public string MergeContent { get; set; }
        public LocaleValue Title_L { get; set; }

        public LocaleValue Content_L { get; set; }

        public LocaleValue MergeContent_L { get; set; }

        public string LinkUrl { get; set; }

        public List<BusinessInfoMessageVariable> BusInfoMessageVariables { get; set; }

        public List<BusinessInfoMessageVariable> TabListBusInfoMessageVariables { get; set; }
    }
}
