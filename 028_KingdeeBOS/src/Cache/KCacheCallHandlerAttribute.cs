namespace Kingdee.BOS.Cache
{
	using System;

	/// <summary>
	/// 缓存注册特性
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
	public class KCacheCallHandlerAttribute : Attribute
	{
		/// <summary>
		/// 缓存区域
		/// </summary>
		protected string _Region;

		#region 第一参数键缓存
		/// <summary>
		/// 缓存代理参数1的位置
		/// </summary>
		protected int _AreaInArgsPos;
		/// <summary>
		/// 缓存代理参数1的名字
		/// </summary>
		protected string _Area2ArgName = "";
		#endregion

		#region 第二参数键缓存
		/// <summary>
		/// 缓存代理参数2的位置
		/// </summary>
		protected int _KeyInArgsPos;
		/// <summary>
		/// 缓存代理参数2的名字
		/// </summary>
		protected string _Key2ArgName = "";

		#endregion

		/// <summary>
		/// 是否批量缓存
		/// </summary>
		protected bool _IsBatch;

		/// <summary>
		/// 缓存操作类型
		/// </summary>
		protected OperType _OperType = OperType.Get;

		/// <summary>
		/// 关联失效设置
		/// </summary>
		protected string _RelationUpdateSetting = "";


		/// <summary>
		/// 构造方法
		/// </summary>
		public KCacheCallHandlerAttribute()
		{
			// Region is empty unless set through the other constructor or the Region property.
			this._Region = "";
		}


		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="region">缓存的域，用于挂接多个缓存产品</param>
		public KCacheCallHandlerAttribute(string region)
		{
			this._Region = region;
		}


		/// <summary>
		/// 缓存的域，用于挂接多个缓存产品
		/// </summary>
		public string Region
		{
			get
			{
				return _Region;
			}
			set
			{
				this._Region = value;
			}
		}

		/// <summary>
		/// 关联失效设置
		/// </summary>
		public string RelationUpdateSetting
		{
			get
			{
				return _RelationUpdateSetting;
			}
			set
			{
				this._RelationUpdateSetting = value;
			}
		}
		/// <summary>
		/// 缓存代理参数1的位置
		/// </summary>
		internal int AreaInArgsPos
		{
			// Internal, so where the attribute is applied outside this assembly it cannot be set
			// as a named argument.
			get
			{
				return _AreaInArgsPos;
			}
			set
			{
				this._AreaInArgsPos = value;
			}
		}
		/// <summary>
		/// 按一定范围进行缓存，用于实现区域缓存
		/// </summary>
		public string Area2ArgName
		{
			get
			{
				return _Area2ArgName;
			}
			set
			{
				this._Area2ArgName = value;
			}
		}

		/// <summary>
		/// Position of the second key argument. It is internal, like AreaInArgsPos, so it cannot be
		/// set as a named argument outside this assembly.
		/// </summary>
		internal int KeyInArgsPos
		{
			get
			{
				return _KeyInArgsPos;
			}
			set
			{
				this._KeyInArgsPos = value;
			}
		}
		/// <summary>
		/// Name of the second key argument; it pairs with KeyInArgsPos.
		/// </summary>
		public string Key2ArgName
		{
			get
			{
				return _Key2ArgName;
			}
			set
			{
				this._Key2ArgName = value;
			}
		}
		/// <summary>
		/// 是否是批量缓存操作
		/// </summary>
		internal bool IsBatch
		{
			get
			{
				return _IsBatch;
			}
			set
			{
				this._IsBatch = value;
			}
		}

		/// <summary>
		/// 缓存操作类型
		/// </summary>
		public OperType OperType
		{
			get
			{
				return _OperType;
			}
			set
			{
				this._OperType = value;
			}
		}
	}
}
