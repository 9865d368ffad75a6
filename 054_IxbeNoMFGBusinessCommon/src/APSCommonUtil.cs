/*
 * Opens the APS client from a form view, calls SOAP web services through a proxy compiled at run
 * time, and packages an APS program folder for deployment. Starting the client runs from StartAps
 * to GetStrUrl, which may rebuild the configured address from the host and port of the incoming
 * request. GetOpenParam then fills a JSON template, and the view receives the result as an
 * openUrlWindow action. Deployment runs through OneKeyDeployAPS, which stores its arguments in
 * static fields and scans the input folder into fileKeyValue. It then writes a .manifest XML
 * listing each file and copies every file to the output folder with a .deploy suffix.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Web;
using System.Web.Services.Description;
using System.Xml;

namespace IxbeNo.MFG.BusinessCommon
{
    public static class APSCommonUtil
    {
        #region 启动APS
        /// <summary>
        /// 启动APS
        /// </summary>
        public static void StartAps(IDynamicFormView view, HttpContext httpCtx, string sessionId, string appPath, string appName, string permission, string orgId, string deptId)
        {
            // The template is a one-element JSON array whose {Name} tokens GetOpenParam replaces;
            // the filled object carries url, title and urltitle to the openUrlWindow action.
            string strParam = @"[{""url"":""{Url}?SessionId={SessionId}&AcctID={AcctID}&Permission={Permission}&OrgId={OrgId}&DeptId={DeptId}&UserName={UserName}&LocaleId={LocaleId}&ExeType={ExeType}&LoginUrl={LoginUrl}&LoginParam={LoginParam}"",""title"":""{Title}"",""urltitle"":""{UrlTitle}""}]";
            string strStartPath = GetStrUrl(appPath, httpCtx);
            // Title and URL title are both the application name, and the client type is fixed to
            // WPFRUNTIME.
            strParam = GetOpenParam(view.Context, sessionId, strParam, strStartPath, "WPFRUNTIME", appName, appName, permission, orgId, deptId);
            
            // The text is parsed as JSON only after every replacement, so the inserted values end
            // up inside the JSON string literals.
            JSONArray array = KDObjectConverter.DeserializeObject<JSONArray>(strParam);
            view.AddAction("openUrlWindow", array);
        }
        
        /// <summary>
        /// Picks the start address from the IsRedirectClient setting: blank lets the request host
        /// decide, true always rebuilds from the request host, and false returns path untouched. A
        /// value other than true or false makes bool.Parse throw, and cScheme is passed on to
        /// ConvertToRequestUrl.
        /// </summary>
        private static string GetStrUrl(string path, HttpContext httpCtx, bool? cScheme = null)
        {
            // The rebuild reads the request URL, so a missing context is rejected before any
            // config lookup.
            if (httpCtx == null)
            {
                throw new Exception("System.Web.HttpContext.Current Is Null!");
            }

            string configVal = CommonUtil.GetTypeKeyConfig("IsRedirectClient");
            if (string.IsNullOrWhiteSpace(configVal))
            {
                bool isNeedReplace = CheckNeedReplace(httpCtx.Request.Url.Host);
                return ConvertToRequestUrl(httpCtx, path, isNeedReplace, cScheme);
            }
            else if (bool.Parse(configVal))
            {
                return ConvertToRequestUrl(httpCtx, path, true, cScheme);
            }
            else
            {
                return path;
            }
        }
        
        private static bool CheckNeedReplace(string host)
        {
            string configVal = CommonUtil.GetTypeKeyConfig("IsRedirectClient");
            if (!string.IsNullOrWhiteSpace(configVal))
            {
                return bool.Parse(configVal);
            }

            bool isNeedReplace = false;
            System.Net.IPAddress ipAdd;
            if (System.Net.IPAddress.TryParse(host, out ipAdd))
            {
                if (ipAdd.AddressFamily == AddressFamily.InterNetwork && !IsPrivateIP(ipAdd.Address))
                {
                    isNeedReplace = true;
                }
            }
            else if (host.IndexOf(".") > 0)
            {
                isNeedReplace = true;
            }

            return isNeedReplace;
        }

        /// <summary>
        /// The values are IPAddress.Address longs, which hold the bytes in network order. The
        /// bounds are built the same way, and both sides are put in octet order before comparing.
        /// </summary>
        private static bool IsPrivateIP(long ipVal)
        {
            // If the IP address is in a private address space, then the address falls into the dotted-quad address ranges shown in the following table.
            // 10.0.0.0 through 10.255.255.255 10/8 prefix
            // 172.16.0.0 through 172.31.255.255 172.16/12 prefix
            // 192.168.0.0 through 192.168.255.255 192.168/16 prefix
            long[] startIpArr = new long[] { System.Net.IPAddress.Parse("10.0.0.0").Address, System.Net.IPAddress.Parse("172.16.0.0").Address, System.Net.IPAddress.Parse("192.168.0.0").Address };
            long[] endIpArr = new long[] {
                System.Net.IPAddress.Parse("10.255.255.255").Address, 
                System.Net.IPAddress.Parse("172.31.255.255").Address,
                System.Net.IPAddress.Parse("192.168.255.255").Address
            };

            bool isPrivateIp = false;
            // Tests 192.168/16, then 172.16/12, then 10/8, and the first match ends the loop.
            for (int i = startIpArr.Length - 1; i >= 0; i--)
            {
                if (ToOctetOrder(ipVal) >= ToOctetOrder(startIpArr[i]) && ToOctetOrder(ipVal) <= ToOctetOrder(endIpArr[i]))
                {
                    isPrivateIp = true;
                    break;
                }
            }

            return isPrivateIp;
        }

        private static long ToOctetOrder(long v)
        {
            return ((v & 0xFF) << 24) | (((v >> 8) & 0xFF) << 16) | (((v >> 16) & 0xFF) << 8) | ((v >> 24) & 0xFF);
        }

        /// <summary>
        /// Keeps the path and query of url but takes host and port from the incoming request.
        /// Without force, it rebuilds only when CheckNeedReplace accepts the request host and
        /// otherwise returns url unchanged. url must be absolute, or the Uri constructor throws.
        /// </summary>
        private static string ConvertToRequestUrl(HttpContext httpCtx, string url, bool force = false, bool? cScheme = null)
        {
            var reqUri = httpCtx.Request.Url;
            if (force || CheckNeedReplace(reqUri.Host))
            {
                Uri u = new Uri(url);
                // A alletra: URL keeps its own scheme unless cScheme says otherwise. Any other
                // scheme takes the scheme of the incoming request.
                bool schemeHttp = cScheme != null ? cScheme.Value : (!u.Scheme.Equals("alletra", StringComparison.OrdinalIgnoreCase));
                // The port is left out only for an http request on its default port, so an https
                // request on 443 still gets :443.
                string port = !(reqUri.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase) && reqUri.IsDefaultPort) ? $":{reqUri.Port}" : "";
                return $"{(schemeHttp ? reqUri.Scheme : u.Scheme)}://{reqUri.Host}{port}{u.PathAndQuery}";
            }
            return url;
        }

        /// <summary>
        /// 返回支持数据中心的TenantId参数 含“&”
        /// </summary>
        /// <returns></returns>
        private static string GetDataCenterTenantidParams(Context ctx)
        {
            string dtpStr = "";
            // Any failure of the lookup, including a null context, is swallowed and yields an
            // empty string, so the result can be appended unconditionally.
            try
            {
                IDataCenterInfo dataCenterInfo = DataCenterService.GetBusinessDataCenterInfo(ctx.DBId);
                if (dataCenterInfo != null && !string.IsNullOrEmpty(dataCenterInfo.TenantId))
                {
                    dtpStr = string.Format("&tenantid={0}", dataCenterInfo.TenantId);
                }
            }
            catch
            {
                dtpStr = "";
            }
            return dtpStr;
        }

        private static string GetOpenParam(Context ctx, string sessionId, string strParam, string strStartPath, string exeType,
            string title, string urlTitle, string permission, string orgId, string deptId)
        {
            // Fills the template by plain string replacement, and values are inserted verbatim
            // without URL or JSON escaping.
            string Result = strParam;

            Result = Result.Replace("{Url}", strStartPath);

            // A blank or whitespace sessionId becomes a new GUID in N format, which is 32 hex
            // digits without dashes.
            Result = ObjectUtils.IsNullOrEmptyOrWhiteSpace(sessionId)
                         ? Result.Replace("{SessionId}", Guid.NewGuid().ToString("N"))
                         : Result.Replace("{SessionId}", sessionId);

            // AcctID
            Result = Result.Replace("{AcctID}", ctx.DBId);

            Result = Result.Replace("{Permission}", permission);
            Result = Result.Replace("{OrgId}", orgId.ToString());
            Result = Result.Replace("{DeptId}", deptId.ToString());
            Result = Result.Replace("{UserName}", ctx.UserName);
            // LocaleId carries the numeric LCID of the user's culture, not a culture name.
            Result = Result.Replace("{LocaleId}", ctx.UserLocale.LCID.ToString());
            Result = Result.Replace("{ExeType}", exeType);
            string loginUrl = string.Empty;
            // LoginUrl and LoginParam are both filled with empty text.
            Result = Result.Replace("{LoginUrl}", loginUrl);
            Result = Result.Replace("{Title}", title);
            Result = Result.Replace("{UrlTitle}", urlTitle);
            string loginParam = string.Empty;
            Result = Result.Replace("{LoginParam}", loginParam);
            return Result;
        }
        #endregion
        /// <summary>
        /// Calls methodName on a SOAP service known only by its address. It downloads the WSDL,
        /// generates a C# proxy into nameSpace, compiles it in memory and invokes the method by
        /// reflection on a new proxy instance. Blank arguments return a localized message string
        /// instead of throwing, so callers must tell that apart from a real result. Every call
        /// downloads and compiles again.
        /// </summary>
        public static object InvokeWebService(string url, string nameSpace, string className, string methodName, object[] args = null)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(url) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(nameSpace)
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(className) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(methodName))
            { 
                return ResManager.LoadKDString("参数不正确！", "015065000020332", SubSystemType.MFG);
            }
            try
            {
                //获取WSDL 
                var wc = new System.Net.WebClient();
                // url must be the bare endpoint, because ?WSDL is appended directly.
                Stream stream = wc.OpenRead(url + "?WSDL");

                ServiceDescription sd = ServiceDescription.Read(stream);
                var sdi = new ServiceDescriptionImporter();
                sdi.AddServiceDescription(sd, "", "");

                //生成客户端代理类代码
                var cn = new CodeNamespace(nameSpace);
                //生成客户端代理类代码 
                CodeCompileUnit ccu = new CodeCompileUnit();
                ccu.Namespaces.Add(cn);
                // Import writes the proxy classes into cn, which is the namespace later searched
                // for className.
                sdi.Import(cn, ccu);
                CodeDomProvider icc = CodeDomProvider.CreateProvider("CSharp");

                //设定编译参数 
                var cplist = new CompilerParameters();
                cplist.GenerateExecutable = false;
                // The proxy exists only in memory and is compiled against the four framework
                // assemblies listed below.
                cplist.GenerateInMemory = true;
                cplist.ReferencedAssemblies.Add("System.dll");
                cplist.ReferencedAssemblies.Add("System.XML.dll");
                cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
                cplist.ReferencedAssemblies.Add("System.Data.dll");

                //编译代理类 
                var cr = icc.CompileAssemblyFromDom(cplist, ccu);
                // Compiler errors are joined into one message, one per line; the catch below
                // rethrows it with that same message.
                if (cr.Errors.HasErrors)
                {
                    var sb = new System.Text.StringBuilder();
                    foreach (CompilerError ce in cr.Errors)
                    {
                        sb.Append(ce.ToString());
                        sb.Append(System.Environment.NewLine);
                    }
                    throw new Exception(sb.ToString());
                }

                //生成代理实例，并调用方法 
                Assembly assembly = cr.CompiledAssembly;
                // The type lookup ignores case and throws if className is not in the generated
                // namespace. GetMethod matches the exact public name and throws
                // AmbiguousMatchException when that name is overloaded.
                Type t = assembly.GetType(nameSpace + "." + className, true, true);
                object srvObj = Activator.CreateInstance(t);
                MethodInfo mi = t.GetMethod(methodName);
                // args must match the proxy method's parameters in count and type, and null stands
                // for no parameters.
                return mi.Invoke(srvObj, args);
            }
            catch (Exception ex)
            {
                // Reflection wraps an exception from the service call in
                // TargetInvocationException, so one level is unwrapped to surface the service's
                // own message. The original stack trace survives only as the message of the new
                // inner exception.
                Exception inner = ex.InnerException ?? ex;
                throw new Exception(inner.Message, new Exception(inner.StackTrace));
            }
        }

        #region 一键部署

        /// <summary>
        /// These static fields hold the deployment state shared by the helpers below, and
        /// OneKeyDeployAPS sets all five before any helper reads them.
        /// </summary>
        static string PATHIN = string.Empty;
        static string PATHOUT = string.Empty;
        static string MANIFESTFILE = string.Empty;
        static string EXEAPP = string.Empty;
        static string SUBPATH = string.Empty;

        //第一个string是.deploy文件名，包含相对路径，并更换“\\”为“/”
        //第二个string是相对路径加文件名，保持与源文件一致
        static Dictionary<string, string> fileKeyValue = null;
        /// <summary>
        /// 一键部署APS
        /// </summary>
        /// <param name="pathIn"></param>
        /// <param name="pathOut"></param>
        /// <param name="manifestFile"></param>
        /// <param name="exeApp"></param>
        /// <param name="subPath"></param>
        public static OperateResult OneKeyDeployAPS(string pathIn, string pathOut, string manifestFile, string exeApp, string subPath)
        {
            // A new map is created on each call, so entries from an earlier deployment cannot
            // reach this manifest.
            fileKeyValue = new Dictionary<string, string>();
            OperateResult result = new OperateResult();
            try
            { 
                PATHIN = pathIn;
                PATHOUT = pathOut;
                MANIFESTFILE = manifestFile;
                EXEAPP = exeApp;
                SUBPATH = subPath;
                // 构建 路径 下的 文件
                DirectoryInfo diRoot = new DirectoryInfo(pathIn);
                // 读取、获取 路径文件 的文件路径
                GetFilesDic(diRoot);
                // A tree with no files, even if it has empty folders, stops here before any
                // manifest or output folder is created.
                if (fileKeyValue.Count == 0)
                {
                    result.SuccessStatus = false;
                    result.Message = ResManager.LoadKDString("APS程序包路径下不存在文件！", "015065000020333", SubSystemType.MFG);
                    return result;
                }
                // The manifest is written first because it also creates PATHOUT, which MoveFiles
                // needs when it copies root-level files straight into it.
                CreateXMLDocument();
                // 拷贝文件
                MoveFiles(diRoot);
                result.SuccessStatus = true;
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing input folder, becomes a failed result carrying
                // its message instead of propagating.
                result.Message = ex.Message;
                result.SuccessStatus = false;
                return result;
            }
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="rootFolder"></param>
        private static void GetFilesDic(DirectoryInfo rootFolder)
        {
            // Walks the tree depth first, files before subfolders, adding one entry per file.
            // Example: with PATHIN D:\pkg, the file D:\pkg\bin\a.dll gives key bin/a.dll.deploy
            // and value bin\a.dll, while D:\pkg\x.exe gives x.exe.deploy and x.exe.
            string pathAndFileName;
            foreach (var item in rootFolder.GetFiles())
            {
                pathAndFileName = GetRealtivePath(item.DirectoryName);

                fileKeyValue.Add((pathAndFileName.Equals(string.Empty) ? string.Empty : pathAndFileName.Replace("\\", "/") + "/") + item.Name + ".deploy",
                    (pathAndFileName.Equals(string.Empty) ? string.Empty : pathAndFileName + "\\") + item.Name);
            }
            foreach (var item in rootFolder.GetDirectories())
            {
                GetFilesDic(item);
            }
        }
        /// <summary>
        /// 获得基于 PATHIN 的相对路径
        /// </summary>
        /// <param name="currPath"></param>
        /// <returns></returns>
        private static string GetRealtivePath(string currPath)
        {
            // Assumes currPath starts with PATHIN. Different casing or form of PATHIN shifts or
            // breaks the cut.
            var path = currPath.Substring(PATHIN.TrimEnd('\\').Length);
            // Example: PATHIN D:\pkg\ trims to D:\pkg, length 6, so D:\pkg\bin yields \bin and
            // then bin, and D:\pkg itself yields an empty string meaning the root.
            if (path.StartsWith(@"\"))
            {
                return path.Substring(1);
            }
            return path;

        }
        /// <summary>
        /// 创建文件
        /// </summary>
        private static void CreateXMLDocument()
        {
            // Builds a Project document whose first children are fixed build properties, followed
            // by an ItemGroup with one Item per fileKeyValue entry.
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<Project></Project>");
            XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", null, null);
            xmldecl.Encoding = "utf-8";
            XmlElement root = xmldoc.DocumentElement;
            xmldoc.InsertBefore(xmldecl, root);
            XmlElement xmls = xmldoc.DocumentElement;
            xmls.InnerText = "";

            #region 组织参数
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // MANIFESTFILE is the base name of the .manifest and .kdm outputs and also the
            // publisher, suite and product name.
            dic.Add("ManifestFile", MANIFESTFILE + ".manifest");
            dic.Add("IconFile", "AlleTraClient.ico");
            dic.Add("ExeApp", EXEAPP);
            dic.Add("SubPath", SUBPATH);
            dic.Add("IsPatch", "false");
            dic.Add("IsCreateMenu", "false");
            dic.Add("ExtType", "WPFRUNTIME");
            dic.Add("OutputAssemblyFile", MANIFESTFILE + ".kdm");
            dic.Add("DelayUpgrade", "false");
            dic.Add("Publisher", MANIFESTFILE);
            dic.Add("SuiteName", MANIFESTFILE);
            dic.Add("Product", MANIFESTFILE);

            foreach (var item in dic.Keys)
            {
                CreateNewNode(xmldoc, xmls, item, dic[item]);
            }
            #endregion

            #region 文件
            XmlElement xmlGroup = xmldoc.CreateElement("ItemGroup");
            xmls.AppendChild(xmlGroup);
            XmlElement xmlItem;
            foreach (var item in fileKeyValue.Keys)
            {
                xmlItem = xmldoc.CreateElement("Item");
                // Include is the forward-slash key ending in .deploy, and TargetPath is the
                // backslash relative path of the source file.
                xmlItem.SetAttribute("Include", item);
                xmlGroup.AppendChild(xmlItem);
                dic = new Dictionary<string, string>();
                dic.Add("TargetPath", fileKeyValue[item]);
                // HashCode is a new random GUID for each item and is not computed from file
                // content; ModifyDate is the current local time written with a fixed +08:00
                // suffix.
                dic.Add("HashCode", Guid.NewGuid().ToString("N").ToUpper());
                dic.Add("ModifyDate", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffffff+08:00"));
                dic.Add("IsRegisterSelf", "false");
                foreach (var itemDic in dic.Keys)
                {
                    CreateNewNode(xmldoc, xmlItem, itemDic, dic[itemDic]);
                }
            }
            #endregion
            if (!Directory.Exists(PATHOUT))
            {
                Directory.CreateDirectory(PATHOUT);
            }
            // The file is saved as PATHOUT, a backslash and MANIFESTFILE.manifest, replacing any
            // existing file.
            xmldoc.Save(PATHOUT + "\\" + MANIFESTFILE + ".manifest");

        }
        /// <summary>
        /// 创建节点
        /// </summary>
        /// <param name="xmlDoc">Document</param>
        /// <param name="xmlEle">父节点</param>
        /// <param name="nodeKey">节点名</param>
        /// <param name="nodeValue">节点值</param>
        private static void CreateNewNode(XmlDocument xmlDoc, XmlElement xmlEle, string nodeKey, string nodeValue)
        {
            // nodeKey must be a valid XML name or CreateElement throws, while InnerText escapes
            // the value.
            XmlElement tmp = xmlDoc.CreateElement(nodeKey);
            tmp.InnerText = nodeValue;
            xmlEle.AppendChild(tmp);
        }
        /// <summary>
        /// 迁移文件
        /// </summary>
        /// <param name="rootFolder"></param>
        private static void MoveFiles(DirectoryInfo rootFolder)
        {
            string realtivePath;
            // Mirrors the input tree under PATHOUT, appending .deploy to each file name and
            // overwriting existing targets, in the same walk order as GetFilesDic.
            foreach (var item in rootFolder.GetFiles())
            {
                realtivePath = GetRealtivePath(item.DirectoryName);

                if (realtivePath.Equals(string.Empty))
                {
                    // Root files are copied directly into PATHOUT, which CreateXMLDocument has
                    // already created.
                    File.Copy(item.FullName, PATHOUT + "\\" + item.Name + ".deploy", true);
                }
                else if (Directory.Exists(PATHOUT + "\\" + realtivePath))
                {
                    File.Copy(item.FullName, PATHOUT + "\\" + realtivePath + "\\" + item.Name + ".deploy", true);
                }
                else
                {
                    Directory.CreateDirectory(PATHOUT + "\\" + realtivePath); //构建APS的文件路径
                    File.Copy(item.FullName, PATHOUT + "\\" + realtivePath + "\\" + item.Name + ".deploy", true);
                }
            }
            foreach (var item in rootFolder.GetDirectories())
            {
                MoveFiles(item);
            }
        }
        #endregion
    }
}
