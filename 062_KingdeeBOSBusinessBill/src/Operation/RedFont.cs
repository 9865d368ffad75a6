/*
 * In a bill view, starts a new bill with the form's first RedBlueField set to "1".
 * ExecuteOperation finds that field and stores its key in key, which NewAction later writes. If
 * the model has changed and a Save operation exists, the user is asked whether to save first. Yes
 * saves and then opens the new bill only if the save succeeded. No opens a new bill without a
 * carried key. Any other answer does nothing. NewToBill uses the FSaveAndNew parameter to decide
 * whether the new bill receives the current primary key.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.Business.Bill.Operation
{
   public class RedFont:AbstractDynamicFormOperation
    {
        /// <summary>
        /// Holds the key of the RedBlueField found by ExecuteOperation. NewAction depends on it, so
        /// ExecuteOperation must set it first.
        /// </summary>
        public string key = "";
        public override IFormOperation GetNewInstance()
        {
            return new RedFont();
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (this.View is IBillView)
            {
                bool IsRedFont = false;
                var lsField = this.View.BusinessInfo.GetFieldList();
                foreach (var field in lsField)
                {
                    // The break means only the first RedBlueField in the field list is used.
                    if (field is RedBlueField)
                    {
                        IsRedFont = true;
                        key = field.Key;
                        break;
                    }
                }
                // A form without a RedBlueField gets no action, and the operation still returns
                // null.
                if (IsRedFont)
                {
                    Do2Bill();
                }
            }
            return null;
        }
        private void Do2Bill()
        {
            IFormOperation op;
            op = null;
            this.View.TryGetFormOperation(FormOperationEnum.Save, out op);
            // The save prompt appears only when there are unsaved changes and a Save operation is
            // available; otherwise it goes directly to NewToBill.
            if (BillView.Model.DataChanged && op != null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否先保存？", "002012030003265", SubSystemType.BOS), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        var save = this.View.InvokeFormOperation(FormOperationEnum.Save);
                        // A failed save leaves the current bill open and does not create a new
                        // one.
                        if (save)
                        {
                            NewToBill();
                        }
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        // Choosing No discards the changes and opens a new bill without checking
                        // FSaveAndNew, so no primary key is carried over.
                        NewAction();
                    }
                });
            }
            else
                NewToBill();
        }

        private void NewToBill()
        {
            bool IsSaveAndNew = false;
            if (this.View.Model.ParameterData != null)
            {
                // FSaveAndNew is read only when ParameterData exists; otherwise IsSaveAndNew stays
                // false.
                IsSaveAndNew = Convert.ToBoolean(this.View.Model.ParameterData["FSaveAndNew"]);
            }

            if (IsSaveAndNew)
            {
                // The current bill's primary key becomes the PkValue of the new bill's open
                // parameter.
                NewAction(BillView.Model.GetPKValue());
            }
            else
            {
                NewAction();
            }
        }

        private void NewAction(object pkValue = null)
        {
            // The status and key are set before CreateNewModelData, and the red/blue value is set
            // after it. DataChanged is cleared last so that this automatic value does not count as
            // an unsaved edit.
            BillView.OpenParameter.Status = OperationStatus.ADDNEW;
            BillView.OpenParameter.PkValue = pkValue;
            BillView.CreateNewModelData();
            BillView.Model.SetValue(key, "1");
            this.View.UpdateView();
            SetFormTitle(FormOperation.OperationName);
            BillView.Model.DataChanged = false;
        }
    }
}
