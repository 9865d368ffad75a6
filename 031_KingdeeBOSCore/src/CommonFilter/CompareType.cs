/*
 * Describes one comparison choice for a filter condition: an identifier, a display name, an
 * operator string, input and data-source settings, a field index, a sort group and a value. Both
 * constructors set every member except Seq, so a default-built instance starts with empty strings
 * and zeros rather than nulls. Equality and hashing cover nine members and leave out ClassName and
 * Seq. ToString and toString both return Name as the display text.
 */
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
	/// <summary>
	/// 比较类型
	/// </summary>
	[Serializable()]
	public class CompareType
	{
		/// <summary>
		/// These defaults let Equals and GetHashCode read non-null strings on a fresh instance; Seq
		/// is not set here and stays null.
		/// </summary>
		public CompareType()
		{
            Id = "";
            Name = "";
            Operate = "";
			InputCtlType = 0;
			DataSourceType = 0;
			NeedInput = false;
			DataFieldIndex = 0;
			GroupID = 0;
			Value = "";
			ClassName = "";
		}
		/// <summary>
		/// The parameter order differs from the property order: dataFieldIndex comes before
		/// needinput, and groupID, value and className follow. Seq is not a parameter and stays
		/// null.
		/// </summary>
		public CompareType(string id, string name, string operate, int inputCtlType, int dataSouceType, int dataFieldIndex, bool needinput, int groupID, string value, string className)
		{
			Id = id;
			Name = name;
			Operate = operate;
			InputCtlType = inputCtlType;
			DataSourceType = dataSouceType;
			NeedInput = needinput;
			DataFieldIndex = dataFieldIndex;
			GroupID = groupID;
			Value = value;
			ClassName = className;
		}
        /// <summary>
        /// The lower-case toString is an ordinary method, not an override; it returns the same Name
        /// as ToString.
        /// </summary>
        public string toString()
        {
            return Name;
        }
        /// <summary>
		/// 标识
		/// </summary>
		public string Id
		{
			get;
			set;
		}
		/// <summary>
		/// 名称
		/// </summary>
		public string Name
		{
			get;
			set;
		}
        /// <summary>
        /// 计算符
        /// </summary>
        public string Operate
        {
            get;
            set;
        }
		/// <summary>
		/// 输入类型 
		/// 默认为文本,1为文本,2.为日期,3.为下拉列表,4.为整型,5布尔
		/// </summary>
		public int InputCtlType
		{
			get;
			set;
		}
        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataSourceType
        {
            get;
            set;
        }
		/// <summary>
		/// 是否需要录入
		/// </summary>
		public bool NeedInput
		{
			get;
			set;
		}
		/// <summary>
		/// 数据源字段序号
		/// </summary>
		public int DataFieldIndex
		{
			get;
			set;
		}
		/// <summary>
		/// 排序组
		/// </summary>
		public int GroupID
		{
			get;
			set;
		}
        /// <summary>
        /// 值
        /// </summary>
		public string Value  
        {
            get;
            set;
        }

		/// <summary>
		/// 排序
		/// </summary>
		public object Seq
		{
			get;
			set;
		}
		/// <summary>
		/// 控件类型
		/// </summary>
		public string ClassName
		{
			get;
			set;
		}

		#region 重载父类方法
		/// <summary>
		/// Two instances are equal when DataFieldIndex, DataSourceType, GroupID, Id, InputCtlType,
		/// Name, NeedInput, Operate and Value all match, with strings compared by string.Equals,
		/// which is ordinal and case-sensitive. ClassName and Seq are ignored, so entries that
		/// differ only in control type compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			else if (obj is CompareType)
			{
				CompareType e = (CompareType)obj;

				if (!this.DataFieldIndex.Equals(e.DataFieldIndex))
				{
					return false;
				}
				if (!this.DataSourceType.Equals(e.DataSourceType))
				{
					return false;
				}
				if (!this.GroupID.Equals(e.GroupID))
				{
					return false;
				}
				if (!this.Id.Equals(e.Id))
				{
					return false;
				}
				if (!this.InputCtlType.Equals(e.InputCtlType))
				{
					return false;
				}
				if (!this.Name.Equals(e.Name))
				{
					return false;
				}
				if (!this.NeedInput.Equals(e.NeedInput))
				{
					return false;
				}
                if (!this.Operate.Equals(e.Operate))
				{
					return false;
				}
				if (!this.Value.Equals(e.Value))
				{
					return false;
				}
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// The hash uses the same members as Equals, so equal instances hash alike in dictionaries
		/// and sets.
		/// </summary>
		public override int GetHashCode()
		{
			// unchecked lets the multiply-and-add wrap around instead of throwing in a checked
			// build; a null string member adds 0.
			unchecked
			{
				int hash = 17;
				hash = hash * 31 + this.DataFieldIndex;
				hash = hash * 31 + this.DataSourceType;
				hash = hash * 31 + this.GroupID;
				hash = hash * 31 + (this.Id == null ? 0 : this.Id.GetHashCode());
				hash = hash * 31 + this.InputCtlType;
				hash = hash * 31 + (this.Name == null ? 0 : this.Name.GetHashCode());
				hash = hash * 31 + this.NeedInput.GetHashCode();
				hash = hash * 31 + (this.Operate == null ? 0 : this.Operate.GetHashCode());
				hash = hash * 31 + (this.Value == null ? 0 : this.Value.GetHashCode());
				return hash;
			}
		}
		public override string ToString()
		{
			return Name;
		}
		#endregion
	}
}
