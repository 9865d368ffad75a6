/*
 * After an operation's transaction, pushes the bills that succeeded through submit and then audit,
 * so a single operation can leave bills audited. Primary keys from successful results go to
 * SubmitService. If CheckResult finds no failure, the keys still successful in the merged result
 * go to SetStatusService under the Audit operation. Each step's result is merged into this
 * operation's result, and any failure or pending interaction stops the chain. At the end the bill
 * status is reloaded from the database and copied onto the in-memory entities.
 */
using SYNEVO.LicVerify;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace SYNEVO.RalleTix.ServicePlugIN
{
    [HotUpdate]
    [Description("保存提交审核")]

    public class SubmitAudit : AbstractOperationServicePlugIn
    {
        public override void AfterExecuteOperationTransaction(AfterExecuteOperationTransaction e)
        {
            // The license check runs before anything else, so a failed check throws and no bill is
            // submitted.
            if (!SYNEVO.LicVerify.LicScheduler.LicVerify())
            {
                throw new Exception("lic过期");
            }
            base.AfterExecuteOperationTransaction(e);
            IOperationResult saveResult = this.OperationResult;
            // Keys are de-duplicated, so two successful results for key 5 give a single entry.
            object[] array = (from x in (from o in saveResult.OperateResult
                                         where o.SuccessStatus
                                         select o.PKValue).Distinct()
                              select x).ToArray();
            if (!array.Any<object>())
            {
                return;
            }
            //后台进行的提交操作
            for (int i = 0; i < array.Count(); i++)
            {
                // A status of B or C on any checked entity ends the method, and then no bill is
                // submitted, not just that one.
                if (e.DataEntitys[i]["DocumentStatus"].ToString() == "B" || e.DataEntitys[i]["DocumentStatus"].ToString() == "C")
                {
                    return;
                }
            }
            if (array == null || !array.Any<object>())
            {
                return;
            }
            SubmitService submitService = new SubmitService();
            // Submit runs with the Submit operation name and a copy of this operation's options.
            IOperationResult submitResult = submitService.Submit(this.Context, this.BusinessInfo, array, FormOperationEnum.Submit.ToString(), base.Option.Copy<IOperateOption>());
            // CheckResult is called before the merge, so it inspects only the submit result; true
            // means the chain stops here.
            bool flag = this.CheckResult(saveResult, submitResult);
            saveResult.MergeResult(submitResult);
            if (flag)
            {
                return;
            }
            // Keys are gathered again from the merged result, so only bills that are still
            // successful after submit are audited.
            array = (from x in (from o in saveResult.OperateResult
                                where o.SuccessStatus
                                select o.PKValue).Distinct()
                     select x).ToArray();
            if (array == null || array.Length == 0)
            {
                return;
            }
            // This single status argument "1" goes to SetBillStatus together with the key pairs
            // under the Audit operation.
            List<object> argsStatusList = new List<object>
            {
                "1"
            };
            // Each key is paired with an empty string, giving one pair per bill.
            List<KeyValuePair<object, object>> argsAuditorIDList = (from x in array
                                                                    select new KeyValuePair<object, object>(x, "")).ToList<KeyValuePair<object, object>>();
            SetStatusService setStatusService = new SetStatusService();
            IOperationResult setStatusResult = setStatusService.SetBillStatus(this.Context, this.BusinessInfo, argsAuditorIDList, argsStatusList, FormOperationEnum.Audit.ToString(), base.Option.Copy<IOperateOption>());
            flag = this.CheckResult(saveResult, setStatusResult);
            saveResult.MergeResult(setStatusResult);
            if (flag)
            {
                return;
            }
            // Only the bill-status field is reloaded, through a sub business info that holds just
            // that field's key.
            Field billStatusField = this.BusinessInfo.GetBillStatusField();
            string propertyName = billStatusField.PropertyName;
            // o[0] is the entity's first property; it serves as the primary key both for loading
            // and for matching below.
            DynamicObject[] loadedBills = new BusinessDataReader(this.Context).Load(e.DataEntitys.Select((DynamicObject o) => o[0]).ToArray<object>(), this.BusinessInfo.GetSubBusinessInfo(new List<string>
            {
                billStatusField.Key
            }).GetDynamicObjectType(), false);
            for (int j = 0; j < loadedBills.Length; j++)
            {
                DynamicObject dynamicObject = loadedBills[j];
                // Matching compares key text, so a loaded bill with no counterpart among
                // e.DataEntitys is skipped.
                DynamicObject dataEntity = e.DataEntitys.FirstOrDefault((DynamicObject o) => o[0].ToString() == dynamicObject[0].ToString());
                if (dataEntity != null)
                {
                    // The in-memory entity takes the status stored after audit, so later steps see
                    // it instead of the pre-submit value.
                    dataEntity[propertyName] = dynamicObject[propertyName];
                }
            }
        }

        /// <summary>
        /// Returns true when the next step must stop the chain, and in every such case marks
        /// saveResult as failed first. That happens on a null result, an unsuccessful result, a
        /// pending interaction context, or any failed row or validation error. False means every
        /// check passed and leaves saveResult unchanged.
        /// </summary>
        private bool CheckResult(IOperationResult saveResult, IOperationResult nextResult)
        {
            if (nextResult == null)
            {
                saveResult.IsSuccess = false;
                return true;
            }
            if (!nextResult.IsSuccess)
            {
                saveResult.IsSuccess = false;
                return true;
            }
            // A non-null interaction context also stops the chain, even when IsSuccess is true.
            if (nextResult.InteractionContext != null)
            {
                saveResult.IsSuccess = false;
                return true;
            }
            OperateResult[] array = (from e in nextResult.OperateResult
                                     where !e.SuccessStatus
                                     select e).ToArray<OperateResult>();
            // Even when IsSuccess holds, a single failed row or a validation error is enough to
            // stop.
            if (array.Length != 0 || nextResult.ValidationErrors.Count > 0)
            {
                saveResult.IsSuccess = false;
                return true;
            }
            return false;
        }
    }
}
