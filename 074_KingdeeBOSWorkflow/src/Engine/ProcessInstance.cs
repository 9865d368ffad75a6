/*
 * Holds the run-time state of one process instance: its entry and pending state instances, failure
 * details, result, bookkeeping such as originator and timings, and the handlers users picked for
 * particular activities. Custom variables and completed items are excluded from serialization, so
 * after deserialization they start as null until they are set again. IsConditionPass uses the
 * picked handlers to decide whether an interactive activity may proceed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Engine
{
    [Serializable]
    public class ProcessInstance : ElementInstance, IMapInstance, IExpressionBinder
    {
        #region Fields

        /// <summary>
        /// Created on the first SetCustomerVariable call; serializers skip it, so its values live
        /// only in memory.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private IDictionary<string, object> _customerVariables;

        /// <summary>
        /// Not serialized; stays null until a caller assigns CompletedItems.
        /// </summary>
        [NonSerialized]
        private Collection<IMapStateInstance> _completedItems;
        private string _mapInstanceId;
        private Collection<IMapStateInstance> _entries;
        private Collection<IMapStateInstance> _pendings;
        private IMapStateInstance _failureItem;
        private string _failureMessage;
        private string _failureOutInfo;
        private MapResult _result;
        #endregion

        #region Properties
        public string MapInstanceId
        {
            get
            {
                return this._mapInstanceId;
            }
            set
            {
                this._mapInstanceId = value;
            }
        }
        /// <summary>
        /// Read-only reference created in the constructor; callers add to and remove from the
        /// collection itself.
        /// </summary>
        public Collection<IMapStateInstance> Entries
        {
            get
            {
                return this._entries;
            }
        }
        public IMapStateInstance FailureItem
        {
            get
            {
                return this._failureItem;
            }
            set
            {
                this._failureItem = value;
            }
        }
        public string FailureMessage
        {
            get
            {
                return this._failureMessage;
            }
            set
            {
                this._failureMessage = value;
            }
        }
        public string FailureOutInfo
        {
            get
            {
                return this._failureOutInfo;
            }
            set
            {
                this._failureOutInfo = value;
            }
        }
        /// <summary>
        /// Like Entries, this collection is never replaced after construction.
        /// </summary>
        public Collection<IMapStateInstance> Pendings
        {
            get
            {
                return this._pendings;
            }
        }
        public MapResult Result
        {
            get
            {
                return this._result;
            }
            set
            {
                this._result = value;
            }
        }
        public DateTime CreatedTime { get; set; }
        public DateTime CompletedTime { get; set; }
        public string TempleteId { get; set; }
        public string TempDetailId { get; set; }
        public string ProcDefId { get; set; }
        public string VersionId { get; set; }
        public string Number { get; set; }
        public string Summary { get; set; }
        public long? Modifier { get; set; }
        public DateTime? ModifyTime { get; set; }
        public long OriginatorId { get; set; }
        public long? OriginatorPostId { get; set; }
        public string SubmitOpinion { get; set; }
        public string SubmitStatusKey { get; set; }
        public double CostHours { get; set; }
        /// <summary>
        /// 节点ID和用户集合，key是节点的UTID，Value是选定的用户集合
        /// </summary>
        public Dictionary<int, IList<UserMember>> SpecifyActivityHandler { get; set; }

        /// <summary>
        /// 当前流程历史已完成活动实例集
        /// </summary>
        public Collection<IMapStateInstance> CompletedItems
        {
            get { return _completedItems; }
            set { _completedItems = value; }
        }

        #endregion

        #region Constructor

        public ProcessInstance()
        {
            this._pendings = new Collection<IMapStateInstance>();
            this._entries = new Collection<IMapStateInstance>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// 设置流程实例中的自定义变量的值
        /// 自定义变量可在前置、后置条件脚本中进行设置、赋值。使用范围在当前流程实例中
        /// </summary>
        /// <param name="key">自定义变量key名称</param>
        /// <param name="value">自定义变量的值</param>
        public void SetCustomerVariable(string key, object value)
        {
            // A later call with the same key overwrites the earlier value.
            if (_customerVariables == null)
            {
                _customerVariables = new Dictionary<string, object>();
            }
            _customerVariables[key] = value;
        }

        /// <summary>
        /// 获取流程实例中的自定义变量的值
        /// </summary>
        /// <param name="key">自定义变量key名称</param>
        /// <returns>返回指定自定义变量的值</returns>
        public object GetCustomerVariable(string key)
        {
            // Returns null both for an unknown key and for a key stored with a null value, so
            // callers cannot tell the two apart.
            object result = null;
            if (_customerVariables != null && _customerVariables.ContainsKey(key))
            {
                result = _customerVariables[key];
            }
            return result;
        }

        public bool IsConditionPass(IMapState mapState)
        {
            bool result = false;

            ActionEvent actionEvent = null;
            // The state passes when no handlers were picked, when there is no state, or when the
            // activity has no interactive action event. Otherwise it passes only if handlers were
            // picked for that state's id. The cast requires mapState to be an ActivityWrap.
            if (this.SpecifyActivityHandler == null
                || this.SpecifyActivityHandler.Count <= 0
                || mapState == null 
                || !WorkflowAttributeHelper.HasInteractiveActionEvent((ActivityWrap)mapState, out actionEvent))
            {
                result = true;
            }
            else if (this.SpecifyActivityHandler.ContainsKey(mapState.MapStateId))
            {
                result = true;
            }
            return result;
        }
        #endregion
    }
    
}
