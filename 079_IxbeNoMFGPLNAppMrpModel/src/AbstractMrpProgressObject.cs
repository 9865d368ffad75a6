/*
 * Progress tracking base for MRP logic units and data policies. Each object holds a value and a
 * message, and listens to the children placed in ProgressItems. Adding, removing, replacing or
 * resetting children attaches or detaches a PropertyChanged handler, and _boundItems records the
 * attached children so a Reset can detach them. A child's message is copied to the parent. A
 * child's value is weighted by its attribute's ProgressValue divided by the sum over all children;
 * it is shown as ChildProgressValue while the child runs and added to _progressValue once it
 * reaches 100. Because the parent raises its own PropertyChanged, progress moves up a tree of
 * these objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel {
    
    /// <summary>
    /// 进度条对象定义
    /// 该类的实例可作为当前对象的子项对象也可以本身对象
    /// 但父子类必须与子类都继承自该类
    /// version -v1.0
    /// createDate-2013/04/15
    /// desc -（1）根据计算时间比率确定进度条进度条思路
    ///           1.1 根据已确认的时间比率计算该任务项对象的总时间
    ///           1.2 执行该任务项对象的逻辑过程中通过逻辑内部进度条对象的Message变更和ProgressValue
    ///           1.3 返回大的任务项前通过比较传入的任务项的进度条对象是否运行完，然后获取子任务项的时间比率与子任务项对象逻辑执行总时间耗用的比率与大任务对象总时间的比率相乘得到的ProgressValue进行求和。
    /// </summary>
    public abstract class AbstractMrpProgressObject :IMrpProgressObject, INotifyPropertyChanged
    {
        private decimal _progressValue;
        private decimal _childProgressValue;
        private string _progressMessage = "";
        private readonly List<IMrpProgressObject> _boundItems = new List<IMrpProgressObject>();
        /// <summary>
        /// The collection handler is attached in the constructor, so every child added later is
        /// bound.
        /// </summary>
        public AbstractMrpProgressObject() {
            ProgressItems = new System.Collections.ObjectModel.ObservableCollection<IMrpProgressObject>();
            ProgressItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnCollectionChanged);
        }

        /// <summary>
        /// 监控子项的个数发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                //增加事件
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    BindOrUnBindItemEvent(e.NewItems,false);
                    break;
                //删除事件
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    BindOrUnBindItemEvent(e.OldItems, true);
                    break;
                //替换事件
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    //已经绑定事件的先解绑再绑定
                    BindOrUnBindItemEvent(e.NewItems,false);
                    // On Replace, the new items are bound before the old ones are unbound.
                    BindOrUnBindItemEvent(e.OldItems, true);
                    break;
                //清空事件
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A Reset (for example from Clear) carries no OldItems, so _boundItems
                    // supplies the handlers to detach. The collection's current contents are then
                    // rebound.
                    BindOrUnBindItemEvent(_boundItems.ToList(), true);
                    BindOrUnBindItemEvent(ProgressItems.ToList(), false);
                    break;
                //移动事件
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 绑定或者卸载绑定子项的属性修改事件
        /// </summary>
        /// <param name="items"></param>
        /// <param name="bUnbindEvent"></param>
        private void BindOrUnBindItemEvent(IList items,bool bUnbindEvent=false) {
            if(items==null)
            {
                return;
            }
            //如果是卸载事件
            if (bUnbindEvent) {
                // Every item must implement INotifyPropertyChanged, or the cast throws
                // InvalidCastException.
                foreach (IMrpProgressObject item in items) {
                    ((INotifyPropertyChanged)item).PropertyChanged -= OnItemPropertyChanged;
                    _boundItems.Remove(item);
                }
            } else {
                foreach (IMrpProgressObject item in items) {
                    ((INotifyPropertyChanged)item).PropertyChanged += OnItemPropertyChanged;
                    _boundItems.Add(item);
                }
            }
        }

        /// <summary>
        /// 子项的属性修改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only senders derived from AbstractMrpProgressObject are tracked; others are ignored.
            AbstractMrpProgressObject item = sender as AbstractMrpProgressObject;
            if(item==null)
            {
                return;
            }
            switch (e.PropertyName) {
                case "ProgressMessage":
                    //把子项的提示信息，赋值给父项
                    this.ProgressMessage = item.ProgressMessage;
                    break;
                case "ProgressValue":
                    // Example: a child with attribute value 30 among children totalling 60 has
                    // rate 0.5. At 40 it shows ChildProgressValue 20. At 100, 50 is added to
                    // _progressValue, the child slot returns to 0, and IsRunOver stops repeated
                    // 100 events from adding again.
                    if (item.ProgressValue >= 100) {
                        if (!item.IsRunOver) {
                            ChildProgressValue = item.ProgressValue * GetProgressRate(item);
                            item.ChildAllProgressValue = ChildProgressValue;
                            // Writes the field directly, so the 100 cap is bypassed here; the
                            // change event comes from the ChildProgressValue setter on the next
                            // line.
                            _progressValue = _progressValue + item.ChildAllProgressValue;
                            ChildProgressValue = 0;
                            item.IsRunOver = true;

                        }
                    } else {
                        // If a finished child drops below 100, its earlier share is subtracted and
                        // it counts as running again.
                        if (!item.IsRunOver) {
                            ChildProgressValue = item.ProgressValue * GetProgressRate(item);
                        } else {
                            item.IsRunOver = false;
                            _progressValue = _progressValue - item.ChildAllProgressValue;
                        }
                    }
                    break;
                default:
                    break;
            }
             
        }
       
        #region IMrpProgressObject 成员
        protected bool IsRunOver { get; set; }
        protected decimal ChildAllProgressValue { get; set; }
        public decimal ProgressValue {
            get {
                // Reported value is the finished children's shares plus one slot holding the share
                // last reported by a running child.
                return _progressValue + ChildProgressValue;
            }
            set {
                // Values of 100 or more are capped at 100 before being stored.
                if (value >= 100) {
                    value = 100;
                }
                _progressValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProgressValue"));

            }
        }
        protected decimal ChildProgressValue {
            get {
                return _childProgressValue;
            }
            set {
                _childProgressValue = value;
                // Raises "ProgressValue", because the public value includes this share.
                OnPropertyChanged(new PropertyChangedEventArgs("ProgressValue"));
            }
        }
        public string ProgressMessage {
            get {
                return _progressMessage;
            }
            set {
                _progressMessage = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProgressMessage"));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IMrpProgressObject> ProgressItems { get; private set; }

        #endregion
       

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        #endregion


        /// <summary>
        /// 计算出的任务总进度值
        /// </summary>
        decimal _totalProgress = 0;
        /// <summary>
        /// 计算出的任务总进度值
        /// （1）将作为共享进度值计算的时间比率赋值的该属性
        /// </summary>
        private decimal TotalProgress {
            get
            {
                // Computed lazily and cached once positive, so children added later do not change
                // the total. A total of 0 (no attributed children) is recomputed on each access.
                if(_totalProgress <= 0)
                {
                    _totalProgress = GetTotalProgress();
                }
                return _totalProgress;
            }
        }
    
        private decimal GetProgressRate(IMrpProgressObject progressObject) {
            decimal rate = 0;
            var att = progressObject.GetType().GetCustomAttributes(typeof(MrpProgressItemAttribute), true).FirstOrDefault() as MrpProgressItemAttribute;
            if (att != null) {
                // A zero total is replaced by 1 to avoid division by zero. A child without the
                // attribute gets rate 0 and adds nothing.
                rate = att.ProgressValue / (TotalProgress == 0 ? 1 : TotalProgress);
            }
            return rate;
        }

        private decimal GetTotalProgress() {
            decimal sum = 0;
            foreach (IMrpProgressObject progress in ProgressItems) {
                var att = progress.GetType().GetCustomAttributes(typeof(MrpProgressItemAttribute), true).FirstOrDefault() as MrpProgressItemAttribute;
                // Children without the attribute are left out of the total.
                if (att == null) continue;
                sum += att.ProgressValue;
            }
            return sum;
        }
    }
}
