/*
 * Holds the summary fields of a compute task and raises PropertyChanged whenever one of them
 * actually changes. Every setter goes through SetValue, which skips values equal to the current
 * one, so listeners only hear of real changes. The event is excluded from serialization, so
 * subscribers are not carried along when the task is serialized.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Computing
{
    /// <summary>
    /// 计算任务的概要（标识、标题、优先级、状态和进度），不含执行上下文、参数和日志
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class SimpleComputeTask : INotifyPropertyChanged
    {
        private string _computeId;
        private string _title;
        /// <summary>
        /// New tasks start with Normal priority and Waiting status.
        /// </summary>
        private ComputePriority _priority = ComputePriority.Normal;
        private ComputeStatus _status = ComputeStatus.Waiting;
        private int _progress;
        private long _originatorId;
        private string _computeSource;
        private string _progressDescri;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 任务标识
        /// </summary>
        [SimpleProperty]
        public string ComputeId
        {
            get { return this._computeId; }
            set { this.SetValue(ref this._computeId, value, "ComputeId"); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        [SimpleProperty]
        public string Title
        {
            get { return this._title; }
            set { this.SetValue(ref this._title, value, "Title"); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [SimpleProperty]
        public ComputePriority Priority
        {
            get { return this._priority; }
            set { this.SetValue(ref this._priority, value, "Priority"); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [SimpleProperty]
        public ComputeStatus Status
        {
            get { return this._status; }
            set { this.SetValue(ref this._status, value, "Status"); }
        }

        /// <summary>
        /// 进度（0-100）
        /// </summary>
        [SimpleProperty]
        public int Progress
        {
            get { return this._progress; }
            // No range is enforced here; any int is stored and reported.
            set { this.SetValue(ref this._progress, value, "Progress"); }
        }

        /// <summary>
        /// 发起人
        /// </summary>
        [SimpleProperty]
        public long OriginatorId
        {
            get { return this._originatorId; }
            set { this.SetValue(ref this._originatorId, value, "OriginatorId"); }
        }

        /// <summary>
        /// 任务来源
        /// </summary>
        [SimpleProperty]
        public string ComputeSource
        {
            get { return this._computeSource; }
            set { this.SetValue(ref this._computeSource, value, "ComputeSource"); }
        }

        /// <summary>
        /// 进度说明
        /// </summary>
        [SimpleProperty]
        public string ProgressDescri
        {
            get { return this._progressDescri; }
            set { this.SetValue(ref this._progressDescri, value, "ProgressDescri"); }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The handler is copied first, so a subscriber removed on another thread cannot turn
            // it null between the check and the call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            // object.Equals treats two nulls as equal and compares boxed enums and numbers by
            // value, so setting Status to its current value raises nothing.
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            // The event is raised after the field is updated, so handlers read the new value.
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
