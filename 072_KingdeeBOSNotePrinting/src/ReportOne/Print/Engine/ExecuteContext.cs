/*
 * Carries the layout state handed down while print widgets are laid out and paginated: container
 * width and height limits, whether heights may stretch and how far, the page being written to, the
 * parent path already output, two pagination flags, and a used-height counter. Extra values go
 * into an ExtPropertyMap that is created on first use and reached through putExt/getExt.
 * GetRemain/SetRemain and Get/SetBlankDisplayText are typed wrappers over fixed keys in that map.
 * One data helper, bound to one data-source id, can be set, shared with another context or looked
 * up by id.
 */
using System;
using Common = Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
	using PWPage = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.PWPage;
	using TreePath = Kingdee.BOS.NotePrinting.ReportOne.Common.TreePath;

	/// <summary>
	///  运行时环境
	///  
	/// </summary>
	public class ExecuteContext
	{
		private int _containerWidth; // 容器对象在横向纸上可占的宽度
		private int _containerHeight; // 容器对象在横向纸上可占的高度
		private bool _isAdjustHeight; // 输出时是否以展开子元素实际占用的高度，默认否
		private int _maxHeightToAdjust; // 容器A展开子元素时，容器A已被父容器B限制的最大高度，仅在容器A被B限制时生效。如当ChildContainer动态展开其子元素时，可动态拉升的最大高度。
		private PWPage _outputPage; // 输出对象指定的页面
		private TreePath _outputedParent; // 循环子对象的已输出的父对象
		private bool _isChildrenPaginating; // 组件是否处于子孙链路分页阶段，如子组件是否允许输出导致父组件被撕裂
		private bool _isSimpleDataGridPaginating; // 是否处于DataGrid简单分页
		private ExtPropertyMap _extProperties; // 扩展属性，可能要被序列化
		private ContextDataHelper _contextDataHelper; // 上下文环境数据集合

		public virtual void setContainerWidth(int cw)
		{
			_containerWidth = cw;
		}

		public virtual int getContainerWidth()
		{
			return _containerWidth;
		}

		public virtual void setContainerHeight(int ch)
		{
			_containerHeight = ch;
		}

		public virtual int getContainerHeight()
		{
			return _containerHeight;
		}

		public virtual void setAdjustHeight(bool flag)
		{
			_isAdjustHeight = flag;
		}

		public virtual bool isAdjustHeight()
		{
			return _isAdjustHeight;
		}

		public virtual void setMaxHeightToAdjust(int maxHeight)
		{
			_maxHeightToAdjust = maxHeight;
		}

		public virtual int getMaxHeightToAdjust()
		{
			return _maxHeightToAdjust;
		}

		public virtual void setOwner(PWPage outputPage)
		{
			_outputPage = outputPage;
		}

		public virtual PWPage getOwner()
		{
			return _outputPage;
		}

		public virtual void setSimleDataGridPaginating(bool flag)
		{
			_isSimpleDataGridPaginating = flag;
		}

		public virtual bool isSimleDataGridPaginating()
		{
			return _isSimpleDataGridPaginating;
		}

		public virtual void setChildrenPaginating(bool flag)
		{
			_isChildrenPaginating = flag;
		}

		public virtual bool isChildrenPaginating()
		{
			return _isChildrenPaginating;
		}

		/// <summary>
		/// The map is created on first access, so putExt and getExt never see a null map, and a
		/// context that never stores an extension value allocates none.
		/// </summary>
		public virtual ExtPropertyMap getExtProps()
		{
			if (_extProperties == null)
			{
				_extProperties = new ExtPropertyMap();
			}
			return _extProperties;
		}

		public virtual void putExt(string key, object value)
		{
			getExtProps().put(key, value);
		}

		public virtual object getExt(string key)
		{
			return getExtProps().get(key);
		}

		/// <summary>
		/// 参数dataHelper可以为null，
		/// </summary>
		/// <param name="dataHelper"> </param>
		/// <param name="ds"> </param>
		public virtual void setContextDataHelper(IDataHelper dataHelper, string ds)
		{
			// Passing null clears any helper set before, so every later getDataHelper call returns
			// null whatever ds it is given.
			if (dataHelper == null)
			{
				_contextDataHelper = null;
			}
			else
			{
				_contextDataHelper = new ContextDataHelper(ds, dataHelper);
			}
		}

		/// <summary>
		/// Only the holder reference is copied, so both contexts resolve the same helper and ds id;
		/// a later setContextDataHelper on either one replaces only that context's field. A null
		/// anotherContext throws NullReferenceException.
		/// </summary>
		public virtual void passContextDataHelper(ExecuteContext anotherContext)
		{
			_contextDataHelper = anotherContext._contextDataHelper;
		}

		/// <summary>
		/// 参数ds可以为null，数据源标识，一般为binding脚本中的ds（如ctx[ds]）；ctx为上下文对象（一般为报表根容器）
		/// </summary>
		/// <param name="ds">
		/// @return </param>
		public virtual IDataHelper getDataHelper(string ds)
		{
			// Null is returned when no helper is set or the id does not match. Example: with a
			// helper stored under ds "A", getDataHelper(null) and getDataHelper("A") return it,
			// while getDataHelper("B") returns null.
			if (_contextDataHelper != null)
			{
				// ds == null 就是一个约定的缺省的ds
				 if (ds == null || ds.Equals(_contextDataHelper.getDs()))
				{
					return _contextDataHelper.getDataHelper();
				}
			}
			 return null;
		}

		public virtual void setOutputedParent(TreePath outputedParent)
		{
			_outputedParent = outputedParent;
		}

		public virtual TreePath getOutputedParent()
		{
			return _outputedParent;
		}

		#region 已经使用的高度
		/// <summary>
		/// Plain counter with no range checks; it starts at 0, and nothing in this class adds to it
		/// or resets it.
		/// </summary>
		private int alh=0;

		/// <summary>
		/// 元素已经使用的高度
		/// </summary>
		public virtual int AlreadyUsedHeight
		{
			get { return alh; }
			set { alh = value; }
		}
		#endregion
		#region 段落控件就否调整自高
		private bool ali = false;
		/// <summary>
		/// 段落控件是否调整自高
		/// </summary>
		public virtual bool IsTextAdjustHeight
		{
			get { return ali; }
			set { ali = value; }
		}

		#endregion

		#region 图片不自动调整高度(预览工作流审批信息时，为了保持长度保持一致，所以设置为false

		private bool isPictureNotAdjustHeight = false;

		/// <summary>
		/// 设置图片是否不自动调整高度
		/// </summary>
		/// <param name="result"></param>
		public void SetPictureNotAdjustHeight(bool result)
		{
			isPictureNotAdjustHeight = result;
		}

		/// <summary>
		/// 图片是否不自动调整高度
		/// </summary>
		/// <returns></returns>
		public bool GetPicturNotAdjustHeight()
		{
			return isPictureNotAdjustHeight;
		}
		#endregion

		#region 插入撕裂标识
		/// <summary>
		/// 属性键
		/// </summary>
		private static readonly string PropKey_Remain = "Remain";

		/// <summary>
		/// 获取是否允许输出
		/// </summary>
		/// <returns></returns>
		public bool GetRemain()
		{
			object obj = getExt(PropKey_Remain);
			// A missing key or a value that is not a bool both give false, so the flag is off
			// until SetRemain stores true.
			return obj is bool ? (bool)obj : false;
		}

		/// <summary>
		/// 给上下文中添加撕裂对象输出标识
		/// </summary>
		/// <param name="val"></param>
		public void SetRemain(bool val)
		{
			putExt(PropKey_Remain, val);
		}
		#endregion

		#region 设置明细分录容器为空时要显示的内容
		/// <summary>
		/// 设置明细分录容器为空时要显示的内容
		/// </summary>
		private static readonly string PropKey_BlankDisplayText = "BlankDisplayText";

		/// <summary>
		/// 获取为空时要显示的内容
		/// </summary>
		/// <returns></returns>
		internal string GetBlankDisplayText()
		{
			object obj = getExt(PropKey_BlankDisplayText);
			// Returns null when nothing was stored or the stored value is not a string, so callers
			// must handle null.
			return obj is string ? (string)obj : null;
		}

		/// <summary>
		/// 给上下文中添加要显示的内容
		/// </summary>
		/// <param name="val"></param>
		internal void SetBlankDisplayText(string val)
		{
			putExt(PropKey_BlankDisplayText, val);
		}
		#endregion

		/// <summary>
		/// 数据环境数据结合
		/// </summary>
		internal class ContextDataHelper
		{
			/// <summary>
			/// Holds one helper/id pair; both fields are set only in the constructor, so a context
			/// changes its binding by replacing the whole holder.
			/// </summary>
			private IDataHelper _dataHelper;
			private string _ds;

			public ContextDataHelper(string ds, IDataHelper dataHelper)
			{
				_ds = ds;
				_dataHelper = dataHelper;
			}

			public string getDs()
			{
				return _ds;
			}

			public IDataHelper getDataHelper()
			{
				return _dataHelper;
			}
		}
	}

}
