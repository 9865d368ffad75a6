// Kingdee.BOS.Web (own logic): the server-side view of a bill page (a dynamic form with a bill model).
using System.Collections.Generic;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Web.Bill
{
    public class BillView : DynamicWebFormView, IBillView
    {
        public new BillOpenParameter OpenParameter { get { return (BillOpenParameter)base.OpenParameter; } }

        public new IBillModel Model { get { return (IBillModel)base.Model; } }

        public virtual IDList IdList { get; set; }

        public virtual List<NetworkCtrlResult> NetworkCtrlResults { get; set; }

        /// <summary>A bill page's model: the one the page's provider serves, else a bill model (Kingdee.BOS.Model's BillModel).</summary>
        protected override void InitModel()
        {
            if (base.Model == null && (this.provider == null || this.provider.GetService(typeof(IDynamicFormModelService)) == null))
            {
                base.Model = TypesContainer.CreateInstance<IDynamicFormModel>("Kingdee.BOS.Model.Bill.BillModel,Kingdee.BOS.Model");
            }
            base.InitModel();
        }

        /// <summary>The bill's data: the record of the open parameter's key, or a new bill without one.</summary>
        public override void LoadData()
        {
            object pk = this.OpenParameter == null ? null : this.OpenParameter.PkValue;
            if (pk == null || string.IsNullOrWhiteSpace(pk.ToString()))
            {
                this.CreateNewModelData();
            }
            else
            {
                this.Model.Load(pk);
            }
            base.LoadData();
        }

        public virtual void CreateNewModelData()
        {
            this.Model.CreateNewData();
        }

        public virtual NetworkCtrlResult StartNetworkCtrl() { return null; }

        public virtual bool CommitNetworkCtrl() { return true; }

        public virtual void ResetCustomMetadata(FormMetadata fm, string defLayoutKey = "", DynamicFormOpenParameter param = null) { }
    }
}
