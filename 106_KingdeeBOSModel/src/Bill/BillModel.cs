// Kingdee.BOS.Model (part 106): the data model of a bill page, over the dynamic form model. Written from its callers
// (005 SendMessageBill.cs: `this.Model as BillModel`, reading IsFileUploading, which the dynamic form model keeps
// between BeginFileUpload and EndFileUpload; 107's BillView, whose model it is unless the page's provider serves one;
// 010's Web API operations, which load a bill by its key and read its data and key). A bill is read through the view
// service over its bill business info. Saving, drafting and deleting from the model belong to the application
// server's operation engine (see 098's OperationEngineStandIn); they and the other members no caller reaches say so.
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Model.DynamicForm;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Model.Bill
{
    public class BillModel : DynamicFormModel, IBillModel
    {
        private const string NotServed = "This member of the bill model has no caller yet.";

        /// <summary>Reads the bill of this key as the model's data (null when there is none).</summary>
        public virtual void Load(object pk)
        {
            IViewService service = ServiceFactory.GetViewService(this.Context);
            try
            {
                this.DataObject = service.LoadSingle(this.Context, pk, (this.BillBusinessInfo ?? this.BusinessInfo).GetDynamicObjectType());
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>The key of the bill in the model (null without data).</summary>
        public virtual object GetPKValue()
        {
            return this.DataObject == null ? null : this.DataObject.DynamicObjectType.PrimaryKey.GetValue(this.DataObject);
        }

        public virtual void SetPKValue(object value)
        {
            this.DataObject.DynamicObjectType.PrimaryKey.SetValue(this.DataObject, value);
        }

        public BillGlobalParameter GlobalParameter { get { throw new NotSupportedException(NotServed); } }
        public BillCustomLayout BillCustomLayout { get { throw new NotSupportedException(NotServed); } set { throw new NotSupportedException(NotServed); } }
        public List<AttachmentKey> AttachmentKeys { get { throw new NotSupportedException(NotServed); } set { throw new NotSupportedException(NotServed); } }
        public object GetEntryPKValue(string key, int row) { throw new NotSupportedException(NotServed); }
        public void SetEntryPKValue(string key, object value, int row) { throw new NotSupportedException(NotServed); }
        public void SetFormIdValue(string value) { throw new NotSupportedException(NotServed); }
        public string GetLayoutIdValue() { throw new NotSupportedException(NotServed); }
        public string GetFormIdValue() { throw new NotSupportedException(NotServed); }
        public IOperationResult Save(OperateOption option = null) { throw new NotSupportedException(NotServed); }
        public IOperationResult Draft(OperateOption option = null) { throw new NotSupportedException(NotServed); }
        public IOperationResult Delete(OperateOption option = null) { throw new NotSupportedException(NotServed); }
        public void Copy(object pk = null, bool isCopyLinkEntry = false) { throw new NotSupportedException(NotServed); }
        public void SetState(string fieldName, string state) { throw new NotSupportedException(NotServed); }
        public void SetSystemData() { throw new NotSupportedException(NotServed); }
        public void SynDataFromDB(List<string> keys) { throw new NotSupportedException(NotServed); }
    }
}
