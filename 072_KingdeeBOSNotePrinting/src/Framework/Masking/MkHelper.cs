/*
 * Masks field values for display. IsNeedMk decides whether a field qualifies. GetMkValue looks up
 * the masking rule for a mask type, builds its services once per type and caches them in this
 * instance, then passes the value through every service in order. The first call made with a view
 * also writes one masking log for the instance.
 */
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.ServiceHelper.CvpManage;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Framework.Masking
{
    public class MkHelper
    {
        /// <summary>
        /// Cache keyed by mask type; a type whose rule is missing or has no entries is not cached,
        /// so it is looked up again on every call.
        /// </summary>
        private ConcurrentDictionary<string, List<AbstractCvpMkService>> dicService = new ConcurrentDictionary<string, List<AbstractCvpMkService>>();
        /// <summary>
        /// Set once the log is written so later calls skip it; nothing resets it.
        /// </summary>
        private bool _isUploadLog = false;
        public bool IsNeedMk(Field field)
        {
            // Only text, date and decimal fields with a non-blank mask type id that need
            // simple-show masking qualify.
            if (field.IsNeedMk(CvpMkShowType.Simple) && !field.CvpMkTypeId.IsNullOrEmptyOrWhiteSpace() && (field is TextField || field is DateField || field is DecimalField))
            {
                return true;
            }
            return false;
        }

        public object GetMkValue(Context ctx, IDynamicFormView view, object inputData, string mkType)
        {

            // Blank input or a blank mask type returns the input unchanged, with no rule lookup
            // and no logging.
            if (inputData.IsNullOrEmptyOrWhiteSpace() || mkType.IsNullOrEmptyOrWhiteSpace())
            {
                return inputData;
            }
            List<AbstractCvpMkService> services = null;
            if (!this.dicService.TryGetValue(mkType, out services))
            {
                CvpMkRuleInfo mkRule = CvpMkServiceHelper.GetMkRule(ctx, mkType);
                if (mkRule != null && mkRule.MkRules != null && mkRule.MkRules.Count > 0)
                {
                    services = CvpMkServiceContainer.GetCvpMkServices(mkRule.MkRules);
                    this.dicService.TryAdd(mkType, services);
                }
            }

            if (!_isUploadLog && view != null)
            {
                //上传打印日志
                _isUploadLog = true;
                NotePrintLogUtils.WriteMkLog(view);
            }

            if (services != null && services.Count > 0)
            {
                // Each service receives the previous service's output, starting from inputData;
                // services S1 then S2 give S2(S1(inputData)).
                return services.Aggregate(inputData, (current, s)=> { return s.Execute(current); });                
            }
            return inputData;
        }
    }
}
