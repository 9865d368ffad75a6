/*
 * Carries the settings of one data connection as simple properties: its name, company and
 * account-set numbers, user name, the company and user passwords, and the creator ID.
 * Serialization writes all seven fields under their own field names, and the serialization
 * constructor reads the same names back. Renaming a field means changing both places together.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// 数据连接
    /// </summary>
    [Serializable]
    public class EKDDsn : ISerializable
    {
        private string mFName;
        private string mFCompanyNumber;
        private string mFAcctNumber;
        private string mFUserName;
        private string mFCompanyPwd;
        private string mFUserPwd;
        /// <summary>
        /// The creator ID here is an int rather than a long, and it is read with GetInt32 to match
        /// how it is written.
        /// </summary>
        private int mFCreaterID;

        public EKDDsn() { }
        /// <summary>
        /// 创建人
        /// </summary>
        public int FCreaterID
        {
            get { return mFCreaterID; }
            set { mFCreaterID = value; }
        }

        /// <summary>
        /// 用户密码
        /// </summary>
        public string FUserPwd
        {
            get { return mFUserPwd; }
            set { mFUserPwd = value; }
        }

        /// <summary>
        /// 登录公司的口令
        /// </summary>
        public string FCompanyPwd
        {
            get { return mFCompanyPwd; }
            set { mFCompanyPwd = value; }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string FUserName
        {
            get { return mFUserName; }
            set { mFUserName = value; }
        }

        /// <summary>
        /// 登录帐套的Number
        /// </summary>
        public string FAcctNumber
        {
            get { return mFAcctNumber; }
            set { mFAcctNumber = value; }
        }

        /// <summary>
        /// 登录公司的Number
        /// </summary>
        public string FCompanyNumber
        {
            get { return mFCompanyNumber; }
            set { mFCompanyNumber = value; }
        }

        /// <summary>
        /// 数据连接的名称
        /// </summary>
        public string FName
        {
            get { return mFName; }
            set { mFName = value; }
        }

        /// <summary>
        /// 序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EKDDsn(SerializationInfo info, StreamingContext context)
        {
            // Every key is required: GetString and GetInt32 throw a SerializationException when a
            // stream lacks any of these names.
            mFName = info.GetString("mFName");
            mFCompanyNumber = info.GetString("mFCompanyNumber");
            mFAcctNumber = info.GetString("mFAcctNumber");
            mFUserName = info.GetString("mFUserName");
            mFCompanyPwd = info.GetString("mFCompanyPwd");
            mFUserPwd = info.GetString("mFUserPwd");
            mFCreaterID = info.GetInt32("mFCreaterID");

            return;
        }
        /// <summary>
        /// 序列化函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Null strings may be written here, and GetString in the constructor returns them as
            // null again.
            info.AddValue("mFName", this.mFName);
            info.AddValue("mFCompanyNumber", this.mFCompanyNumber);
            info.AddValue("mFAcctNumber", this.mFAcctNumber);
            info.AddValue("mFUserName", this.mFUserName);
            info.AddValue("mFCompanyPwd", this.mFCompanyPwd);
            info.AddValue("mFUserPwd", this.mFUserPwd);
            info.AddValue("mFCreaterID", this.mFCreaterID);

            return;
        }
    }

}
