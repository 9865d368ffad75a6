/*
 * Runs write-off work through the business policy engine. Each public entry seeds an OperateOption
 * with the context, the option itself and a new plug-in proxy, and the first two entries also seed
 * a success result. Each entry then hands the policy list to a BusinessPolicyEngine under an entry
 * name. The policy list is shared state: unless PolicyList was set beforehand, the first call
 * fills it with one default element carrying that call's arguments. The result is read back from
 * the option under CST_OperationResultKey, and a new success result is used when none is found
 * there.
 */
using Kingdee.BOS;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff
{
    /// <summary>
    /// Each entry stores this.Context, which comes from the constructor's ctx through the
    /// AppServerObject base, in the option under "Context".
    /// </summary>
    public class WriteOffEngine : AppServerObject
    {
        //内部变量
        private Collection<AbstractWriteOffPolicyElement> _policyList;

        /// <summary>
        /// Option variable key under which the operation result travels; all three entries read
        /// their return value from this key.
        /// </summary>
        public const string CST_OperationResultKey = "WriteOffOperationResult";

        public WriteOffEngine(Context ctx) : base(ctx)
        {
        }

        /// <summary>
        /// 策略列表
        /// </summary>
        public Collection<AbstractWriteOffPolicyElement> PolicyList {
            // Returns null until the first entry call or an explicit set, after which it holds the
            // shared list.
            get {
                return this._policyList;
            }
            set {
                // Setting a collection before the first call replaces the default element; an
                // empty collection means no policy instances are built, and setting null makes the
                // next call rebuild the default with that call's arguments.
                this._policyList = value;
            }
        }


        /// <summary>
        /// Automatic write-off entry under the entry name "OnAutoWriteOff". A caller's option is
        /// used as is, and its Context, Option, EventProxy and result variables are overwritten.
        /// </summary>
        public virtual WriteOffOperationResult OnAutoWriteOff(WriteOffArg writeOffArgs, OperateOption option = null)
        {
            /*
             * 业务逻辑：
             * 1.当前客户覆盖策略的引用，即暂存设置的策略列表；
             * 2.构建默认覆盖策略组件；
             * 3.根据组件准备策略，然后执行并输出结果；
             */
            //1.设定事件    
            string entryName = "OnAutoWriteOff";
            // Key-to-type maps passed to BusinessPolicyEngine as its writable and read-only key
            // lists; here the result key appears in both.
            Dictionary<string, System.Type> WritableKeyList = new Dictionary<string, System.Type>();
            Dictionary<string, System.Type> ReadOnlyKeyList = new Dictionary<string, System.Type>();
            ReadOnlyKeyList.Add(CST_OperationResultKey, typeof(WriteOffOperationResult));
            #region 设置可输入参数
            WritableKeyList.Add("Context", typeof(Context));
            WritableKeyList.Add("Option", typeof(OperateOption));
            WritableKeyList.Add("EventProxy", typeof(WriteOffPlugInProxy));
            WritableKeyList.Add(CST_OperationResultKey, typeof(WriteOffOperationResult));
            #endregion  
            #region //1.1.组装action中用到的对象
            // A null option is replaced by a new one so the variables below have a holder; that
            // option is only visible through the result read back from it.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            option.SetVariableValue("Context", this.Context);
            // The option is stored under its own key, matching the "Option" entry in the writable
            // map.
            option.SetVariableValue("Option", option);
            // A new WriteOffPlugInProxy is created on every call rather than kept on the engine.
            option.SetVariableValue("EventProxy", new WriteOffPlugInProxy());
            // Seeded as success, so a run in which no policy touches the result reports IsSuccess
            // true.
            option.SetVariableValue(CST_OperationResultKey, new WriteOffOperationResult() {
                IsSuccess = true
            });
            #endregion

            // Lazy default: only the first call's writeOffArgs go into the default element, and
            // later calls on the same engine reuse it even with different arguments.
            if (_policyList == null)
            {
                this.IniPolicyList(writeOffArgs);
            }
            // Deferred query: CreatePolicyInstance runs when the engine enumerates policyList, not
            // at this line.
            IEnumerable<IBusinessPolicy> policyList = from p in this._policyList
                                                      select p.CreatePolicyInstance();
            // The entry name "OnAutoWriteOff" matches the OnAutoWriteOff override in
            // WriteOffPlugInPolicy.
            BusinessPolicyEngine policyEngine = new BusinessPolicyEngine(policyList, entryName, WritableKeyList, ReadOnlyKeyList);
            policyEngine.Do(option);
            #region //4.对返回结果进行判断
            // The value is read back rather than reusing the seeded object, since a policy may
            // have stored a different result under the key; null is passed as the default
            // argument.
            WriteOffOperationResult result = option.GetVariableValue<WriteOffOperationResult>(CST_OperationResultKey, null);
            if (result == null)
            {
                result = new WriteOffOperationResult
                {
                    IsSuccess = true
                };
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Same steps as OnAutoWriteOff, but the entry name is "OnGetBill", which matches the
        /// OnGetBill policy override rather than this method's name.
        /// </summary>
        public virtual WriteOffOperationResult OnGetBillScope(WriteOffArg writeOffArgs, OperateOption option = null)
        {
            /*
             * 业务逻辑：
             * 1.当前客户覆盖策略的引用，即暂存设置的策略列表；
             * 2.构建默认覆盖策略组件；
             * 3.根据组件准备策略，然后执行并输出结果；
             */
            //1.设定事件    
            string entryName = "OnGetBill";
            Dictionary<string, System.Type> WritableKeyList = new Dictionary<string, System.Type>();
            Dictionary<string, System.Type> ReadOnlyKeyList = new Dictionary<string, System.Type>();
            ReadOnlyKeyList.Add(CST_OperationResultKey, typeof(WriteOffOperationResult));
            #region 设置可输入参数
            WritableKeyList.Add("Context", typeof(Context));
            WritableKeyList.Add("Option", typeof(OperateOption));
            WritableKeyList.Add("EventProxy", typeof(WriteOffPlugInProxy));
            WritableKeyList.Add(CST_OperationResultKey, typeof(WriteOffOperationResult));
            #endregion  
            #region //1.1.组装action中用到的对象
            if (option == null)
            {
                option = OperateOption.Create();
            }
            option.SetVariableValue("Context", this.Context);
            option.SetVariableValue("Option", option);
            option.SetVariableValue("EventProxy", new WriteOffPlugInProxy());
            option.SetVariableValue(CST_OperationResultKey, new WriteOffOperationResult()
            {
                IsSuccess = true
            });
            #endregion

            // Shares the lazily built list with the other entries, so whichever entry runs first
            // fixes the default element's arguments.
            if (_policyList == null)
            {
                this.IniPolicyList(writeOffArgs);
            }
            IEnumerable<IBusinessPolicy> policyList = from p in this._policyList
                                                      select p.CreatePolicyInstance();
            BusinessPolicyEngine policyEngine = new BusinessPolicyEngine(policyList, entryName, WritableKeyList, ReadOnlyKeyList);
            policyEngine.Do(option);
            #region //4.对返回结果进行判断
            WriteOffOperationResult result = option.GetVariableValue<WriteOffOperationResult>(CST_OperationResultKey, null);
            if (result == null)
            {
                result = new WriteOffOperationResult
                {
                    IsSuccess = true
                };
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Write-off execution entry under "OnWriteOff". It passes the rows as the
        /// SplitDataEntities variable, declares no read-only keys and does not seed a result.
        /// </summary>
        public virtual WriteOffOperationResult OnDoWriteOff(WriteOffArg writeOffArgs, DynamicObjectCollection writeOffDatas, OperateOption option = null)
        {
            /*
             * 业务逻辑：
             * 1.当前客户覆盖策略的引用，即暂存设置的策略列表；
             * 2.构建默认覆盖策略组件；
             * 3.根据组件准备策略，然后执行并输出结果；
             */
            //1.设定事件    
            string entryName = "OnWriteOff";
            Dictionary<string, System.Type> WritableKeyList = new Dictionary<string, System.Type>();
            Dictionary<string, System.Type> ReadOnlyKeyList = new Dictionary<string, System.Type>();
            #region 设置可输入参数
            WritableKeyList.Add("Context", typeof(Context));
            WritableKeyList.Add("Option", typeof(OperateOption));
            WritableKeyList.Add("EventProxy", typeof(WriteOffPlugInProxy));
            // Declares the rows variable writable under SplitDataEntities, in place of the result
            // key used by the other entries.
            WritableKeyList.Add("SplitDataEntities", typeof(IEnumerable<DynamicObject>));
            #endregion  
            #region //1.1.组装action中用到的对象
            if (option == null)
            {
                option = OperateOption.Create();
            }
            option.SetVariableValue("Context", this.Context);
            option.SetVariableValue("Option", option);
            option.SetVariableValue("EventProxy", new WriteOffPlugInProxy());
            // The rows go in under the key declared writable above.
            option.SetVariableValue("SplitDataEntities", writeOffDatas);
            #endregion

            if (_policyList == null)
            {
                this.IniPolicyList(writeOffArgs);
            }
            IEnumerable<IBusinessPolicy> policyList = from p in this._policyList
                                                      select p.CreatePolicyInstance();
            BusinessPolicyEngine policyEngine = new BusinessPolicyEngine(policyList, entryName, WritableKeyList, ReadOnlyKeyList);
            policyEngine.Do(option);
            #region //4.对返回结果进行判断
            // Because no result is seeded here, a caller-supplied option can still hold a result
            // from an earlier call with that option, and that result is returned; otherwise the
            // fallback below applies.
            WriteOffOperationResult result = option.GetVariableValue<WriteOffOperationResult>(CST_OperationResultKey, null);
            if (result == null)
            {
                result = new WriteOffOperationResult
                {
                    IsSuccess = true
                };
            }
            #endregion
            return result;
        }



        /// <summary>
        /// 初始化策略列表
        /// </summary>
        /// <param name="writeOffArgs"></param>
        private void IniPolicyList(WriteOffArg writeOffArgs)
        {
            //1.初始化
            if (_policyList == null)
            {
                // Re-checks null, so calling this when a list exists changes nothing; a new list
                // holds exactly one default element.
                _policyList = new Collection<AbstractWriteOffPolicyElement>();
                // The element keeps the WriteOffArg reference of the call that built it.
                _policyList.Add(new WriteOffDefaultPolicyElement { WriteOffArgs = writeOffArgs });
            }
        }
    }
}
