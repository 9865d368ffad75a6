/*
 * Holds the runtime record of one activity inside a process instance. It stores ids, the last
 * action event, the result, a chain of back-instance ids, timestamps and incoming line ids, on top
 * of the variables and properties from ElementInstance. A non-serialized customer-variable
 * dictionary, supplied through SetCustomerVariables, carries transient flags. AddBackwardState
 * files this instance's back-chain under "KeyBackwardRejectActs". GetBackwardStates reads
 * "KeyIsActionResultReject" to choose the state ids a rejection returns to, and GetBackwardState
 * picks the first of them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

using Kingdee.BOS.Workflow.Elements;

using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Kernel;

using Kingdee.BOS.Workflow.Elements.Wrappers;

namespace Kingdee.BOS.Workflow.Engine
{
    [Serializable]
    public class ActivityInstance : ElementInstance, IMapStateInstance, IExpressionBinder
    {
        /// <summary>
        /// 状态实例Id
        /// </summary>
        private string _stateInstanceId;

        /// <summary>
        /// 上个执行事件
        /// </summary>
        private int _lastActionEventId;

        /// <summary>
        /// 映射状态Id
        /// </summary>
        private int _mapStateId;

        /// <summary>
        /// 映射状态执行情况
        /// </summary>
        private MapStateResult _result;

        /// <summary>
        /// 回退的处理节点实例ID
        /// </summary>
        private string _backActivityInstanceIds;


        /// <summary>
        /// This dictionary is skipped by both binary and XML serialization. After a reload it is
        /// null until SetCustomerVariables is called again, and every helper below treats null as
        /// having no variables.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private IDictionary<string, object> _customerVariables;

        /// <summary>
        /// 状态实例Id
        /// </summary>
        public string StateInstanceId
        {
            get { return _stateInstanceId; }
            set
            {
                _stateInstanceId = value;
            }
        }

        /// <summary>
        /// 上个执行事件
        /// </summary>
        public int LastActionEventId
        {
            get { return _lastActionEventId; }
            set
            {
                _lastActionEventId = value;
            }
        }

        /// <summary>
        /// 映射状态Id
        /// </summary>
        public int MapStateId
        {
            get { return _mapStateId; }
            set
            {
                _mapStateId = value;
            }
        }

        /// <summary>
        /// 映射状态执行情况
        /// </summary>
        public MapStateResult Result
        {
            get { return _result; }
            set
            {
                _result = value;
            }
        }

        /// <summary>
        /// 回退的处理节点实例ID
        /// </summary>
        public string BackActivityInstanceIds
        {
            get { return _backActivityInstanceIds; }
            set
            {
                _backActivityInstanceIds = value;
            }
        }

        /// <summary>
        /// 节点名称
        /// </summary>
        public LocaleValue ActivityName { get; set; }

        /// <summary>
        /// 节点实例的创建时间
        /// </summary>
        public DateTime CreatedTime { get; set; }
        /// <summary>
        /// 节点实例完成时间
        /// </summary>
        public DateTime? CompletedTime { get; set; }
        /// <summary>
        /// 所有到达此节点的线的线条ID
        /// 格式：“1”,“2,4”
        /// </summary>
        public string PreLineIds { get; set; }

        public ActivityInstance()
            : base()
        {
            // Starts empty rather than null. An empty chain fails the IsNullOrWhiteSpace test in
            // GetBackwardStates, so no back-chain fallback is tried.
            this._backActivityInstanceIds = "";
        }

        public void SetCustomerVariables(IDictionary<string,object> value)
        {
            this._customerVariables = value;
        }

        public IDictionary<string, object> GetCustomerVariables()
        {
            return this._customerVariables;
        }

        /// <summary>
        /// Returns null in three cases: no dictionary, a missing key, or a stored null. Callers
        /// cannot tell these apart.
        /// </summary>
        public object GetCustomerVariable(string key)
        {
            object value = null;
            if(this._customerVariables != null && this._customerVariables.ContainsKey(key))
            {
                value = this._customerVariables[key];
            }
            return value;
        }

        public void AddBackwardState()
        {
            // The cast yields null for a missing key and also for a value of another type. In both
            // cases, when a dictionary exists, a fresh Dictionary<string,string> replaces it under
            // the key.
            IDictionary<string, string> rejectActs = this.GetCustomerVariable("KeyBackwardRejectActs") as Dictionary<string, string>;
            if (rejectActs == null && this._customerVariables != null)
            {
                rejectActs = new Dictionary<string, string>();
                this._customerVariables["KeyBackwardRejectActs"] = rejectActs;
            }

            if (rejectActs != null)
            {
                // The first entry for a StateInstanceId wins, so later calls never overwrite the
                // recorded back-chain. With no customer variables nothing is recorded.
                if (!rejectActs.ContainsKey(this.StateInstanceId))
                {
                    rejectActs.Add(this.StateInstanceId, this.BackActivityInstanceIds);
                }
            }
        }

        public int[] GetBackwardStates(IMapInstance mapInstance, IMapState currentState)
        {
            List<int> backwardStateIds = new List<int>();
            if (this._customerVariables != null &&
                this._customerVariables.ContainsKey("KeyIsActionResultReject"))
            {
                object isActionResultReject = this._customerVariables["KeyIsActionResultReject"];
                // The flag is compared as text against true.ToString(), which is "True". A bool
                // true and the string "True" pass, but "true" in lower case does not.
                if (isActionResultReject != null && isActionResultReject.ToString() == true.ToString())
                {
                    ProcessInstance processInstance = mapInstance as ProcessInstance;
                    if (processInstance != null)
                    {
                        var handlerMapper = processInstance.SpecifyActivityHandler;
                        if (handlerMapper != null && handlerMapper.Count > 0)
                        {
                            foreach (var keyValue in handlerMapper)
                            {
                                if (keyValue.Value != null)
                                {
                                    // Only handlers with a non-null value count. State id 1
                                    // overrides the rest: the list is cleared and only 1 is kept.
                                    // Otherwise ids are gathered in dictionary enumeration order,
                                    // so {3:a, 5:null, 7:b} gives [3,7] and {3:a, 1:b} gives [1].
                                    if (keyValue.Key == 1)
                                    {
                                        backwardStateIds.Clear();
                                        backwardStateIds.Add(keyValue.Key);
                                        break;
                                    }

                                    backwardStateIds.Add(keyValue.Key);
                                }
                            }
                        }
                    }

                    ActivityWrap currentActivityWrap = currentState as ActivityWrap;

                    string strbackActivityInstanceIds = this.BackActivityInstanceIds;
                    // The back-chain is used only when no specified handler produced an id and the
                    // current state is an ActivityWrap.
                    if ((backwardStateIds == null || backwardStateIds.Count == 0)
                        && currentActivityWrap != null
                        && !string.IsNullOrWhiteSpace(strbackActivityInstanceIds))
                    {
                        var preInteractiveStates = currentActivityWrap.GetPreInteractiveStates();
                        if (preInteractiveStates != null)
                        {
                            //strbackActivityInstanceIds["开始流程:2", "001:123", "00:12"]
                            var processBackActivityInstanceIds = strbackActivityInstanceIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            // Entries are scanned from the last one backwards, and the first one
                            // whose second colon-separated part parses as an int in the preceding
                            // interactive states is taken. For "Start:2,001:123,00:12" with
                            // preceding states {2,12}, the result is 12. Entries with fewer than
                            // two parts or a non-numeric id are skipped.
                            for (int i = processBackActivityInstanceIds.Length - 1; i >= 0; i--)
                            {
                                int backwardStateId = 0;
                                var processbackActivityInstanceId = processBackActivityInstanceIds[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (processbackActivityInstanceId.Length >= 2
                                    && int.TryParse(processbackActivityInstanceId[1], out backwardStateId)
                                    && preInteractiveStates.Contains(backwardStateId))
                                {
                                    backwardStateIds.Add(backwardStateId);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return backwardStateIds.ToArray();
        }

        public int GetBackwardState(IMapInstance mapInstance, IMapState currentState)
        {
            int[] backwardStateIds = this.GetBackwardStates(mapInstance, currentState);
            // Returns the first candidate id, or 0 when there is none. A result of 0 therefore
            // means no backward state was found.
            if (backwardStateIds != null && backwardStateIds.Length > 0)
            {
                //现在回退默认找第一个匹配的点
                return backwardStateIds.FirstOrDefault();
            }
            return default(int);
        }
    }
}
