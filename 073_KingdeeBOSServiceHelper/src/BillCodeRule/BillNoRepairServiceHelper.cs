/*
 * Static wrappers over IBillNoRepairService, covering repair-number tables, next-number lookup,
 * recovery and clearing per form and numbering rule. Every method gets the service from
 * ServiceFactory.GetBillNoRepairService rather than the generic GetService. It forwards its
 * arguments unchanged and closes the instance in finally. Value-returning methods return from
 * inside try; the finally still runs before the value reaches the caller. GetAllRepairRules
 * returns a Dictionary<String, HashSet<String>>, the same type the batch BuildBillNoRepairTable
 * accepts, so its output can be passed straight in.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BillCodeRule;

namespace Kingdee.BOS.ServiceHelper.BillCodeRule
{
    public static class BillNoRepairServiceHelper
    {
        public static Boolean BuildBillNoRepairMapTable(Context context)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                // The call is evaluated first, then finally closes the service, then the value is
                // returned; if the call throws, the return is skipped but the service is still
                // closed.
                return service.BuildBillNoRepairMapTable(context);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Batch overload: it takes many form ids with their rule id sets and returns a nested
        /// dictionary from the service. The overload below handles one form and rule and returns a
        /// single string.
        /// </summary>
        public static Dictionary<String, Dictionary<String, String>> BuildBillNoRepairTable(Context context, Dictionary<String, HashSet<String>> formRuleIds)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.BuildBillNoRepairTable(context, formRuleIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static String BuildBillNoRepairTable(Context context, String formId, String ruleId)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.BuildBillNoRepairTable(context, formId, ruleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        public static Dictionary<String, HashSet<String>> GetAllRepairRules(Context context)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.GetAllRepairRules(context);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload omits billNoFieldName; the next one forwards the field name as an extra
        /// argument just before usedBillNo.
        /// </summary>
        public static String GetNextBillNoByManualRepair(Context context, Kingdee.BOS.Core.Metadata.BusinessInfo info, Kingdee.BOS.Orm.DataEntity.DynamicObject dataObj, String ruleId, List<String> usedBillNo)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.GetNextBillNoByManualRepair(context, info, dataObj, ruleId, usedBillNo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static String GetNextBillNoByManualRepair(Context context, Kingdee.BOS.Core.Metadata.BusinessInfo info,
            Kingdee.BOS.Orm.DataEntity.DynamicObject dataObj, String ruleId, String billNoFieldName, List<String> usedBillNo)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.GetNextBillNoByManualRepair(context, info, dataObj, ruleId, billNoFieldName, usedBillNo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// Asks the service to drop the cached auto-repair entry for formId. With a void return, a
        /// failure can show only as an exception.
        /// </summary>
        public static void RemoveFormIsAutoRepairCache(Context context, String formId)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                service.RemoveFormIsAutoRepairCache(context, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// getCount is forwarded as is. The overload below adds a long timeStamp, and
        /// ComputeRepairNoByCodeId adds an int codeId; each maps to the service method of the same
        /// shape.
        /// </summary>
        public static Boolean ComputeRepairNo(Context context, String formId, String ruleId, int getCount)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.ComputeRepairNo(context, formId, ruleId, getCount);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Boolean ComputeRepairNo(Context context, String formId, String ruleId, int getCount, long timeStamp)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.ComputeRepairNo(context, formId, ruleId, getCount, timeStamp);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Boolean ComputeRepairNoByCodeId(Context context, String formId, String ruleId, int codeId, int getCount)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                return service.ComputeRepairNoByCodeId(context, formId, ruleId, codeId, getCount);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This RecoverBillNo overload calls the service's AddRepairNo with whole data objects,
        /// while the ruleId/billNos overload below calls the service's RecoverBillNo with bare
        /// number strings.
        /// </summary>
        public static void RecoverBillNo(Context context, Kingdee.BOS.Core.Metadata.BusinessInfo info, Kingdee.BOS.Orm.DataEntity.DynamicObject[] objList)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                service.AddRepairNo(context, info, objList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void RecoverBillNo(Context context, Kingdee.BOS.Core.Metadata.BusinessInfo info,
            String ruleId, List<String> billNos)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                service.RecoverBillNo(context, info, ruleId, billNos);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Rule-only overload; the one below also takes formId plus an isClearRepairNoPool flag
        /// that is true when omitted.
        /// </summary>
        public static void ClearRepairNo(Context context, String ruleId)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                service.ClearRepairNo(context, ruleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void ClearRepairNo(Context context, String formId, String ruleId, Boolean isClearRepairNoPool = true)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                service.ClearRepairNo(context, formId, ruleId, isClearRepairNoPool);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// Like the formId/ruleId ClearRepairNo but narrowed by codeId; omitting
        /// isClearRepairNoPool forwards true to the service.
        /// </summary>
        public static void ClearRepairNoByCodeId(Context context, String formId, String ruleId, int codeId, Boolean isClearRepairNoPool = true)
        {
            IBillNoRepairService service = ServiceFactory.GetBillNoRepairService(context);
            try
            {
                service.ClearRepairNoByCodeId(context, formId, ruleId, codeId, isClearRepairNoPool);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
