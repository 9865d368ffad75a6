/*
 * Builds, caches and offers for download an Excel import template for the current form, with
 * instruction text on how to fill it. ExecuteOperation replaces the default form id with the id of
 * the bill view's form. GetTemplateFile then picks a version string and derives a file name from
 * form, locale and version. InitPath sets the physical and server paths, which must be set before
 * GenerateTemplateFile writes the file and DownLoadFile hands out the server path. A template is
 * generated only when no file with that name exists yet. The download form opens only when a file
 * already existed or was just written.
 */
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using System.Data;
using System.IO;
using System.Text;
using System.Web;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class DownloadMutSheetImportTemplate : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 指定业务对象的ID
        /// </summary>
        private string _fomrID="BD_MATERIAL";
        /// <summary>
        /// 生成的文件地址
        /// </summary>
        private string _filePath;
        
        /// <summary>
        /// 外网地址
        /// </summary>
        private string _OutServicePath;

        public override IFormOperation GetNewInstance()
        {
            return new DownloadMutSheetImportTemplate();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // The initial "BD_MATERIAL" value is always overwritten here before GetTemplateFile
            // runs.
            _fomrID = ((IDynamicFormView)BillView).BusinessInfo.GetForm().Id;
            GetTemplateFile();// 下载模板
            return base.ExecuteOperation();
        }

        /// <summary>
        /// 获取模板文件
        /// </summary>
        private void GetTemplateFile()
        {
            // An empty or whitespace id throws before any metadata lookup.
            if (string.IsNullOrWhiteSpace(_fomrID))
            {
                throw new Exception(ResManager.LoadKDString("没有指定对应的业务对象ID", "002013030004009", SubSystemType.BD));
            }
            // 取得当前单据元数据
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(View.Context, _fomrID);
            // 取得文件版本号
            string version = meta.GetFormVersion();
            // 取得文件标识
            string userDataVersion = InOutDataServiceHelper.GetUserConfigDataVersion(View.Context, _fomrID);
            // The user config data version is preferred. When it equals the ticks string of
            // KDTimeZone.MinSystemDateTime, the metadata version is used instead. Because the
            // version goes into the file name, a changed version yields a new file name and a
            // fresh template, while an unchanged one reuses the existing file.
            string versionResult = userDataVersion;
            if (userDataVersion == KDTimeZone.MinSystemDateTime.Ticks.ToString())
            {
                versionResult = version;
            }
            // 根据版本号初始化需要的参数
            InitPath(versionResult);
            // 判断是否需要重新生成
            bool isCreate = !File.Exists(_filePath);
            // Starts true so an existing file is downloaded without regeneration. It becomes false
            // only when generation finds nothing to import.
            bool isHaveDate = true;
            if (isCreate)
            {
                // 创建需要的新模板
                isHaveDate = GenerateTemplateFile(meta.BusinessInfo);
            }
            if (isHaveDate)
            {
                DownLoadFile(_OutServicePath);
            }
        }

        /// <summary>
        /// 初始化需要的路径
        /// </summary>
        /// <param name="version"></param>
        private void InitPath(string version)
        {
            // Example: form id X, locale LCID 1033 and version V give "X_1033_V.xls". That name is
            // then passed through GetValidFileName.
            string fileName = string.Format("{0}_{1}_{2}.xls", _fomrID,
                  View.Context.UserLocale.LCID, version);
            fileName = PathUtils.GetValidFileName(fileName);
            // CheckFile and InitDirectioy run before the paths are assigned. The physical path is
            // used for the existence check and for writing, and the server path is what the
            // download form receives.
            CheckFile(fileName);
            InitDirectioy();

            _filePath = PathUtils.GetPhysicalPath(KeyConst.IMPORTTEMPLATE_PATH, fileName);
            _OutServicePath = PathUtils.GetServerPath(KeyConst.IMPORTTEMPLATE_PATH, fileName);
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        private void DownLoadFile(string url)
        {
            // Opens a non-modal download form with the server path as its "url" parameter.
            var param = new DynamicFormShowParameter();
            param.FormId = "BOS_FileDownLoad";
            param.OpenStyle.ShowType = ShowType.NonModal;
            param.CustomParams.Add("url", url);
            View.ShowForm(param);
        }

        /// <summary>
        /// 生成需要的模板文件
        /// </summary>
        private bool GenerateTemplateFile(BusinessInfo businessInfo)
        {
            string message = InitMessage();
            // 单据模板文件
            DataSet puEmptyDataSet = InOutDataServiceHelper.GetMutSheetImportTemplateData(View.Context, businessInfo);
            // No tables means no field could be imported. The user gets an advisory message and
            // false is returned, so nothing is written or downloaded.
            if (puEmptyDataSet.Tables.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("生成模板失败,该单据中字段均不能引入！", "002013030004012", SubSystemType.BD),
                   MessageBoxType.Advise);
                return false;
            }
            // Exports the data set and instructions in BeginExport, ExportToFile, EndExport order
            // and saves as XLS at _filePath. The using block disposes the exporter even if saving
            // throws.
            using (ExcelOperation excelOp = new ExcelOperation(businessInfo))
            {
                excelOp.BeginExport();
                excelOp.ExportToFile(puEmptyDataSet, message);
                excelOp.EndExport(_filePath, SaveFileType.XLS);
            }
            return true;
        }

        /// <summary>
        /// 判断创建的文件类型是否是正确的
        /// </summary>
        private void CheckFile(string fileName)
        {
            // Only a name that splits on '.' into exactly two parts has its extension checked. The
            // extension must then be xls or xlsx, ignoring case, or a KDException is thrown.
            string[] st = fileName.Split('.');
            if (st.Length == 2 && !st[1].EqualsIgnoreCase("xls") && !st[1].EqualsIgnoreCase("xlsx"))
            {
                throw new KDException(ResManager.LoadKDString("文件上传", "002013030003865", SubSystemType.BD),
                                      ResManager.LoadKDString("请选择正确的文件进行引入", "002013030003868",
                                                              SubSystemType.BD));
            }
        }

        /// <summary>
        /// 初始化模板中需要的说明
        /// </summary>
        private string InitMessage()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ResManager.LoadKDString("【模板使用说明】", "002013030004015", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("1.下载的模板内页签名为实体的标识，请不要更改。",
                "002013030004018", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("2.下载的模板内列名为实体字段的标识，请不要更改。",
                "002013030004021", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("3.录入模板时录入的数据行之间不能出现空行。",
                "002013030004024", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("4.序号为每个页签数据之间的关系，每一条分录数据使用一个序号。",
                "002013030004027", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("5.追加引入模式下，请使用自然数作为序号，单据头页签内的单据头实体序号只填写单据头所在行的实体序号。",
                "002013030004030", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("6.覆盖引入模式下，建议使用按引入模板引出数据的文件作为引入模板，单据编码作为覆盖唯一标识。",
                "002013030004033", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("7.单据头页签内的关键单据体实体序号列，请使用自然数作为序号填写，且不允许重复。",
                "002013030004036", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("8.单据头页签内的实体间的间隔列，引入数据时用于区分实体，请不要删除和填写数据。",
                "002013030004039", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("9.基础资料类字段名称列标注（Null），请不要填写数据。", "002013030004042", SubSystemType.BD));
            sb.AppendLine(ResManager.LoadKDString("10.标注蓝底和(*)为必录项，必须要填写。", "002013030004045", 
                SubSystemType.BD));
            // Items 11 to 13, about multi-organisation import, are added only outside the standard
            // edition.
            if (!View.Context.IsStandardEdition())
            {
                sb.AppendLine(ResManager.LoadKDString("11.启用多组织后，追加引入模式下，表头主业务组织列为必填项。", "002013030004048", SubSystemType.BD));
                sb.AppendLine(ResManager.LoadKDString("12.启用多组织后，覆盖引入模式下，表头主业务组织列值不能更改。", "002013030004051", SubSystemType.BD));
                sb.AppendLine(ResManager.LoadKDString("13.单体组织下，组织字段可以不填写。", "002013030004054", SubSystemType.BD));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 初始化需要的目录，没有目录的话就创建该目录
        /// </summary>
        private void InitDirectioy()
        {
            // The server path is prefixed with "~" so Server.MapPath resolves it from the
            // application root. This needs HttpContext.Current to be set, and the directory is
            // created when missing.
            string filePath = "~" + PathUtils.GetServerPath(KeyConst.IMPORTTEMPLATE_PATH);
            string directPath = HttpContext.Current.Server.MapPath(filePath);
            if (!Directory.Exists(directPath))
            {
                Directory.CreateDirectory(directPath);
            }
        }
    }
}
