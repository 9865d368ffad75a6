/*
 * Links a toolbar button key to the item it sits under. The parent key defaults to "ToolBar", and
 * the id is generated lazily the first time it is read.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
	/// <summary>
	/// 工具条引用
	/// </summary>
	[Serializable, DataEntityType]
	public class BarItemLink
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public BarItemLink() 
		{
			ParentKey = "ToolBar";
		}

		private string _id;
		/// <summary>
		/// 列标识
		/// </summary>
		[SimpleProperty(true)]
		public string Id
		{
			get
			{
				if (string.IsNullOrEmpty(_id))
				{
					// A null or empty id is replaced by a new GUID with its hyphens removed (32
					// hex characters). After the first read, the same id keeps coming back until
					// something assigns a new one.
					_id = Guid.NewGuid().ToString().Replace("-", "");
				}
				return _id;
			}
			set { _id = value; }
		}

		/// <summary>
		/// 工具条按钮引用
		/// </summary>
		[SimpleProperty]
		public string BarItemKey { get; set; }
		
		/// <summary>
		/// 父项标识
		/// </summary>
		[SimpleProperty, DefaultValue("ToolBar")]
		public string ParentKey { get; set; }

        public override string ToString()
        {
            return $"{BarItemKey}-{ParentKey}";
        }
	}
}
