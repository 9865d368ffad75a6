using System;

namespace Kingdee.BOS.Core.Objects.WeiXin {
    /// <summary>
    /// A menu entry bound either to an official account or to an enterprise agent; both references
    /// may be set or null.
    /// </summary>
    [Serializable]
	public class WeiXinMenu {
		/// <summary>
		/// 公众号
		/// </summary>
		public WeiXinOfficialAccount OfficialAcct { get; set; }

		/// <summary>
		/// 企业号
		/// </summary>
		public WeiXinQyAgent QyAgent { get; set; }

		/// <summary>
		/// 菜单级别1，2，3，4级
		/// </summary>
		public string MenuLevel { get; set; }

		/// <summary>
		/// 菜单对应的选项
		/// </summary>
		public string MenuType { get; set; }

		/// <summary>
		/// 父菜单
		/// </summary>
		public long ParentMenu { get; set; }

		/// <summary>
		/// 父菜单名称
		/// </summary>
		public String ParentMenuName { get; set; }

		/// <summary>
		/// 菜单Id,，对应MENUID
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// 菜单名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 菜单控件标识，单据表单栏位key，快捷方式编码，报表栏位key
		/// </summary>
		public string ObjectTypeId { get; set; }

		/// <summary>
		/// 菜单所属选项的元数据名称匹配objecttypeID的名称
		/// </summary>
		public string ObjectTypeName { get; set; }

		/// <summary>
		/// 微信上菜单排序
		/// </summary>
		public int Seq { get; set; }

		/// <summary>
		/// 数据库中手机网的菜单排序
		/// </summary>
		public long ExtSeq { get; set; }

		/// <summary>
		/// 菜单状态，启用or禁用
		/// </summary>
		public bool Status { get; set; }

		/// <summary>
		/// 发布类型
		/// </summary>
		public string PublishType { get; set; }

		/// <summary>
		/// 发布类型名称
		/// </summary>
		public string PublishTypeName { get; set; }

		/// <summary>
		/// 载荷
		/// </summary>
		public string CustomParams { get; set; }

        /// <summary>
        /// Link for the menu entry; no other property here is derived from it.
        /// </summary>
        public string Url { get; set; }
	}
}
