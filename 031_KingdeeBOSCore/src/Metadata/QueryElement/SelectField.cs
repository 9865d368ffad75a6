using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
	/// <summary>
	/// 查询字段
	/// </summary>
	[Serializable]
	[JsonWithInstClassName]
	public partial class SelectField
	{
		#region Property   

		/// <summary>
		/// 查询实体
		/// </summary>
		public EntityTable EntityTable { get; set; }

		/// <summary>
		/// 别名
		/// </summary>
		public string FieldName { get; set; }

		/// <summary>
		/// 字段全名称
		/// </summary>
		public string FullFieldName { get; set; }

		/// <summary>
		/// 字段类型
		/// </summary>
		public SqlStorageType FieldType { get; set; }

		/// <summary>
		/// 数据库类型
		/// </summary>
		public int DatabaseType { get; set; }

		/// <summary>
		/// 属性类型
		/// </summary>
		public Type PropertyType { get; set; }

		/// <summary>
		/// 是否可见
		/// </summary>
		public Enu_SelectFieldVisble Visible { get; set; }

		/// <summary>
		/// 是否为核心字段
		/// </summary>
		public bool CoreField { get; set; }

		/// <summary>
		/// 是否是控制字段
		/// </summary>
		public bool ControlField { get; set; }

		/// <summary>
		/// 标题
		/// </summary>
		public LocaleValue Caption { get; set; }

		/// <summary>
		/// 默认列宽
		/// </summary>
		public int ColWidth { get; set; }


		/// <summary>
		/// 排序ID： 数据库中对应表的列索引； ID从0开始。
		/// </summary>
		public int ColIndex { get; set; }

		/// <summary>
		/// 字段key,形如：FMaterialId.FPhoneNumber,允许二级基础资料
		/// </summary>
		private string key = null;
		/// <summary>
		/// Setting Key also sets RealKey to the part before the first dot, for example
		/// "FMaterialId.FPhoneNumber" gives "FMaterialId". A null key throws.
		/// </summary>
		public string Key { get { return key; } set { key = value; strRealKey = Key.Split('.')[0]; } }

		/// <summary>
		/// 字段key,形如：FMaterialId，不含二级基础资料
		/// </summary>
		private string strRealKey = string.Empty;
		public string RealKey { get { return strRealKey; } }


		internal bool IsRangeFilter()
		{
			return true;
		}
		#endregion

		#region Method 
		public virtual string GetSelectFieldName()
		{
			// Builds "full name As alias", which goes straight into SQL text.
			return FullFieldName + " As " + FieldName;
		}
		public virtual string GetSelectFieldName(string alis)
		{
			// A blank alias falls back to FieldName.
			return FullFieldName + " As " + (string.IsNullOrWhiteSpace(alis) ? FieldName : alis);
		}
		public virtual string GetSelectFieldNameNoAs()
		{
			return FullFieldName;
		}

		#endregion

		public override string ToString()
		{
			// Throws if Caption is null.
			return Caption.ToString();
		}

	}

	/// <summary>
	/// 查询更新文件字段
	/// </summary>
	[Serializable]
	public class SelectFileUpdateField : SelectField
	{
		/// <summary>
		/// 根据isFileFieldListDispLink对列表显示超链接
		/// </summary>
		/// <param name="isFileFieldListDispLink"></param>
		/// <returns></returns>
		public string GetSelectFieldNameEx(bool isFileFieldListDispLink)
		{
			if (isFileFieldListDispLink)
			{
				// When links are shown, non-blank file values become a localized download label;
				// blank ones give NULL.
				return string.Format("CASE WHEN ({0} NOT LIKE ' ') THEN N'{1}' END",
					FullFieldName, ResManager.LoadKDString("下载", "002130030048078", SubSystemType.FORM)) + " As " + FieldName;
			}
			return base.GetSelectFieldName();
		}
	}

	/// <summary>
	/// 查询图片字段
	/// </summary>
	[Serializable]
	public class SelectImageField : SelectField
	{
		/// <summary>
		/// 根据isFileFieldListDispLink对列表显示超链接
		/// </summary>
		/// <param name="isFileFieldListDispLink"></param>
		/// <returns></returns>
		public string GetSelectFieldNameEx(bool isFileFieldListDispLink)
		{
			if (isFileFieldListDispLink)
			{
				// When links are shown, non-null images become "download;preview" labels joined by
				// a semicolon.
				return string.Format("CASE WHEN ({0} IS NOT NULL) THEN N'{1};{2}' END",
					FullFieldName, ResManager.LoadKDString("下载", "002130030048078", SubSystemType.FORM), ResManager.LoadKDString("预览", "002130030048079", SubSystemType.FORM)) + " As " + FieldName;
			}
			return base.GetSelectFieldName();
		}
	}
}
