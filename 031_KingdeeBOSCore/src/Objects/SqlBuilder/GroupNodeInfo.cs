using System;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.Objects.SqlBuilder {
	/// <summary>
	/// One node of a group tree: its own id, its code, its parent id, and the full parent id path
	/// as a string.
	/// </summary>
	[Serializable]
	public class GroupNodeInfo {
        /// <summary>
        /// 默认
        /// </summary>
		public GroupNodeInfo() {
		}

        /// <summary>
        /// 自定义
        /// </summary>
        /// <param name="id"></param>
        /// <param name="number"></param>
        /// <param name="parentId"></param>
        /// <param name="fullParentId"></param>
		public GroupNodeInfo(object id, string number, object parentId, string fullParentId)
			: this() {
			// Ids are object so that any key type can be carried; compare them with Equals, not
			// ==, since boxed values never match by reference.
			Id = id;
			Number = number;
			ParentId = parentId;
			FullParentId = fullParentId;
		}

        /// <summary>
        /// 内码
        /// </summary>
		public object Id {
			get;
			set;
		}

        /// <summary>
        /// 编码
        /// </summary>
		public string Number
		{
			get;
			set;
		}

        /// <summary>
        /// 上级ID
        /// </summary>
		public object ParentId
		{
			get;
			set;
		}

        /// <summary>
        /// 上级ID全名
        /// </summary>
		public string FullParentId
		{
			get;
			set;
		}
	}

}
