/*
 * Reports a progress value and message through PropertyChanged and can aggregate child progress
 * objects held in ProgressItems. Children are subscribed as they are added, their messages are
 * relayed upward, and their progress is folded into this object's value. The reported value is a
 * committed part plus the in-flight share of the child currently running. A finished child's share
 * moves into the committed part.
 */
using IxbeNo.Core.MFG.PLN.MrpModel;
using System.Collections.ObjectModel;
using System.Collections;
using System.ComponentModel;


namespace IxbeNo.MFG.App
{
	
	/// <summary>
	/// 这是一个抽象的进度条基类，后续所有支持自定义的进度条，应该都是由该基类建立起来
	/// </summary>
	public class AbstractMfgProgressService : IMrpProgressObject, INotifyPropertyChanged
	{
        

		/// <summary>
		/// 记录本子类进度对象类当前的进度值
		/// </summary>
		private decimal _progressValue = 0;

        /// <summary>
        /// 记录一个子类进度对象的进度值
        /// </summary>
        private decimal _childProgressValue = 0;

        /// <summary>
        /// Marks a child whose finished share has already been added to the parent's committed
        /// value, so reaching 100 again does not add it twice.
        /// </summary>
        protected bool IsRunOver { get; set; }

        /// <summary>
        /// Holds the share committed when this child finished, so the parent can subtract exactly
        /// that amount if the child drops back below 100.
        /// </summary>
        protected decimal ChildAllProgressValue { get; set; }

		/// <summary>
		/// 进度信息文本保存并管理
		/// </summary>
		private string _progressMessage = "";

		public AbstractMfgProgressService()
		{
			this.ProgressItems = new ObservableCollection<IMrpProgressObject>();
			// The handler is attached before any item can be added, so every child added later
			// gets subscribed.
			this.ProgressItems.CollectionChanged += this.OnCollectionChanged;
		}

		/// <summary>
		/// 集合变更所触发的事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Add subscribes new items, Remove unsubscribes old ones, and Replace does both.
			switch (e.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					BindOrUnBindItemEvent(e.NewItems);
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					BindOrUnBindItemEvent(e.OldItems, true);
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					BindOrUnBindItemEvent(e.NewItems);
					BindOrUnBindItemEvent(e.OldItems, true);
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					BindOrUnBindItemEvent(e.NewItems, true);
					break;
			}
		}

		//绑定或者解除绑定子项事件
		//bUnbindEvent:false 绑定，true 解绑
		private void BindOrUnBindItemEvent(IList items, bool bUnbindEvent = false)
		{
			if (items == null)
			{
				return;
			}
			//如果是解除绑定
			if (bUnbindEvent)
			{
				foreach (IMrpProgressObject obj in items)
				{
					obj.PropertyChanged -= this.OnItemPropertyChanged;
				}
			}
			else
			{
				foreach (IMrpProgressObject obj in items)
				{
					obj.PropertyChanged += this.OnItemPropertyChanged;
				}
			}
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only children derived from this class are handled; other progress object types are
			// ignored.
			AbstractMfgProgressService subItemValue = sender as AbstractMfgProgressService;
			if (subItemValue == null) return;

			switch (e.PropertyName)
			{
				case ("ProgressMessage"):
					// Setting the parent's message raises its own event, so a child message
					// bubbles up through each level.
					this.ProgressMessage = subItemValue.ProgressMessage;
					return;
				case ("ProgressValue"):				
					// The in-flight share is the child's value times its weight. For example, with
					// weight 0.25 a child at 40 contributes 10.
					ChildProgressValue = subItemValue.ProgressValue * GetProgressRate(subItemValue);
					// When the child reaches 100 its share (25 in the example) moves into the
					// committed value and the in-flight share resets to 0.
					if (subItemValue.ProgressValue >= 100 && subItemValue.IsRunOver == false)//子项运行结束时
					{
						subItemValue.IsRunOver = true;
						subItemValue.ChildAllProgressValue = ChildProgressValue;
						this._progressValue += subItemValue.ChildAllProgressValue;
						ChildProgressValue = 0;
					}
					else if (subItemValue.ProgressValue < 100 && subItemValue.IsRunOver == true)
					{
						subItemValue.IsRunOver = false;
						this._progressValue -= subItemValue.ChildAllProgressValue;
					}
					break;
			}

		}

		public decimal ProgressValue
		{
			get { return this._progressValue + ChildProgressValue; }
			set
			{
				// Values are capped at 100 with no lower bound. Setting replaces the committed
				// part, including shares added by finished children.
				if (value >= 100)
					value = 100;
				this._progressValue = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("ProgressValue"));
			}
		}

		protected decimal ChildProgressValue
		{
			get { return this._childProgressValue; }
			set
			{
				this._childProgressValue = value;
				// Raises "ProgressValue" because the getter includes this value, so listeners see
				// in-flight child changes as progress changes.
				this.OnPropertyChanged(new PropertyChangedEventArgs("ProgressValue"));
			}
		}

		public string ProgressMessage
		{
			get { return this._progressMessage; }
			set
			{
				this._progressMessage = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("ProgressMessage"));
			}
		}

		public ObservableCollection<IMrpProgressObject> ProgressItems { get; private set; }

		/// <summary>
		/// 属性变化事件处理器
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// 引发属性变化事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		private decimal _totalProgress;
		private decimal TotalProgress
		{
			get
			{
				// The total is computed lazily, and a result of zero or less is recomputed on the
				// next access.
				if (_totalProgress <= 0)//只获取一次
				{
					_totalProgress = this.GetTotalProgress();
				}
				return _totalProgress;
			}
		}


		/// <summary>
		/// 获取单个进度条的进度百分比
		/// </summary>
		/// <param name="progressObject"></param>
		/// <returns></returns>
		private decimal GetProgressRate(IMrpProgressObject progressObject)
		{
			return 0m;
		}

		/// <summary>
		/// 对总进度进行运算
		/// </summary>
		/// <returns></returns>
		private decimal GetTotalProgress()
		{
			return 0m;
		}

        
	}
}
