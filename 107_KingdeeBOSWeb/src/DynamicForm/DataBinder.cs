// Kingdee.BOS.Web (own logic): binds a page's model to its client: the field values of the model are sent
// to the client as "setValue" actions of the view, on opening and after each change.
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Web.DynamicForm
{
    /// <summary>
    /// Queues a "setValue" action on the view for a field, carrying its key, row and the model's
    /// current value. Initialize must run first to supply the view. Before that, and after Release
    /// clears it, every update returns without queuing anything. The full refresh walks only header
    /// fields at row 0. The change handler and the one- and two-argument overloads pass a single
    /// key and row on. Every path ends in the three-argument UpdateView, which does the lookup and
    /// builds the action.
    /// </summary>
    public class DataBinder : IDynamicFormDataBinder
    {
        protected IDynamicFormState FormState { get; private set; }

        protected IDynamicFormView View { get; private set; }

        public bool IsUpdateProxyField { get; set; }

        /// <summary>
        /// Every later update reads the view stored here. Calling this again replaces both
        /// references without resending any values.
        /// </summary>
        public virtual void Initialize(IDynamicFormState formState, IDynamicFormView view)
        {
            this.FormState = formState;
            this.View = view;
        }

        public virtual void BindInitiData()
        {
            this.UpdateView();
        }

        /// <summary>Sends every header field's value.</summary>
        public virtual void UpdateView()
        {
            if (this.View == null || this.View.BusinessInfo == null || this.View.Model == null)
            {
                return;
            }
            foreach (Field field in this.View.BusinessInfo.GetFieldList())
            {
                // A field with no entity, or with a header entity, holds one value per page, so
                // row 0 is sent. Fields of other entities are skipped here.
                if (field.Entity == null || field.Entity is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity)
                {
                    this.UpdateView(field.Key, 0, false);
                }
            }
        }

        public virtual void UpdateViewState()
        {
        }

        public virtual void ModelService_ModelDataChanged(object sender, ModelDataChangedEventArgs e)
        {
            // A change event without an element is ignored. The event's row is forwarded so that
            // the value sent matches the row that changed.
            if (e.Element != null)
            {
                this.UpdateView(e.Element.Key, e.Row, false);
            }
        }

        public virtual void UpdateChildFieldView(Field field, int row)
        {
            this.UpdateView(field.Key, row, false);
        }

        public virtual void UpdateView(string key)
        {
            this.UpdateView(key, 0, false);
        }

        public virtual void UpdateView(string key, int row)
        {
            this.UpdateView(key, row, false);
        }

        /// <summary>Sends the model's value of one field (row of its entity) to the client.</summary>
        public virtual void UpdateView(string key, int row, bool showMkData)
        {
            // A key the business info does not know is dropped silently, so no action is queued
            // for a field that is not in the metadata.
            if (this.View == null || this.View.Model == null || this.View.BusinessInfo == null || this.View.BusinessInfo.GetField(key) == null)
            {
                return;
            }
            // For key "F1" at row 2 holding 5, the params are {"key":"F1","row":2,"value":5}. The
            // value is read from the model at call time, so a later change needs another call.
            JSONObject value = new JSONObject();
            value.Put("key", key);
            value.Put("row", row);
            value.Put("value", this.View.Model.GetValue(key, row));
            this.View.AddAction("setValue", value);
        }

        public virtual void ChangedPage(string entryKey, string cmdKey)
        {
        }

        /// <summary>
        /// With the view cleared, later calls to UpdateView and the change handler fail the null
        /// check and queue nothing.
        /// </summary>
        public virtual void Release()
        {
            this.View = null;
            this.FormState = null;
        }
    }
}
