/*
 * Holds the settings for creating or removing a website or virtual directory and builds them from
 * command-line arguments. Parse reads the arguments in order. An argument containing "/?" stops
 * parsing and sets NeedHelp, and "/q" and "/r" set Quiet and Remove. Every other argument is read
 * as a key=value pair with a lowercased key; unknown keys and malformed pairs are ignored.
 * HelpString returns the localized usage text, and PEType falls back lazily to the operating
 * system's bitness when it was never set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Install.Core
{
    public class SiteModel
    {
        private string publishChannel;
        /// <summary>
        /// Nullable so that "not set" can be told apart from an explicit X86 or X64; the PEType
        /// getter fills it on first read.
        /// </summary>
        private PETypeEnum? peType;
        /// <summary>
        /// Every new model starts with NetworkService as the application pool identity, and Parse
        /// never changes it.
        /// </summary>
        public SiteModel()
        {
            this.AppPoolIdentityType = AppPoolIdentityType.NetworkService;
        }
        /// <summary>
        /// Starts from a fresh model and applies each argument in turn, so a repeated key keeps its
        /// last value; for example, site=A site=B gives SiteName B. A null array or null element
        /// throws.
        /// </summary>
        public static SiteModel Parse(string[] args)
        {
            SiteModel vdInstall = new SiteModel();
            foreach (var arg in args)
            {
                // Matched anywhere inside an argument, so even a value containing "/?" turns on
                // help. Values set by earlier arguments are kept.
                if (arg.Contains("/?"))
                {
                    vdInstall.NeedHelp = true;
                    // break instead of continue, so arguments after the help switch are never
                    // read.
                    break;
                }
                #region 无参数
                // Matched only as a whole argument, so a value containing "/q" or "/r" (for
                // example a path value) is still parsed as a key=value pair.
                if (arg.Trim().ToLower() == "/q")
                {
                    vdInstall.Quiet = true;
                    continue;
                }
                if (arg.Trim().ToLower() == "/r")
                {
                    vdInstall.Remove = true;
                    continue;
                }
                #endregion
                #region 有参数的部分
                string[] keyValue = arg.Split(new char[] { '=' });
                // An argument with more than one '=' splits into three or more parts and is
                // skipped, so values cannot contain '='. An empty value such as port= is skipped
                // as well.
                if (keyValue.Count() != 2 || string.IsNullOrEmpty(keyValue[1]))
                {
                    continue;
                }
                // Keys are lowercased but not trimmed, so Mode=site matches while " mode=site"
                // with a leading space does not.
                if (keyValue[0].ToLower() == "mode")
                {
                    // Values are lowercased but not trimmed; any value other than site or vd
                    // leaves Mode unchanged.
                    if (keyValue[1].ToLower() == "site")
                        vdInstall.Mode = SiteMode.Website;
                    else if (keyValue[1].ToLower() == "vd")
                        vdInstall.Mode = SiteMode.VirtualDirectory;
                    continue;
                }
                // The path is stored exactly as given, case included; only keys and choice values
                // are lowercased.
                if (keyValue[0].ToLower() == "path")
                {
                    vdInstall.LocalPath = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "hostsite")
                {
                    vdInstall.HostWebsite = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "vd")
                {
                    vdInstall.VDName = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "site")
                {
                    vdInstall.SiteName = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "pbmode")
                {
                    vdInstall.PublishMode = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "pbchannel")
                {
                    vdInstall.PublishChannel = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "user")
                {
                    vdInstall.RunUser = keyValue[1];
                    continue;
                }
                if (keyValue[0].ToLower() == "pwd")
                {
                    vdInstall.RunUserPwd = keyValue[1];
                    continue;
                }
                // Only x86 and x64, in any case, are accepted. Anything else leaves PEType unset,
                // so its getter later falls back to the OS bitness.
                if (keyValue[0].ToLower() == "pe")
                {
                    if (keyValue[1].ToLower() == "x86")
                        vdInstall.PEType = PETypeEnum.X86;
                    else if (keyValue[1].ToLower() == "x64")
                        vdInstall.PEType = PETypeEnum.X64;
                    continue;
                }
                // Unlike other keys, a bad port is fatal. Non-numeric text, 0, negatives and
                // values above 65535 all throw ApplicationException with a localized message, so
                // port=70000 and port=abc both abort parsing.
                if (keyValue[0].ToLower() == "port")
                {
                    int p=0;
                    if (int.TryParse(keyValue[1], out p))
                    {
                        if (p <= 0 || p > 65535)
                        {
                            throw new ApplicationException(ResManager.LoadKDString("端口必须为1-65535的整数", "002578030022702", SubSystemType.INSTALL));
                        }
                        vdInstall.Port = p;
                    }
                    else
                    {
                        throw new ApplicationException( ResManager.LoadKDString("端口必须为1-65535的整数", "002578030022702", SubSystemType.INSTALL));
                    }
                    continue;
                }
                // This is the only value trimmed before matching. Values other than business,
                // managercenter and tools leave Kind unchanged.
                if (keyValue[0].ToLower() == "kind")
                {
                    switch (keyValue[1].Trim().ToLower())
                    {
                        case "business":
                            vdInstall.Kind = SiteKind.Business;
                            break;
                        case "managercenter":
                            vdInstall.Kind = SiteKind.ManagerCenter;
                            break;
                        case "tools":
                            vdInstall.Kind = SiteKind.Tools;
                            break;
                        default:
                            break;
                    }
                    continue;
                }
                // Matches Address= as written in the help text, because keys are lowercased before
                // comparison.
                if (keyValue[0].ToLower() == "address")
                {
                    vdInstall.Address = keyValue[1];
                    continue;
                }
                #endregion
            }
            // Settings that never appeared keep their defaults and are not checked against Mode.
            // HttpsPort, IsPreload and Url are never set here, and NeedHelp, Kind and Quiet have
            // private setters, so only Parse can set those three.
            return vdInstall;
        }
        /// <summary>
        /// 需要帮助
        /// </summary>
        public bool NeedHelp { get; private set; }
        /// <summary>
        /// 安装的模式
        /// </summary>
        public SiteMode Mode { get; set; }
        /// <summary>
        /// 本地程序路径
        /// </summary>
        public string LocalPath { get; set; }
        /// <summary>
        /// 虚拟目录宿主站点
        /// </summary>
        public string HostWebsite { get; set; }
        /// <summary>
        /// 虚拟目录名称
        /// </summary>
        public string VDName { get; set; }
        /// <summary>
        /// 站点安装时的名称
        /// </summary>
        public string SiteName { get; set; }
        /// <summary>
        /// 是否预加载
        /// </summary>
        public bool IsPreload { get; set; }
        /// <summary>
        /// HTTPS端口
        /// </summary>
        public int HttpsPort { get; set; }
        /// <summary>
        /// HTTP端口
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// 发布方案
        /// </summary>
        public string PublishMode { get; set; }
        /// <summary>
        /// 发布通道。为web，PC
        /// </summary>
        public string PublishChannel
        {
            get { return publishChannel; }
            set { publishChannel = value; }
        }
        /// <summary>
        /// 运行站点的工作进程的用户
        /// </summary>
        public string RunUser { get; set; }
        /// <summary>
        /// 用户的密码
        /// </summary>
        public string RunUserPwd { get; set; }
        /// <summary>
        /// 站点要运行在X86还是X64中
        /// </summary>
        public PETypeEnum PEType
        {
            // When no value was set, the first read resolves X64 on a 64-bit OS and X86 otherwise.
            // The result is stored, so a later Clone copies the resolved value.
            get
            {
                if (peType == null)
                    peType = Environment.Is64BitOperatingSystem ? PETypeEnum.X64 : PETypeEnum.X86;
                return peType.Value;
            }
            set { peType = value; }
        }
        /// <summary>
        /// 站点类型
        /// </summary>
        public SiteKind Kind { get; private set; }
        /// <summary>
        /// 静默安装
        /// </summary>
        public bool Quiet { get; private set; }
        /// <summary>
        /// 机器或站点的地址，用于关联动态库地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 应用池用户类型
        /// </summary>
        public AppPoolIdentityType AppPoolIdentityType { get; set; }
        /// <summary>
        /// 管理中心站点的地址
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// Builds the usage text one localized line at a time, joined with CRLF. The setter below
        /// is empty, so assignments have no effect.
        /// </summary>
        public string HelpString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ResManager.LoadKDString("参数用法", "002578030022703", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("获取帮助：/?", "002578030022704", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("静默安装：/q", "002578030022705", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("删除：/r", "002578030022706", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("[kind=类型] [Address=IP/域名/机器名]", "002578030022707", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("创建站点：<mode=site> [site=站点名称] [port=端口] [path=站点目录名]", "002578030022708", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("创建虚拟目录：<mode=vd> [vd=虚拟目录名称] [hostiste=宿主站点地址/名称] [path=虚拟目录本地文件夹]", "002578030022709", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("备注：\r\n类型的值可为：All/Business/ManagerCenter/Tools；默认为All。", "002578030022710", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("hostiste 参数在IIS6和IIS7中格式不一样，IIS6为IIS://server/w3svc/1；IIS7直接取站点名即可", "002578030022711", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("站点PE类型,<PE=X86> PE=X86表示目标站点运行在32位的版，PE=X64表示目标站点运行在64位机器上，默认与操作系统一致，因为在X64系统上可能兼容运行X86程序，所以有此选项,在X86的机器上设置此项将无效", "002578030022712", SubSystemType.INSTALL));
                sb.Append("\r\n");
                sb.Append(ResManager.LoadKDString("删除：删除AlleTra默认创建的所有站点和虚拟目录", "002578030022713", SubSystemType.INSTALL));
                return sb.ToString();
            }
            set
            {
            }
        }
        /// <summary>
        /// 卸载
        /// </summary>
        public bool Remove { get; set; }

        /// <summary>
        /// 浅拷贝
        /// </summary>
        /// <returns></returns>
        public SiteModel Clone()
        {
            SiteModel vdInstall = new SiteModel();
            // MemberwiseClone copies every field. All of them are value types or immutable
            // strings, so the copy can be edited without affecting the original.
            vdInstall = (SiteModel)this.MemberwiseClone();
            return vdInstall;
        }

        private static string GetFirstIP()
        {
            Dictionary<string, string> vdIPList = GetIPList();
            if (vdIPList.Count>0)
            {
                return vdIPList.First().Key;
            }
            return "localhost";
        }

        private static Dictionary<string, string> GetIPList()
        {
            //获取主机对象
            IPHostEntry vdIpHostEntry = Dns.GetHostEntry(Environment.MachineName);
            Dictionary<string, string> vdReturn = new Dictionary<string, string>();
            foreach (IPAddress var in vdIpHostEntry.AddressList.OrderBy(t => t.AddressFamily))
            {
                if (var.IsIPv6SiteLocal)
                {
                    continue;
                }
                if (((object)var.AddressFamily).ToString() == ((object)ProtocolFamily.InterNetworkV6).ToString())
                {
                    vdReturn.Add(string.Format("[{0}]", var), string.Format("[{0}]", var));
                    continue;
                }
                vdReturn.Add(string.Format("{0}", var), string.Format("{0}", var));
            }
            return vdReturn;
        }


    }

}
