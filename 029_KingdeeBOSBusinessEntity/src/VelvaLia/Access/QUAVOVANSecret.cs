using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.VelvaLia.Access
{
    /// <summary>
    /// 群访问凭证
    /// </summary>
    public class QUAVOVANSecret
    {
        /// <summary>
        /// 读权限
        /// </summary>
        public const string ReadOnly = "groupsecret_resource_openimport_r";
        /// <summary>
        /// 读写权限
        /// </summary>
        public const string ReadAndWrite = "groupsecret_resource_openimport_rw";
        /// <summary>
        /// 考勤签到
        /// </summary>
        public const string SingIn = "groupsecret_resource_attendance";
        /// <summary>
        /// 云工时
        /// </summary>
        public const string TimeHelp = "cloudwork_newwork";
        /// <summary>
        /// 文件上传
        /// </summary>
        public const string FileUpLoad = "groupsecret_resource_docrest";
        /// <summary>
        /// 视屏会议
        /// </summary>
        public const string Meeting = "groupsecret_media_billing_boot";
        /// <summary>
        /// app唤醒
        /// </summary>
        public const string LinkApp = "groupsecret_resource_linkapp";
        /// <summary>
        /// IM推送
        /// </summary>
        public const string IGaldeRo = "groupsecret_resource_xtinterface";
        /// <summary>
        /// 群空间
        /// </summary>
        public const string Linkspace = "groupsecret_resource_open_linkspace";
        /// <summary>
        /// 单点登录
        /// </summary>
        public const string SSOInfo = "groupsecret_sso_auth";

        /// <summary>
        /// 别名
        /// </summary>
        private static readonly List<string> _alias;

        /// <summary>
        /// 参数值
        /// </summary>
        private static readonly List<string> _names;

        /// <summary>
        /// 构造
        /// </summary>
        static QUAVOVANSecret()
        {
            // The two lists are filled in the same order, so an index in Alias lines up with the
            // same index in Name; a new entry must be added to both at the same place.
            _alias = new List<string>();
            _names = new List<string>();
            _alias.Add(ReadOnly);
            _alias.Add(ReadAndWrite);
            _alias.Add(SingIn);
            _alias.Add(TimeHelp);
            _alias.Add(FileUpLoad);
            _alias.Add(Meeting);
            _alias.Add(LinkApp);
            _alias.Add(IGaldeRo);
            _alias.Add(Linkspace);
            _alias.Add(SSOInfo);

            // These names equal the QUAVOVANKeyInfo property names, for example Name[0] "ReadOnly"
            // pairs with Alias[0].
            _names.Add("ReadOnly");
            _names.Add("ReadAndWrite");
            _names.Add("SingIn");
            _names.Add("TimeHelp");
            _names.Add("FileUpLoad");
            _names.Add("Meeting");
            _names.Add("LinkApp");
            _names.Add("IGaldeRo");
            _names.Add("Linkspace");
            _names.Add("SSOInfo");


        }
        /// <summary>
        /// 别名
        /// </summary>
        public static List<string> Alias { get { return _alias; } }
        /// <summary>
        /// 参数值
        /// </summary>
        public static List<string> Name { get { return _names; } }
    }
}
