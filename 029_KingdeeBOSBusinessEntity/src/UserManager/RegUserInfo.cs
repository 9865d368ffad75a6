/*
 * Holds a user record used when syncing users with an external list, and turns it into a
 * RegMemberInfo. Clone copies all twelve properties into a new instance; as they are strings and a
 * long, the copy shares nothing mutable with the original. ConvertRegMemberInfo maps and
 * normalises selected fields, leaving UserID, UserPassportId and CheckCode out of the member
 * record.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //同步三方列表的用户实体
    public class RegUserInfo
    {
        public long UserID { get; set; }

        /// <summary>
        /// Any property added to the class must also be listed here, or clones will carry its
        /// default.
        /// </summary>
        public RegUserInfo Clone()
        {
            return new RegUserInfo
            {
                ApplicationGroup = this.ApplicationGroup,
                CheckCode = this.CheckCode,
                Email = this.Email,
                ForbidStatus = this.ForbidStatus,
                KDPassportId = this.KDPassportId,
                Phone = this.Phone,
                Sex = this.Sex,
                UserAccount = this.UserAccount,
                UserID = this.UserID,
                UserName = this.UserName,
                UserPassportId = this.UserPassportId,
                UserType = this.UserType
            };
        }

        public RegMemberInfo ConvertRegMemberInfo()
        {
            RegMemberInfo memberInfo = new RegMemberInfo();

            // Skipped when null or empty so prod_group keeps its string.Empty default; otherwise
            // commas become semicolons, e.g. "a,b" becomes "a;b".
            if (!string.IsNullOrEmpty(this.ApplicationGroup))
            {
                memberInfo.prod_group = this.ApplicationGroup.Replace(",", ";");
            }

            // UserName fills both name and erp_account; null sources are copied as null, replacing
            // RegMemberInfo's string.Empty defaults.
            memberInfo.name = this.UserName;
            memberInfo.erp_account = this.UserName;
            memberInfo.email = this.Email;
            memberInfo.phone = this.Phone;            
            memberInfo.mid = this.UserAccount;

            int uid;
            // Null, empty, non-numeric or out-of-range passport ids give uid 0, e.g. "123" gives
            // 123 and "abc" gives 0.
            if (int.TryParse(this.KDPassportId, out uid))
            {
                memberInfo.uid = uid;
            }
            else
            {
                memberInfo.uid = 0;
            }
            // Only the exact, case-sensitive "B" gives status 0; any other value, null included,
            // gives 1.
            if (this.ForbidStatus == "B")
            {
                memberInfo.status = 0;
            }
            else
            {
                memberInfo.status = 1;
            }
            // Only UserType "2" gives is_remove_network 1; everything else gives 0.
            if (this.UserType == "2")
            {
                memberInfo.is_remove_network = 1;
            }
            else
            {
                memberInfo.is_remove_network = 0;
            }
            
            int gender;
            if (int.TryParse(this.Sex, out gender))
            {
                memberInfo.gender = gender;
            }

            return memberInfo;
        }
        /// <summary>
        /// 应用组
        /// </summary>
        public String ApplicationGroup { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// 云平台通行证ID
        /// </summary>
        public String KDPassportId { get; set; }

        /// <summary>
        /// 云之家通行证ID
        /// </summary>
        public String UserPassportId { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public String CheckCode { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public String Phone { get; set; }

        /// <summary>
        /// 登录账号
        /// </summary>
        public String UserAccount { get; set; }

        /// <summary>
        /// 禁用状态
        /// </summary>
        public String ForbidStatus { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public String Sex { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        public String UserType { get; set; }

    }
}
