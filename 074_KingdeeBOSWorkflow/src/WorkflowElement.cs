/*
 * Base types for workflow elements. WorkflowElement offers validation, copy and
 * default-initialization hooks that do nothing unless overridden, plus a runtime Context field
 * kept out of serialization. WorkflowElementWithParent adds a non-serialized Parent reference of
 * type object.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow
{
    [Serializable]
    [DataEntityType]
    public abstract class WorkflowElement : BindableObject, IValidate
    {
        /// <summary>
        /// Marked NonSerialized, so BOSContext is null after deserialization until it is set again.
        /// </summary>
        [NonSerialized]
        public Context BOSContext;
        public virtual void Validate(ValidationStream stream) { }

        public virtual void Assign(WorkflowElement consultElement)
        { }

        public virtual void InitDefault() { }

        public virtual void NewElementDefault() { }

        public virtual void AddActionResultVariable() { }
    }

    [Serializable]
    [DataEntityType]
    public abstract class WorkflowElementWithParent : WorkflowElement
    {
        [NonSerialized]
        private object _parent;

        /// <summary>
        /// Stores any object with no type check and no change notification, unlike the element
        /// properties that raise PropertyChanged.
        /// </summary>
        public object Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }
    }
}
