/*
 * Holds a member record, filled by RegUserInfo.ConvertRegMemberInfo, under lower-case property
 * names. String properties start as string.Empty, so unset ones read empty rather than null,
 * though the setters accept null; int properties default to 0.
 */
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //注册用户实体
    public class RegMemberInfo
    {
        /// <summary>
        /// The conversion never sets birthday, department or idno, so they stay empty after it.
        /// </summary>
        private string _birthday = string.Empty;
        public string birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }

        private string _department = string.Empty;
        public string department
        {
            get { return _department; }
            set { _department = value; }
        }

        private string _email = string.Empty;
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }

        private string _erp_account = string.Empty;
        public string erp_account
        {
            get { return _erp_account; }
            set { _erp_account = value; }
        }

        /// <summary>
        /// Stays 0 when the conversion cannot parse the source Sex.
        /// </summary>
        public int gender { get; set; }

        private string _idno = string.Empty;
        public string idno
        {
            get { return _idno; }
            set { _idno = value; }
        }

        private string _mid = string.Empty;
        public string mid
        {
            get { return _mid; }
            set { _mid = value; }
        }

        private string _name = string.Empty;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _phone = string.Empty;
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        /// <summary>
        /// Keeps its empty default when the source ApplicationGroup is null or empty.
        /// </summary>
        private string _prod_group = string.Empty;
        public string prod_group
        {
            get { return _prod_group; }
            set { _prod_group = value; }
        }

        public int status { get; set; }

        /// <summary>
        /// Not set by the conversion, so it stays 0 there.
        /// </summary>
        public int is_delete { get; set; }

        public int uid { get; set; }

        /// <summary>
        /// 是否关闭离职/休假成员能备选社区成员
        /// </summary>
        public int is_remove_network { get; set; }
    }
}
