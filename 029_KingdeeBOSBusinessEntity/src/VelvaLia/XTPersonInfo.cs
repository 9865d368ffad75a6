namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// 同步人员用类
    /// </summary>
    public class XTPersonInfo
    {
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string photoUrl { get; set; }
        /// <summary>
        /// 账号信息
        /// </summary>
        public Account account { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 附属手机号
        /// </summary>
        public string phones { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 科室
        /// </summary>
        public string department { get; set; }

        /// <summary>
        /// 职务
        /// </summary>
        public string jobTitle { get; set; }
        /// <summary>
        /// 职工编号
        /// </summary>
        public string jobNo { get; set; }

        /// <summary>
        /// 员工状态 1- 有效（在职） 0 - 离职
        /// </summary>
        public string status { get { return _status; } set { _status = value; } }
        /// <summary>
        /// 性别 0- 未知 1-男 2-女
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        /// 群开放平台唯一身份标识
        /// </summary>
        public string openId { get; set; }
        /// <summary>
        /// 是否隐藏手机号
        /// </summary>
        public string isHidePhone { get; set; }
        /// <summary>
        /// 注册来源
        /// </summary>
        public string regSource { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public string birthday { get; set; }
        /// <summary>
        /// 排序权重
        /// </summary>
        public string weights { get; set; }

        /// <summary>
        ///  0-维护员  1-外部员工
        /// </summary>
        public string orgUserType { get; set; }
        /// <summary>
        /// 常用联系人列表，多个以逗号分隔。最多30个常用联系人，账号需要字母开头，只能包含数字字母下划线，必须同时包含字母和数字 
        /// </summary>
        public string contact { get; set; }

        /// <summary>
        /// 登录账号的映射(系统)
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// New persons default to status "1", which the status comment gives as active.
        /// </summary>
        private string _status = "1";
    }

    /// <summary>
    /// Login account; mobile or email can serve as the login.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// 登录账号的映射(手机号登录)
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 登录账号的映射(邮箱登录)
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
    }
}
