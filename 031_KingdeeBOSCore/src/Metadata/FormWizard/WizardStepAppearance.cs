/*
 * Describes one step of a form wizard: the container it belongs to, its index, a localized
 * description, and whether moving back and forward is allowed.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormWizard
{
    [Serializable]
    public class WizardStepAppearance : Appearance
    {
        public WizardStepAppearance()
            : this(string.Empty)
        {
        }

        public WizardStepAppearance(string key)
            : base(key)
        {
            this.AllowBackup = true;
            this.AllowForward = true;
            // Kept in step with the DefaultValue attribute on ElementType below.
            this.ElementType = 2017;
            this.Description = new LocaleValue();
        }

        [SimpleProperty]
        [DefaultValue(2017)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        [SimpleProperty]
        public string ContainerKey { get; set; }
        [SimpleProperty]
        public int WizardIndex { get; set; }
        [SimpleProperty]
        public LocaleValue Description { get; set; }
        /// <summary>
        /// Unlike the members above, AllowBackup and AllowForward carry no SimpleProperty
        /// attribute; both start as true.
        /// </summary>
        public bool AllowBackup { get; set; }
        public bool AllowForward { get; set; }

        public override string ToString()
        {
            // Example: key "S1", container "P" and index 2 give "S1.P.2".
            return string.Format("{0}.{1}.{2}", Key, ContainerKey, WizardIndex);
        }
    }
}
