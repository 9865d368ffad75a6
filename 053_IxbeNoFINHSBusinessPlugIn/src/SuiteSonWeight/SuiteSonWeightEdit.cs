/*
 * Backs the edit form for suite child item weight rows, where each entry row holds one material
 * under a header of accounting system, accounting organization and accounting policy. A new bill
 * takes those three header values from the parent list's open parameters, and the F7 and
 * typed-number lookups are filtered so each field can only be chosen once the fields it depends on
 * are set. Saving is refused when two rows share a material master. A toolbar button fetches child
 * materials through a background service and appends those not already present. The two price
 * operations save an unsaved bill first.
 */
namespace IxbeNo.FIN.HS.Business.PlugIn.SuiteSonWeight
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.Bill.PlugIn;
    using Kingdee.BOS.Core.Bill.PlugIn.Args;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.VerificationHelper;
    using Kingdee.BOS.VerificationHelper.Verifiers;
    using IxbeNo.Core.MFG.Common;
    using IxbeNo.Core.MFG.Utils;
    using IxbeNo.FIN.Core;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Form plug-in for the weight bill; the header getters below return 0 when a field is empty,
    /// and GetFilter and GetSuiteSonMaterial treat 0 as "not yet chosen".
    /// </summary>
    [Description("套件子项权重维护表单插件")]
    public class SuiteSonWeightEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Reads and writes the header accounting system by base data ID on row 0; the private
        /// setter is used only when defaults are filled in.
        /// </summary>
        protected long AcctgSystemID
        {
            get
            {
                return base.View.Model.GetBaseDataID("FACCTGSYSTEMID", 0);
            }
            private set
            {
                base.View.Model.SetValue("FACCTGSYSTEMID", value);
            }
        }

        protected long AcctgOrgID
        {
            get
            {
                return base.View.Model.GetBaseDataID("FACCTGORGID", 0);
            }
            private set
            {
                base.View.Model.SetValue("FACCTGORGID", value);
            }
        }

        protected long AcctPolicyID
        {
            get
            {
                return base.View.Model.GetBaseDataID("FACCTPOLICYID", 0);
            }
            private set
            {
                base.View.Model.SetValue("FACCTPOLICYID", value);
            }
        }

        protected object BillTypes { get; set; }

        protected long CurrencyID
        {
            get
            {
                return base.View.Model.GetBaseDataID("FCURRENCYID", 0);
            }
        }

        /// <summary>
        /// Set by CopyData so that BeforeBindData leaves copied header values alone.
        /// </summary>
        protected bool IsCopyBill { get; private set; }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Defaults apply only to a fresh new bill; a copied bill keeps the values it was
            // copied with.
            if ((base.View.OpenParameter.Status == OperationStatus.ADDNEW) && !this.IsCopyBill)
            {
                // The IDs come from the list that opened this form, so a form opened without a
                // parent view keeps empty header fields.
                if (base.View.ParentFormView == null)
                {
                    return;
                }
                this.AcctgSystemID = base.View.ParentFormView.OpenParameter.GetCustomParameter<long>("FAcctgSystemId", 0L);
                this.AcctgOrgID = base.View.ParentFormView.OpenParameter.GetCustomParameter<long>("FAcctgOrgId", 0L);
                // The policy only makes sense under an organization, so it is read only when the
                // organization came through as a positive ID.
                if (this.AcctgOrgID > 0L)
                {
                    this.AcctPolicyID = base.View.ParentFormView.OpenParameter.GetCustomParameter<long>("FacctgPolicId", 0L);
                }
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Runs only for the two price operations, and only when nothing earlier cancelled or
            // failed the operation.
            if (!e.Cancel && e.Result.IsSuccess && ((e.Operation.FormOperation.Operation.ToUpperInvariant() == "GETAVERAGEPRICE") || (e.Operation.FormOperation.Operation.ToUpperInvariant() == "GETBATCHPRICE")))
            {
                LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                // A bill still in status Z is saved first, so the price operation works on stored
                // data; if the save fails the operation is cancelled and the first validation
                // error is shown, or a generic "save first" prompt when there is none.
                if (Convert.ToString(this.Model.DataObject["DocumentStatus"]) == DocumentStatus.Z.ToString())
                {
                    IOperationResult result = BusinessDataServiceHelper.Save(base.Context, base.View.BusinessInfo, this.Model.DataObject, null, "");
                    if (!result.IsSuccess)
                    {
                        e.Cancel = true;
                        if ((result.ValidationErrors != null) && (result.ValidationErrors.Count > 0))
                        {
                            base.View.ShowMessage(result.ValidationErrors[0].Message, 0);
                        }
                        else
                        {
                            base.View.ShowMessage(ResManager.LoadKDString("请先保存数据！", "003043000036067", SubSystemType.FIN, new object[0]), 0);
                        }
                    }
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if ((e.Operation.Operation.ToUpperInvariant() == "GETAVERAGEPRICE") || (e.Operation.Operation.ToUpperInvariant() == "GETBATCHPRICE"))
            {
                // Makes sure the price operation's result is shown to the user.
                e.OperationResult.IsShowMessage = true;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // An empty filter means a prerequisite header field is missing (GetFilter has already
            // shown why), so the lookup is cancelled instead of listing everything.
            string filter = this.GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
            }
            else
            {
                e.ListFilterParameter.Filter = filter;
            }
            // The material lookup gets the multi-organization handling as well, even when the
            // filter step above has already cancelled it.
            if (e.FieldKey.ToUpperInvariant() == "FMATERIALID")
            {
                CommonBusinessUtils.UseMutiOrg(base.Context, this.AcctgSystemID, this.AcctgOrgID, e, e.FieldKey);
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Applies the same filter to values typed in by number, so typing cannot get round the
            // rules the F7 lookup enforces.
            string filter = this.GetFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
            }
            else
            {
                e.Filter = filter;
            }
        }

        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            Entity entryEntity = base.View.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entryEntity);
            // Groups the rows that have a material by the material's MSTERID, so two rows pointing
            // at different versions of the same master count as duplicates.
            Dictionary<int, List<DynamicObject>> dictionary = (from i in (from i in entityDataObject
                where i["MaterialID"] != null
                select i).GroupBy<DynamicObject, int>(i => Convert.ToInt32(((DynamicObject) i["MaterialID"])["MSTERID"])) select i).ToDictionary<IGrouping<int, DynamicObject>, int, List<DynamicObject>>(i => i.Key, p => p.ToList<DynamicObject>());
            if (dictionary.Count != 0)
            {
                // Finds the first master used by more than one row; when there is none,
                // FirstOrDefault gives a default pair whose Key is 0, which the next check treats
                // as "no duplicate".
                KeyValuePair<int, List<DynamicObject>> pair = dictionary.FirstOrDefault<KeyValuePair<int, List<DynamicObject>>>(i => i.Value.Count > 1);
                if (pair.Key != 0)
                {
                    string str = ((DynamicObject) pair.Value[0]["MaterialID"])["NUMBER"].ToString();
                    // Lists the sequence numbers of every row in that group, e.g. rows 1 and 3
                    // sharing master 5001 give "1,3"; only the first duplicate group found is
                    // reported before the save is cancelled.
                    string rowSeqs = string.Join<object>(",", from i in pair.Value select i["SEQ"]);
                    string duplicateMessage = string.Format(ResManager.LoadKDString("第【{0}】行,物料【{1}】不能重复设置！", "003204000017581", SubSystemType.FIN, new object[0]), rowSeqs, str);
                    base.View.ShowErrMessage(duplicateMessage, "", 0);
                    e.Cancel = true;
                }
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.ToUpperInvariant() == "TBGETSUITESONMATERIAL")
            {
                this.GetSuiteSonMaterial();
            }
        }

        private void GetSuiteSonMaterial()
        {
            // Runs the service's GetSuiteSonMaterial in the background behind a loading form; the
            // Parameters array is passed by position, so its order must match that method's
            // signature.
            TaskProxyItem item = new TaskProxyItem();
            List<object> list = new List<object> {
                base.Context,
                this.AcctgSystemID,
                this.AcctgOrgID,
                this.AcctPolicyID,
                item.TaskId
            };
            item.Parameters = list.ToArray();
            item.ClassName = "IxbeNo.FIN.HS.App.Core.InStockEstimateService,IxbeNo.FIN.HS.App.Core";
            item.MethodName = "GetSuiteSonMaterial";
            FormUtils.ShowLoadingForm(base.View, item, null, true, delegate (IOperationResult result) {
                // The service result maps material ID to material number; an empty or missing
                // result leaves the entry untouched.
                Dictionary<long, string> funcResult = result.FuncResult as Dictionary<long, string>;
                if ((funcResult != null) && (funcResult.Count > 0))
                {
                    Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
                    DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
                    Dictionary<string, string> existingNumbers = new Dictionary<string, string>();
                    if (entityDataObject.Count > 0)
                    {
                        for (int i = 0; i < entityDataObject.Count; i++)
                        {
                            // Blank rows are removed, and i is stepped back because the next row
                            // moves up into index i after a deletion and would otherwise be
                            // skipped.
                            if (entityDataObject[i]["MaterialID"] == null)
                            {
                                this.Model.DeleteEntryRow("FEntity", i);
                                i--;
                            }
                            else
                            {
                                string key = Convert.ToString(((DynamicObject) entityDataObject[i]["MaterialID"])["NUMBER"]);
                                // Collects the numbers already on the bill so the service result
                                // can be deduplicated by number.
                                existingNumbers.AddWithoutExists<string, string>(key, key);
                            }
                        }
                    }
                    // New rows are appended after the remaining rows; e.g. with rows A and B left
                    // and a result {101: A, 102: C}, only 102 is added, as row index 2.
                    int count = entityDataObject.Count;
                    // The inserts are made between BeginIniti and EndIniti, and FEntity is
                    // refreshed once afterwards.
                    base.View.Model.BeginIniti();
                    foreach (KeyValuePair<long, string> pair in funcResult)
                    {
                        if (!existingNumbers.ContainsKey(pair.Value))
                        {
                            base.View.Model.CreateNewEntryRow(entity, count);
                            this.Model.SetValue("FMATERIALID", pair.Key, count);
                            count++;
                        }
                    }
                    base.View.Model.EndIniti();
                    base.View.UpdateView("FEntity");
                }
            });
        }

        /// <summary>
        /// Builds the list filter for a lookup field; returns an empty string when a prerequisite
        /// is missing (after telling the user), and " 1 = 1" for fields it does not handle, so
        /// those are never cancelled.
        /// </summary>
        private string GetFilter(string key, int iRow)
        {
            StringBuilder builder = new StringBuilder();
            string materialFilter;
            switch (key.ToUpperInvariant())
            {
                case "FACCTGSYSTEMID":
                    // Accounting systems: only records with document status C and forbid status A.
                    builder.Append("  FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case "FACCTGORGID":
                    if (this.AcctgSystemID == 0L)
                    {
                        base.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN, new object[0]), 0);
                    }
                    else
                    {
                        builder.Append(CommonBusinessUtils.GetAcctOrgFilter(base.Context, base.View, this.AcctgSystemID, false, null));
                    }
                    break;
                // The policy needs both the system and the organization: with the system missing
                // only the system prompt shows, and with only the organization missing only the
                // organization prompt shows.
                case "FACCTPOLICYID":
                    if (this.AcctgSystemID == 0L)
                    {
                        base.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN, new object[0]), 0);
                    }
                    else if (this.AcctgOrgID == 0L)
                    {
                        base.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN, new object[0]), 0);
                    }
                    else
                    {
                        builder.Append(CommonBusinessUtils.GetAcctpolicyFilter(this.AcctgSystemID, this.AcctgOrgID));
                    }
                    break;
                case "FMATERIALID":
                    // Materials are offered only once a policy is chosen, which in turn needs the
                    // organization and the system.
                    if (this.AcctPolicyID == 0L)
                    {
                        base.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN, new object[0]), 0);
                    }
                    else
                    {
                        materialFilter = CommonBusinessUtils.GetMaterialFilter();
                        builder.Append(materialFilter);
                    }
                    break;
                default:
                    builder.Append(" 1 = 1");
                    break;
            }
            return builder.ToString();
        }

        public override void CopyData(CopyDataEventArgs e)
        {
            base.CopyData(e);
            this.IsCopyBill = true;
        }
    }
}
