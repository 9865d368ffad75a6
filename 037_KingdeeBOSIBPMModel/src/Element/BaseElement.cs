/*
 * Base for process elements: carries a form id, copies it from another element, and offers an
 * empty validation hook that subclasses override.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Element
{

    [Serializable]
    [DataEntityType]
    public class BaseElement
    {
        public BaseElement()
        {

        }

        [SimpleProperty]
        public string FormId { get; set; }

        public virtual void ResetValue(BaseElement elem)
        {
            // A null source leaves FormId unchanged.
            if (elem == null)
            { return; }

            this.FormId = elem.FormId;
        }

        public virtual void Validate(ValidationResult res)
        {
        }
    }
}
