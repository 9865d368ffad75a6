using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.DBDirectAuth
{
    /// <summary>
    /// 数据库直接权限分配
    /// </summary>
    public class DirectAuthDBInfo
    {
        /// <summary>
        /// 功能ID
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// 表单对象ID
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// 单据内码
        /// </summary>
        public long KeyID { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 当前用户
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 用户列表
        /// </summary>
        public List<DirectAuthUserInfo> UserInfo { get; set; }
    }

    /// <summary>
    /// 数据库直接权限分配的人员分录
    /// </summary>
    public class DirectAuthUserInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string EntryID { get; set; }

        /// <summary>
        /// 功能点
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 人员id
        /// </summary>
        public long PersonId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 人员名
        /// </summary>
        public string PersonName { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// 添加人
        /// </summary>
        public long AddUserId { get; set; }
    }
}
