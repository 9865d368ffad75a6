/*
 * Serializable button settings holding a localized caption and a visibility flag; new instances
 * start visible.
 */
namespace Kingdee.BOS.Core.DynamicForm
{
    using System;
    using Kingdee.BOS;

    [Serializable()]
    public class K3DisplayerButton
    {
        public K3DisplayerButton()
        {
            this.Visible = true;
        }

        public LocaleValue Caption { get; set; }

        public bool Visible { get; set; }
    }
}
