/*
 * Picks and runs document conversions for the file service. It maps a DocumentType either to a
 * swftools executable or to an IPDFConverter, runs the PDF-to-SWF executable as a child process,
 * and can hand a conversion to a local job service over TCP instead. PDF2Swf and the three message
 * handlers share two static concurrent dictionaries keyed by the destination file name without
 * extension. PDF2Swf creates the entries before starting the process, the handlers append output
 * lines to them while it runs, and PDF2Swf reads and removes them after exit. Type checks such as
 * NeedConvertToNail and GetDocumentType simply forward to DocumentTypeHelper.
 */
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Kingdee.BOS.FileConvert.Core
{
    public static class DocumentConvertHelper
    {
        /// <summary>
        /// 标准输出字典内容
        /// </summary>
        private static ConcurrentDictionary<string, StringBuilder> _dctStandOutput = new ConcurrentDictionary<string, StringBuilder>();

        /// <summary>
        /// 标准出错字典内容
        /// </summary>
        private static ConcurrentDictionary<string, StringBuilder> _dctStandError = new ConcurrentDictionary<string, StringBuilder>();

        /// <summary>
        /// 根据文档类型调用SWF转换器
        /// </summary>
        /// <param name="documentType"></param>
        /// <returns></returns>
        public static string GetSwfToolByStuffix(DocumentType documentType)
        {
            // Tools are looked up under the application base directory, e.g.
            // <base>\swftools\pdf2swf.exe.
            return GetSwfToolByStuffixBase(AppDomain.CurrentDomain.BaseDirectory, documentType);
        }

        /// <summary>
        /// 根据文档类型调用SWF转换器
        /// </summary>
        /// <param name="documentType"></param>
        /// <returns></returns>
        public static string GetSwfToolByStuffixForWebSite(DocumentType documentType)
        {
            // For the web-site host the tools sit one level down, e.g.
            // <base>\FileUpLoadServices\swftools\png2swf.exe.
            var webDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices");
            return GetSwfToolByStuffixBase(webDir, documentType);
        }

        /// <summary>
        /// 根据文档后缀调用相应的SWF转换服务
        /// </summary>
        /// <param name="path">格式要求：bin或FileUpLoadServices目录</param>
        /// <param name="documentType">文件类型</param>
        private static string GetSwfToolByStuffixBase(string path, DocumentType documentType)
        {
            // Any type without a case below, including Word, Excel, PPT and Visio, yields an empty
            // string rather than null or an exception.
            string swfToolPath = "";
            switch (documentType)
            {
                case DocumentType.PDF:
                    swfToolPath = Path.Combine(path, "swftools\\pdf2swf.exe");
                    break;
                case DocumentType.Gif:
                    swfToolPath = Path.Combine(path, "swftools\\gif2swf.exe");
                    break;
                case DocumentType.Gpdf:
                    swfToolPath = Path.Combine(path, "swftools\\gpdf2swf.exe");
                    break;
                case DocumentType.Jpeg:
                    swfToolPath = Path.Combine(path, "swftools\\jpeg2swf.exe");
                    break;
                case DocumentType.Png:
                    swfToolPath = Path.Combine(path, "swftools\\png2swf.exe");
                    break;
            }
            return swfToolPath;
        }

        /// <summary>
        /// 判断某种文件是否需要转换成SWF格式
        /// </summary>
        /// <param name="documentType">文件类型</param>
        /// <returns>是:true,否：false</returns>
        public static bool CanConvertToSwf(DocumentType documentType)
        {
            // True for the nine types listed, which is a wider set than the five that
            // GetSwfToolByStuffixBase maps to a tool.
            var flag = false;
            if (documentType == DocumentType.PDF
                || documentType == DocumentType.Word
                || documentType == DocumentType.Excel
                || documentType == DocumentType.PPT
                || documentType == DocumentType.Visio
                || documentType == DocumentType.Gif
                || documentType == DocumentType.Gpdf
                || documentType == DocumentType.Jpeg
                || documentType == DocumentType.Png)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 判断某种文件是否需要转换PDF
        /// </summary>
        /// <param name="documentType">文件类型</param>
        /// <returns>是:true,否：false</returns>
        [Obsolete("请使用 DocumentTypeHelper.NeedConvertToPreviewFile(Context ctx, DocumentType documentType) 方法。")]
        public static bool NeedConvertToPDF(DocumentType documentType)
        {
            // Passes a null context to the newer check, so the answer comes entirely from
            // DocumentTypeHelper.
            return DocumentTypeHelper.NeedConvertToPreviewFile(null, documentType);
        }

        /// <summary>
        /// 判断某种文件是否需要转的缩略图
        /// </summary>
        /// <param name="documentType">文件类型</param>
        /// <returns>是:true,否：false</returns>
        public static bool NeedConvertToNail(DocumentType documentType)
        {
            return DocumentTypeHelper.NeedConvertToNail(documentType);
        }

        /// <summary>
        /// 根据文档后缀获取文档类型
        /// </summary>
        /// <param name="suffix">文档后缀</param>
        /// <returns>文档类型：DocumentType枚举</returns>
        public static DocumentType GetDocumentType(string suffix)
        {
            return DocumentTypeHelper.GetDocumentType(suffix);
        }

        /// <summary>
        /// 获取指定文档格式的PDF转换器
        /// </summary>
        /// <param name="documentType"></param>
        /// <returns></returns>
        public static IPDFConverter GetDocumentConverter(DocumentType documentType)
        {
            // Null is returned both for types without a case, for example Gif or Png, and when a
            // constructor throws, so callers must null-check the result. The COM-backed converters
            // start their Office application in the constructor, so that is where a missing
            // installation surfaces.
            IPDFConverter converter = null;
            Logger.Info("BOS", string.Format("step5：尝试获取{0}类型的PDF转换器。", documentType), true);
            try
            {
                switch (documentType)
                {
                    case DocumentType.Excel:
                        converter = new ExecelToPDFConverter();
                        break;
                    case DocumentType.PPT:
                        converter = new PPTToPDFConverter();
                        break;
                    case DocumentType.Visio:
                        converter = new VisioToPDFConverter();
                        break;
                    case DocumentType.Word:
                    // Here Txt goes through Word; GetDocumentConverterForTxt is the variant that
                    // maps it to TxtToPDFConverter instead.
                    case DocumentType.Txt:
                        converter = new WordToPDFConverter();
                        break;
                    case DocumentType.PDF:
                        converter = new PDFToPDFConverter();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("step5：获取{0}类型的PDF转换器发生未知异常。", documentType), ex);
            }
            return converter;
        }

        /// <summary>
        /// 获取指定文档格式的PDF转换器(TXT文档使用TxtToPDFConverter)
        /// </summary>
        /// <param name="documentType"></param>
        /// <returns></returns>
        public static IPDFConverter GetDocumentConverterForTxt(DocumentType documentType)
        {
            // Identical to GetDocumentConverter except for the Txt case, with the same
            // null-on-failure rule.
            IPDFConverter converter = null;
            Logger.Info("BOS", string.Format("step5：尝试获取{0}类型的PDF转换器。", documentType), true);
            try
            {
                switch (documentType)
                {
                    case DocumentType.Excel:
                        converter = new ExecelToPDFConverter();
                        break;
                    case DocumentType.PPT:
                        converter = new PPTToPDFConverter();
                        break;
                    case DocumentType.Visio:
                        converter = new VisioToPDFConverter();
                        break;
                    case DocumentType.Word:
                        converter = new WordToPDFConverter();
                        break;
                    case DocumentType.Txt:
                        // TxtToPDFConverter copies the source file to the target path unchanged.
                        converter = new TxtToPDFConverter();
                        break;
                    case DocumentType.PDF:
                        converter = new PDFToPDFConverter();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("step5：获取{0}类型的PDF转换器发生未知异常。", documentType), ex);
            }
            return converter;
        }
        /// <summary>
        /// Pdf转换Swf（默认参数转换失败时使用配置的转换参数重试）
        /// </summary>
        /// <param name="appPath"></param>
        /// <param name="Source"></param>
        /// <param name="Des"></param>
        /// <param name="WorkingDirectory"></param>
        /// <returns></returns>
        public static bool PDF2Swf(string appPath, string Source, string Des, string WorkingDirectory)
        {
            // Receives the error text, which this overload discards; only the boolean reaches the
            // caller.
            string strErrorMsg = string.Empty;
            // Runs with the default arguments first. If the configured arguments are the same
            // string, no retry is made and the first result stands.
            // Otherwise the configured arguments are tried once more.
            return PDF2Swf(appPath, Source, Des, WorkingDirectory, out strErrorMsg, "-s flashversion=9 -f")
                || (!string.Equals(KDConfiguration.Current.SwfFileConvertArgs, "-s flashversion=9 -f")
                && PDF2Swf(appPath, Source, Des, WorkingDirectory, out strErrorMsg, KDConfiguration.Current.SwfFileConvertArgs));
        }
        /// <summary>
        /// Pdf转换Swf
        /// </summary>
        /// <param name="appPath">swfttool路径</param>
        /// <param name="Source">Pdf</param>
        /// <param name="Des">Swf文件名</param>
        /// <param name="WorkingDirectory">工作目录</param>
        /// <param name="errorMsg">错误信息，返回的错误信息</param>
        public static bool PDF2Swf(string appPath, string Source, string Des, string WorkingDirectory, out string errorMsg, string swfFileConvertArgs = "-s flashversion=9 -f")
        {
            // GetStandMsgHandler depends on this layout. Splitting it on double quotes gives " -t
            // ", Source, " -o ", Des and the trailing arguments, so index 3 is Des. Example:
            // Source C:\a\x.pdf and Des C:\a\x.swf give the key "x".
            string arg = string.Format(" -t \"{0}\" -o \"{1}\" {2}", Source, Des, swfFileConvertArgs);
            Logger.Info("BOS", string.Format("step9：进入PDF2Swf方法，方法参数是：{0}", arg), true);
            errorMsg = string.Empty;
            // An existing destination counts as success without running the tool, so an earlier
            // output at that path is reused as is.
            if (File.Exists(Des))
            {
                Logger.Info("BOS", string.Format("step9.1：目标文件已存在，不做转换。Des:{0}", Des), true);
                return true;
            }

            bool blCovertState = true;
            // Output is routed by this key alone, so the destination base name must be distinct
            // among conversions running at the same time for their messages to stay apart.
            String keyId = Path.GetFileNameWithoutExtension(Des);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyId))
            {
                // 线程安全字典插入记录，初始化二个字符串缓冲区，一个存储标准输出；一个存储标准出错。
                _dctStandOutput.AddOrUpdate(keyId, new StringBuilder(), (a, b) => b);
                _dctStandError.AddOrUpdate(keyId, new StringBuilder(), (a, b) => b);
            }
            var process = new Process();
            try
            {
                process.StartInfo.FileName = appPath;
                process.StartInfo.Arguments = arg;
                // UseShellExecute must be false for stream redirection to be allowed.
                process.StartInfo.UseShellExecute = false;

                // 重定向标准输出
                process.StartInfo.RedirectStandardOutput = true;
                process.OutputDataReceived += GetStandOutputMsgHandler;

                // 重定向标准错误输出（注意：有时候并不是所有错误都输出到标准错误输出内）
                process.StartInfo.RedirectStandardError = true;
                process.ErrorDataReceived += GetStandErrorMsgHandler;

                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WorkingDirectory = WorkingDirectory;

                process.Start();
                // Asynchronous reads can begin only after Start. Without them the redirected pipes
                // are not drained and the handlers never fire.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // The parameterless WaitForExit also waits for the asynchronous output events to
                // finish, so the buffers are complete when read below. It has no timeout, so a
                // tool that never exits blocks this thread.
                process.WaitForExit();

                // Success is judged only by whether the destination file now exists; the exit code
                // is not checked.
                if (!File.Exists(Des))
                {
                    // 获取标准出错信息
                    if (_dctStandError.TryGetValue(keyId, out StringBuilder preErrors))
                    {
                        errorMsg = preErrors.ToString();
                    }
                    else
                    {
                        errorMsg = string.Format(ResManager.LoadKDString("出错信息为空，根据key“{0}”去线程安全字典内也拿不到标准出错信息。", "0022878000008014", SubSystemType.BOS, new object[0]), keyId);
                    }

                    // Falls back to the collected stdout when stderr held nothing.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(errorMsg))
                    {
                        // 获取标准输出信息
                        if (_dctStandOutput.TryGetValue(keyId, out StringBuilder clsOutputContent))
                        {
                            errorMsg = clsOutputContent.ToString();
                        }
                        else
                        {
                            errorMsg = string.Format(ResManager.LoadKDString("出错信息为空，根据key“{0}”去线程安全字典内也拿不到标准输出信息。", "0022878000008015", SubSystemType.BOS, new object[0]), keyId);
                        }
                    }
                    Logger.Info("BOS", string.Format("step9：PDF2Swf方法出现异常；异常原因：源文档“{0}”转换目标文档“{1}”失败，错误提示信息：{2}", Source, Des, errorMsg));
                    blCovertState = false;
                }
            }
            catch (Exception ex)
            {
                // Start failures, such as no executable at appPath, land here. The message is
                // logged, but errorMsg stays empty.
                Logger.Info("BOS", string.Format("step9：PDF2Swf方法出现异常；异常原因：{0}", ex.Message));
                blCovertState = false;
            }
            finally
            {
                //移除线程安全字典内对应记录
                _dctStandOutput.TryRemove(keyId, out StringBuilder clsOutputString);
                Logger.Info("BOS", string.Format("step9：移除字典内标准输出信息为：{0}", clsOutputString?.ToString()), true);
                _dctStandError.TryRemove(keyId, out StringBuilder clsOutputError);
                Logger.Info("BOS", string.Format("step9：移除字典内标准出错信息为：{0}", clsOutputError?.ToString()), true);
                process.Close();
            }
            return blCovertState;
        }

        /// <summary>
        /// 得到标准出错输出内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GetStandErrorMsgHandler(object sender, DataReceivedEventArgs e)
        {
            GetStandMsgHandler(sender, e, _dctStandError);
        }

        /// <summary>
        /// 得到标准输出内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GetStandOutputMsgHandler(object sender, DataReceivedEventArgs e)
        {
            GetStandMsgHandler(sender, e, _dctStandOutput);
        }

        /// <summary>
        /// 得到标准消息内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="dctStandMsg"></param>
        private static void GetStandMsgHandler(object sender, DataReceivedEventArgs e, ConcurrentDictionary<string, StringBuilder> dctStandMsg)
        {
            // Null Data marks end of stream and is skipped along with blank lines. The sender must
            // be the Process, because its Arguments are how the key is recovered.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Data)
                || !(sender is Process processModel))
            {
                return;
            }

            string[] arrArgs = processModel.StartInfo.Arguments.Split('"');
            // Fewer than four pieces means the arguments did not hold both quoted paths, so no key
            // can be found.
            if (arrArgs.Length < 4)
            {
                return;
            }

            string keyId = Path.GetFileNameWithoutExtension(arrArgs[3]);
            // 根据keyId保存相应消息内容
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyId)
                && dctStandMsg.TryGetValue(keyId, out StringBuilder clsStandMsgContent)
                )
            {
                // Lines are joined with a semicolon separator; for example, lines "a" and "b"
                // become "a; b; ".
                clsStandMsgContent.Append(e.Data + "; ");
            }
        }

        /// <summary>
        /// 缩放图片的方法(按最大高度或宽度)
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dispath"></param>
        public static void ResizePic(KDFile file, string dispath)
        {
            ResizePicture.Convert((file.Location), dispath);
        }

        /// <summary>
        /// 缩放图片的方法(缩放图片的方法(按最大高度或宽度))
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dispath"></param>
        public static void ResizePic(KDFile file, string dispath, string nailsize)
        {
            // nailsize is passed by ref, so ResizePicture.Convert may change this method's copy,
            // but the caller's string is unaffected.
            ResizePicture.Convert((file.Location), dispath, ref nailsize);
        }

        /// <summary>
        /// 检查当前机器环境是否支持文件转换服务DCOM转换
        /// </summary>
        /// <param name="docType"></param>
        public static void CheckDCOMConfig(DocumentType docType)
        {
            // Building the converter is the test, since the Office-backed constructors create
            // their COM application. Types without a case create nothing and pass silently.
            IPDFConverter clsPdfConverter = null;
            try
            {
                switch (docType)
                {
                    case DocumentType.Excel:
                        clsPdfConverter = new ExecelToPDFConverter();
                        break;
                    case DocumentType.PPT:
                        clsPdfConverter = new PPTToPDFConverter();
                        break;
                    case DocumentType.Visio:
                        clsPdfConverter = new VisioToPDFConverter();
                        break;
                    case DocumentType.Word:
                    case DocumentType.Txt:
                        clsPdfConverter = new WordToPDFConverter();
                        break;
                    case DocumentType.PDF:
                        clsPdfConverter = new PDFToPDFConverter();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("文件服务器环境检测，获取PDF转换器失败，docType：{0}", docType), ex);
                // The failure is rethrown as KDException carrying the type and the original
                // message, unlike GetDocumentConverter, which only logs it.
                throw new KDException("DocumentConvertHelper.CheckDCOMConfig", string.Format(ResManager.LoadKDString("{0}文档类型的DCOM配置异常，请参照金蝶云论坛上文件服务器配置指南分享帖进行DCOM配置检查，错误失败原因：{1}", "0022878000008009", SubSystemType.BOS, new object[0]), docType.ToString(), ex.Message), ex);
            }
            finally
            {
                if (clsPdfConverter != null)
                {
                    // Dispose quits the Office application that the constructor started, so the
                    // check leaves no automation process behind.
                    clsPdfConverter.Dispose();
                }
            }
        }

        /// <summary>
        /// 优先尝试连接文件转换Job服务进行转换
        /// </summary>
        /// <param name="convertType">DocumentType枚举类型</param>
        /// <param name="sourceFilePath">源文件路径</param>
        /// <param name="targetFilePath">目标文件路径</param>
        /// <param name="msg">转换失败提示信息</param>
        /// <returns></returns>
        public static bool TryConvertByJob(int convertType, string sourceFilePath, string targetFilePath, out string msg)
        {
            // Returns false with an explanatory message when the job service is turned off in
            // configuration; msg is assigned on every path out.
            if (KDConfiguration.Current.DisableJobFileConvertService)
            {
                msg = ResManager.LoadKDString("Job文件转换服务已禁用，将尝试使用服务器MS DCOM组件进行转换。", "0022878030036776", SubSystemType.BOS, new object[0]);
                return false;
            }

            Socket client = null;
            try
            {
                // 创建连接
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // The job service is always reached on the loopback address; only the port comes
                // from configuration.
                IPAddress serverIp = IPAddress.Parse("127.0.0.1");
                IPEndPoint serverPoint = new IPEndPoint(serverIp, KDConfiguration.Current.FileConvertServiceJobPort);
                client.Connect(serverPoint);

                // 发送转换请求
                JSONObject clsMsg = new JSONObject();
                clsMsg["convertType"] = convertType;
                clsMsg["sourceFilePath"] = sourceFilePath;
                clsMsg["targetFilePath"] = targetFilePath;
                string request = clsMsg.ToJSONString();
                // The request is one UTF-8 JSON object holding the convert type and both paths.
                client.Send(Encoding.UTF8.GetBytes(request));

                // 接收结果（超时设置5分钟，如果超过5分钟则直接返回转换失败）
                client.ReceiveTimeout = 300000;
                byte[] rlt = new byte[10240];
                // A single Receive reads at most 10240 bytes, and the reply is parsed from just
                // the n bytes received.
                int n = client.Receive(rlt);
                string sRtn = Encoding.UTF8.GetString(rlt, 0, n);
                JSONObject clsResult = JSONObject.Parse(sRtn);

                FileServiceResult clsServiceResult = ResultConverter.ConvertJSON2FileServiceResult(clsResult);
                msg = clsServiceResult.Message;
                return clsServiceResult.Success;
            }
            catch (Exception ex)
            {
                // Connection refusal, timeout and parse errors all end here, with the full
                // exception text as msg.
                Logger.Error("BOS", $"TryConvertByJob error", ex);
                msg = ex.ToString();
            }
            finally
            {
                if (client != null)
                {
                    // Shutdown is called only on a connected socket; Close runs in either case to
                    // release it.
                    if (client.Connected)
                    {
                        client.Shutdown(SocketShutdown.Both);
                    }
                    client.Close();
                }
            }
            return false;
        }
    }
}
