/*
 * Exposes a fixed, read-only set of process system variables (FormId, KeyValue, OriginatorId,
 * CurrentActivityId) to dynamic expression code; IBPMExpressionContext creates one for the key
 * "IBPM". The constructor takes the process and activity instances out of the ExpandoObject it is
 * given, and each member access then runs a getter that reads them at that moment. Unknown names
 * and assignments throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Kingdee.BOS.IBPM.Model.Runtime;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// 流程系统环境变量
    /// </summary>
    public sealed class IBPMVariables : DynamicObject
    {
        /// <summary>
        /// 变量存储设置
        /// </summary>
        private Dictionary<string, Func<object>> _dicVariables;
        /// <summary>
        /// 上下文环境信息
        /// </summary>
        private Context _context;

        private dynamic _dyObject;
        /// <summary>
        /// 流程实例
        /// </summary>
        private ProcessInstance _procInst;
        /// <summary>
        /// 活动任务实例
        /// </summary>
        private ActivityInstance _actInst;

        public IBPMVariables(Context ctx, dynamic dyObject)
        {
            _context = ctx;
            _dyObject = dyObject;

            _dicVariables = new Dictionary<string, Func<object>>
            {
                {"FormId", GetFormId},
                {"KeyValue", GetKeyValue},
                {"OriginatorId", GetOriginatorId},
                {"CurrentActivityId", GetCurrentActivityId},
            };

            // The instances are read only from an ExpandoObject that has the matching key; in any
            // other case the fields stay null and the getters that need them throw IBPMException.
            if (_dyObject is ExpandoObject)
            {
                IDictionary<string, object> d = _dyObject;
                if (d.ContainsKey("ProcessInstance"))
                {
                    _procInst = _dyObject.ProcessInstance;
                }
                if (d.ContainsKey("ActivityInstance"))
                {
                    _actInst = _dyObject.ActivityInstance;
                }
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            // Unknown names throw instead of returning false, so a misspelled variable fails with
            // a message that names it.
            if (_dicVariables.ContainsKey(binder.Name))
            {
                result = _dicVariables[binder.Name]();
                return true;
            }
            throw new NotSupportedException(ResManager.LoadKDString("无效的系统变量： ", "002016030001198", SubSystemType.FORM) + binder.Name);
        }

        /// <summary>
        /// Every assignment is rejected, which keeps the system variables read-only.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            throw new NotSupportedException(ResManager.LoadKDString("系统变量不允许对其进行赋值的操作", "00222898030035361", SubSystemType.FORM));
        }

        /// <summary>
        /// Each getter needs its instance, so in the designer, where no process instance is passed,
        /// these variables throw IBPMException.
        /// </summary>
        private object GetFormId()
        {
            if (_procInst == null) throw new IBPMException("");
            return _procInst.FormId;
        }

        private object GetKeyValue()
        {
            if (_procInst == null) throw new IBPMException("");
            return _procInst.KeyValue;
        }

        private object GetOriginatorId()
        {
            if (_procInst == null) throw new IBPMException("");
            return _procInst.CreatorId;
        }

        private object GetCurrentActivityId()
        {
            if (_actInst == null) throw new IBPMException("");
            return _actInst.ActivityId;
        }
    }
}
