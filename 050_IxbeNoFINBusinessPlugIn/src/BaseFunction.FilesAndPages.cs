/*
 * Static helpers for form plug-ins that save data objects, prepare Excel import templates, open
 * platform forms and web pages, show document images and check modify permission. InitPath gets
 * the file type from GetSaveType, which reads the user's saved export setting through
 * GetValuebyKey, and returns both a physical path and a server-relative path for the template
 * file. GenerateTemplateFile asks the platform for template tables, may drop some sheets, and
 * writes the workbook with the instruction text built by InitMessage. ShowImagePage and
 * ShowImagePageForVoucher each build a list of image requests in their own way and hand it to
 * InvokeGetImagePage, which opens the returned URL or shows the failure text.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 通用功能函数
    /// </summary>
    public static partial class BaseFunction
    {


        #region 保存
        /// <summary>
        /// 保存方法（用于批量保存）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dynamicObjects">将要保存的数据</param>
        /// <returns></returns>
        public static DynamicObject[] SaveDynamicObjects(Context ctx, DynamicObject[] dynamicObjects)
        {
            // Hands the whole array to the platform save service in one call and returns whatever
            // objects that service returns; nothing is checked or changed here.
            return Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(ctx, dynamicObjects);
        }
        #endregion

        #region Excel导入导出

        #region 模版导入相关

        //得到单据的模版版本号，没有记录时，默认返回系统最小时间的刻度值
        private static string GetUserConfigDataVersion(Context ctx, string formId)
        {
            string temp = string.Empty;
            string version = string.Empty;
            long userId = ctx.UserId;

            // Reads the saved template version for this form that was created by the current user.
            temp = "SELECT FVERSION FROM T_BAS_IMPORTTEMPLATESETS WHERE FFORMID = '{0}' AND FCREATORID = {1}";

            // Doubling each apostrophe keeps a form id that contains a quote inside the SQL
            // literal, and a null form id is searched as an empty string.
            temp = string.Format(temp, (formId ?? string.Empty).Replace("'", "''"), userId);

            DataSet ds = Kingdee.BOS.ServiceHelper.DBServiceHelper.ExecuteDataSet(ctx, temp);

            // Only the first returned row is read, so if several rows match this form and creator,
            // the value comes from whichever row the database returns first.
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                version = ds.Tables[0].Rows[0]["FVERSION"].ToString();
            }
            else
            {
                // Without a record, the ticks of the platform's minimum system time are returned,
                // so the result is never an empty string.
                version = KDTimeZone.MinSystemDateTime.Ticks.ToString();
            }
            return version;
        }

        /// <summary>
        /// 初始化模版上传路径
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="outServicePath"></param>
        private static string InitPath(Context ctx, string formId, out string outServicePath)
        {
            // 获取服务器时间
            DateTime now = CommonServiceHelper.GetSystemTime(ctx);

            // 上传文件的服务器地址
            outServicePath = "";

            // 获取许可客户端上传设置
            Kingdee.BOS.ServiceHelper.Excel.SaveFileType saveType = GetSaveType(ctx, formId);
            // 上传文件名称
            string fileName = string.Format("{0}_{1}_{2}.{3}", formId, ctx.UserLocale.LCID, now.ToString("yyyyMMddHHmmssff"), saveType);
            // The name joins form id, locale LCID, server time to hundredths of a second and the
            // enum name of the save type, e.g. form X with LCID 2052 gives
            // X_2052_<timestamp>.XLSX; then characters not allowed in file names are cleaned.
            fileName = PathUtils.GetValidFileName(fileName);

            // The type check runs after the name is built; only XLS and XLSX pass, compared
            // without case, and any other save type throws a KDException with the localized upload
            // messages.
            if (!StringUtils.EqualsIgnoreCase(Convert.ToString(saveType), "xls") && !StringUtils.EqualsIgnoreCase(Convert.ToString(saveType), "xlsx"))
            {
                throw new KDException(ResManager.LoadKDString("文件上传", "003192000011356", SubSystemType.SM), ResManager.LoadKDString("请选择正确的文件进行引入", "003192000011357", SubSystemType.SM));
            }

            // The template folder is mapped under the web site root through the current HTTP
            // context and created if it is missing, so the later file write has a folder to go
            // into.
            string urlTmpFlag = "~" + PathUtils.GetServerPath(KeyConst.IMPORTTEMPLATE_PATH);
            string urlTmp = System.Web.HttpContext.Current.Server.MapPath(urlTmpFlag);
            // 判断在IIS发布站点上下文路径下引入模正式录存放路径是否存在，不存在则先创建目录
            if (!System.IO.Directory.Exists(urlTmp))
            {
                System.IO.Directory.CreateDirectory(urlTmp);
            }

            // 发布服务器访问路径
            outServicePath = PathUtils.GetServerPath(KeyConst.IMPORTTEMPLATE_PATH, fileName);

            // The return value is the physical path of the same file, where the workbook is
            // written.
            return PathUtils.GetPhysicalPath(KeyConst.IMPORTTEMPLATE_PATH, fileName);
        }

        /// <summary>
        /// 生成引入模版
        /// </summary>
        /// <param name="view"></param>
        /// <param name="businessInfo"></param>
        /// <param name="filePath"></param>
        /// <param name="noFieldsCreateSheet"></param>
        private static bool GenerateTemplateFile(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, BusinessInfo businessInfo, string filePath, bool noFieldsCreateSheet)
        {
            // 读取版本所需要的页面控件数据
            string strIntr = InitMessage();

            // 获取引入引出模版数据
            DataSet importData = Kingdee.BOS.ServiceHelper.InOutDataServiceHelper.GetImportTemplateData(view.Context, businessInfo);
            // No tables means the platform found no field that can be imported, so the user is
            // told and false is returned before any file is made.
            if (importData.Tables.Count == 0)
            {
                view.ShowMessage(ResManager.LoadKDString("生成模板失败,该单据中字段均不能引入！", "003192000011358", SubSystemType.SM));
                return false;
            }

            // When noFieldsCreateSheet is false, sheets for entities that bring no importable
            // fields of their own are removed before export.
            if (!noFieldsCreateSheet)
            {
                List<string> entryKeys = businessInfo.Entrys.Select(p => p.Key).ToList();

                // 要剔除的下标
                List<int> removeIndexs = new List<int>();

                foreach (DataTable tempDt in importData.Tables)
                {
                    foreach (string curms in entryKeys)
                    {
                        // A table with two columns or fewer, one of which is named after an entity
                        // key, is marked for removal; the break keeps each table index from being
                        // added more than once.
                        if (tempDt.Columns.Count <= 2 && tempDt.Columns.Contains(curms))
                        {
                            removeIndexs.Add(importData.Tables.IndexOf(tempDt));
                            break;
                        }
                    }
                }
                // Indexes are sorted from high to low so each RemoveAt leaves the lower indexes
                // still pointing at the right tables; removing in rising order would shift later
                // tables and remove the wrong ones.
                removeIndexs.Sort(new Comparison<int>((a, b) =>
                {
                    return b.CompareTo(a);
                }));

                foreach (int item in removeIndexs)
                {
                    importData.Tables.RemoveAt(item);
                }
            }
            // 创建导出模版
            Kingdee.BOS.ServiceHelper.Excel.ExcelOperation op = new Kingdee.BOS.ServiceHelper.Excel.ExcelOperation(businessInfo);
            // Begin, export and end must run in this order; the file is always saved as XLSX at
            // filePath, whatever GetSaveType returned.
            op.BeginExport();
            op.ExportToFile(importData, strIntr);
            op.EndExport(filePath, Kingdee.BOS.ServiceHelper.Excel.SaveFileType.XLSX);
            return true;

        }

        /// <summary>
        /// 初始化引入说明信息
        /// </summary>
        /// <returns></returns>
        private static string InitMessage()
        {
            // Builds the instruction text one localized line per rule; the numbers 1 to 13 are
            // part of each string, so adding or removing a rule means renumbering the later lines.
            StringBuilder strInit = new StringBuilder();
            strInit.AppendLine(ResManager.LoadKDString("【模板使用说明】", "003192000011359", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("1.下载的模板内页签名为实体的标识，请不要更改。", "003192000011360", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("2.下载的模板内列名为实体字段的标识，请不要更改。", "003192000011361", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("3.录入模板时录入的数据行之间不能出现空行。", "003192000011362", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("4.序号为每个页签数据之间的关系，每一条分录数据使用一个序号。", "003192000011363", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("5.追加引入模式下，请使用自然数作为序号，单据头页签内的单据头实体序号只填写单据头所在行的实体序号。", "003192000011364", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("6.覆盖引入模式下，建议使用按引入模板引出数据的文件作为引入模板，单据编码作为覆盖唯一标识。", "003192000011365", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("7.单据头页签内的关键单据体实体序号列，请使用自然数作为序号填写，且不允许重复。", "003192000011366", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("8.单据头页签内的实体间的间隔列，引入数据时用于区分实体，请不要删除和填写数据。", "003192000011367", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("9.基础资料类字段名称列标注（Null），请不要填写数据。", "003192000011368", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("10.标注蓝底和(*)为必录项，必须要填写。", "003192000011369", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("11.启用多组织后，追加引入模式下，表头主业务组织列为必填项。", "003192000011370", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("12.启用多组织后，覆盖引入模式下，表头主业务组织列值不能更改。", "003192000011371", SubSystemType.SM));
            strInit.AppendLine(ResManager.LoadKDString("13.单体组织下，组织字段可以不填写。", "003192000011372", SubSystemType.SM));
            return strInit.ToString();
        }
        #endregion
        #region 下载文件操作
        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="view"></param>
        /// <param name="url"></param>
        private static void DownLoadFile(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, string url)
        {
            // 文件下载界面
            DynamicFormShowParameter err = new DynamicFormShowParameter();
            // Opens the platform download form as a modal dialog and passes the address in the
            // custom parameter "url".
            err.FormId = "BOS_FileDownLoad";
            err.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
            // 文件下载地址
            err.CustomParams.Add("url", url);
            view.ShowForm(err);
        }
        #endregion
        #region 获取文件存储格式
        /// <summary>
        /// 得到导入、导出文件的格式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private static Kingdee.BOS.ServiceHelper.Excel.SaveFileType GetSaveType(Context ctx, string formId)
        {
            // 首先取该单据的设置
            string setting = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(ctx, "ExportSetting" + formId.ToUpperInvariant().GetHashCode().ToString(), ctx.UserId, "");
            // The setting is stored under "ExportSetting" plus the hash code of the upper-cased
            // form id; an empty value or a bare "<Root />" means nothing was saved, and the method
            // falls back to XLSX.
            if (!string.IsNullOrWhiteSpace(setting) && setting != "<Root />")
            {
                Kingdee.BOS.JSON.JSONArray jsonArray = new Kingdee.BOS.JSON.JSONArray(setting);
                // Looks for the entry whose key is "filetype" in the saved JSON array.
                string filetype = GetValuebyKey(jsonArray, "filetype");
                if (!ObjectUtils.IsNullOrEmpty(filetype))
                {
                    Kingdee.BOS.ServiceHelper.Excel.SaveFileType saveType = Kingdee.BOS.ServiceHelper.Excel.SaveFileType.XLS;
                    // The XLS start value is only there for the out parameter; if the stored text
                    // does not parse to an enum name, XLSX is returned below.
                    if (Enum.TryParse(filetype, out saveType))
                    {
                        return saveType;
                    }
                }
            }
            // XLSX is the default for every case where no usable saved file type exists.
            return Kingdee.BOS.ServiceHelper.Excel.SaveFileType.XLSX;
        }
        /// <summary>
        /// 获取JsonObject特定key的值
        /// </summary>
        /// <param name="jsonArray"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string GetValuebyKey(Kingdee.BOS.JSON.JSONArray jsonArray, string key)
        {
            String value = String.Empty;
            // A null array, like a missing key, yields an empty string.
            if (jsonArray == null)
            {
                return value;
            }
            // Scans the array in order and stops at the first item whose "key" equals the
            // requested key, so a later duplicate is ignored.
            for (int index = 0; index < jsonArray.Count; index++)
            {
                var item = jsonArray[index] as Dictionary<string, Object>;
                if (item["key"] != null && item["key"].ToString() == key)
                {
                    // The matched item's "value" is converted to text with the platform helper.
                    value = ObjectUtils.Object2String(item["value"]);
                    break;
                }
            }
            return value;
        }
        #endregion

        #region 导出
        /// <summary>
        /// 将DynamicObject列表转换为DataTable类型的数据
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        private static DataTable ConvertDynamicObjectToDataTable(List<DynamicObject> dataSource)
        {
            DataTable result = new DataTable();
            // Columns come from the first object's property list, so the list must hold at least
            // one item and later items are read by the same property names; a repeated name is
            // added once.
            foreach (var item in dataSource[0].DynamicObjectType.Properties)
            {
                if (!result.Columns.Contains(item.Name))
                {
                    // Columns are added by name only, so they take the DataTable default type of
                    // string.
                    result.Columns.Add(item.Name);
                }
            }
            DataRow newRow = null;
            foreach (DynamicObject item in dataSource)
            {
                // 创建新行并赋值信息
                newRow = result.NewRow();
                foreach (DataColumn itemColumn in result.Columns.Cast<DataColumn>())
                {
                    // Every column of the new row is filled from the object's property of the same
                    // name.
                    newRow[itemColumn] = item[itemColumn.ColumnName];
                }
                result.Rows.Add(newRow);
            }
            return result;
        }
        #endregion
        #endregion

        #region 通用函数

        /// <summary>
        /// 显示网页
        /// </summary>
        /// <param name="view"></param>
        /// <param name="url"></param>
        /// <param name="title"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private static void ShowKDWebBrowseForm(IDynamicFormView view, string url, string title, int width = 1024, int height = 768)
        {
            // The JSON parameters carry the page address, window size, a web flag and the title;
            // the size defaults to 1024 by 768.
            Kingdee.BOS.JSON.JSONObject par = new Kingdee.BOS.JSON.JSONObject();
            par["source"] = url;
            par["width"] = width;
            par["height"] = height;
            par["isweb"] = true;
            par["title"] = title;
            // The action is queued on the view and then sent, so the client opens the browser
            // window during this request.
            view.AddAction("ShowKDWebbrowseForm", par);
            view.SendDynamicFormAction(view);
        }
        #region 影像
        /// <summary>
        /// 显示单据影像
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formIdKeyValues"></param>
        /// <returns></returns>
        public static void ShowImagePage(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, Dictionary<string, List<string>> formIdKeyValues)
        {
            // A null dictionary returns without any message; an empty one still goes on with an
            // empty request list.
            if (formIdKeyValues == null)
            {
                return;
            }
            // 初始化查看影像参数
            Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs getArgs = new Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs();

            foreach (var item in formIdKeyValues)
            {
                string formId = item.Key;
                // One request is added for each form id and key value pair, e.g.
                // {"A":["1","2"],"B":["3"]} gives three requests in that order.
                foreach (var dataId in item.Value)
                {
                    Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageInArgs inArgs = new Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageInArgs();
                    inArgs.InContext.ObjectTypeId = formId;
                    inArgs.InContext.ObjectKeyValue = dataId;
                    getArgs.InList.Add(inArgs);
                }
            }
            InvokeGetImagePage(view, getArgs);
        }

        /// <summary>
        /// 凭证影像查看
        /// </summary>
        /// <param name="View"></param>
        /// <param name="formIdKeyValues"></param>
        public static void ShowImagePageForVoucher(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, Dictionary<string, List<string>> formIdKeyValues)
        {
            if (formIdKeyValues == null)
            {
                return;
            }
            // 初始化查看影像参数
            Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs getArgs = new Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs();
            // 影像号为null的单据名称列表
            List<string> lstFormName = new List<string>();
            // Unlike ShowImagePage, this path loads each object and lets the form's configured
            // image operations work out the request arguments.
            Kingdee.BOS.Business.Bill.Operation.ShareCenter.ASCGetImagePageHelper getHelper = new Kingdee.BOS.Business.Bill.Operation.ShareCenter.ASCGetImagePageHelper();
            foreach (var item in formIdKeyValues)
            {
                string formId = item.Key;
                var formMetadata = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(view.Context, formId);
                // Loads the objects for all key values of this form using the form's cached
                // metadata type.
                var dyoLoad = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(view.Context, item.Value.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
                Dictionary<string, DynamicObject> dictDyo = new Dictionary<string, DynamicObject>();
                foreach (DynamicObject dyo in dyoLoad)
                {
                    // Objects are keyed by their Id text; Add throws if two loaded objects share
                    // an Id.
                    dictDyo.Add(dyo["Id"].ToString(), dyo);
                }
                // 影像操作
                List<Kingdee.BOS.Core.Metadata.FormElement.FormOperation> lstFormOp = new List<Kingdee.BOS.Core.Metadata.FormElement.FormOperation>();
                // Collects every operation on the form whose id is the image-page operation.
                foreach (Kingdee.BOS.Core.Metadata.FormElement.FormOperation tempFormOp in formMetadata.BusinessInfo.GetForm().FormOperations)
                {
                    if (tempFormOp.OperationId == Kingdee.BOS.Core.Metadata.FormElement.FormOperation.Operation_ASCGetImagePage)
                    {
                        lstFormOp.Add(tempFormOp);
                    }
                }
                // Requests are built only when the form has at least one such operation and at
                // least one object was loaded; otherwise the form's caption in the user's language
                // is kept for the notice.
                if (lstFormOp.Count > 0 && dictDyo.Count > 0)
                {
                    foreach (var itemFormOp in lstFormOp)
                    {
                        // Each image operation adds its own requests, so a form with two such
                        // operations contributes two sets.
                        Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs tempArgs = getHelper.GetImageArgs(view, itemFormOp, formId, dictDyo);
                        getArgs.InList.AddRange(tempArgs.InList);
                    }
                }
                else
                {
                    lstFormName.Add(formMetadata.GetLayoutInfo().GetFormAppearance().Caption[view.Context.UserLocale.LCID]);
                }
            }
            // With no requests at all, a notice is shown instead of calling the service; e.g.
            // captions X and Y give "X,Y，" followed by the message.
            if (getArgs.InList.Count <= 0)
            {
                var strFormName = ResManager.LoadKDString("没有解析出影像号！请确认查看影像操作参数配置正确。", "002012030032119", SubSystemType.BOS);
                if (lstFormName.Count > 0)
                {
                    strFormName = string.Format(("{0}，{1}"), string.Join(",", lstFormName), strFormName);
                }
                view.ShowErrMessage(strFormName, "", MessageBoxType.Notice);
                return;
            }
            InvokeGetImagePage(view, getArgs);
        }

        private static void InvokeGetImagePage(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs arg)
        {

            // 调用插件
            Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.InvokeGetImagePage(view.Context, arg);
            // Success needs overall success, at least one output entry, and a first entry that
            // succeeded with a non-empty message; only that first entry's message is used as the
            // URL.
            if (arg.OutIsSuccess && arg.OutList != null && arg.OutList.Count > 0 && arg.OutList[0].IsSuccess && !string.IsNullOrEmpty(arg.OutList[0].SuccessMsg))
            {
                // 显示影像
                var url = arg.OutList[0].SuccessMsg;
                var title = ResManager.LoadKDString("查看影像", "002406000004039", SubSystemType.BOS);
                // This calls the platform ViewUtils method, not the private ShowKDWebBrowseForm
                // above.
                Kingdee.BOS.Core.ViewUtils.ShowKDWebBrowseForm(view, url, title);
            }
            else
            {
                if (string.IsNullOrEmpty(arg.OutFailMsg))
                {
                    // An empty failure text is replaced with a default so the notice is never
                    // blank.
                    arg.OutFailMsg = ResManager.LoadKDString("查看影像接口调用失败，返回值为空！", "002406000004038", SubSystemType.BOS);
                }
                // 显示错误信息
                view.ShowErrMessage(arg.OutFailMsg, "", MessageBoxType.Notice);
                return;
            }
        }
        #endregion

        /// <summary>
        /// 打开单据列表界面
        /// </summary>
        /// <param name="orgList">组织列表</param>
        /// <param name="permissionMsg">权限校验失败提示消息</param>
        /// <param name="formID">表单ID</param>
        /// <param name="cusParam">自定义参数</param>
        /// <param name="ctx">上下文</param>
        /// <param name="view">当前表单服务</param>
        /// <param name="isIsolationOrg">是否切断组织上下级查看权限</param>
        public static void OpenBillList(List<long> orgList, string permissionMsg, string formID, Dictionary<string, string> cusParam, Context ctx, IDynamicFormView view, bool isIsolationOrg = true)
        {
            // Permission is checked for subsystem "CN", the given form, a fixed permission item id
            // and the given organizations.
            List<long> lstOrgIDs = AccessServiceHelper.PermissionAuthEx(ctx, "CN", formID, "6e44119a58cb4a8e86f6c385e14a17ad", orgList);

            // A non-empty result shows permissionMsg and stops; only a null or empty result goes
            // on to open the list.
            if (null != lstOrgIDs && (lstOrgIDs.Count > 0))
            {
                view.ShowWarnningMessage(permissionMsg);
                return;
            }

            ListShowParameter param = new ListShowParameter();
            // A new page id each call makes every opening a separate page inside the current form.
            param.PageId = Guid.NewGuid().ToString();
            param.FormId = formID;
            param.OpenStyle.ShowType = ShowType.InCurrentForm;

            // 是否切断组织上下级查看权限（false-不切断 true-切断）
            param.IsIsolationOrg = isIsolationOrg;

            // 过滤参数
            foreach (var item in cusParam)
            {
                // Every custom parameter is copied onto the list parameter; cusParam must not be
                // null, since the loop reads it directly.
                param.CustomParams.Add(item.Key, item.Value);
            }
            view.ShowForm(param);
        }
        /// <summary>
        /// 打开动态表单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="formID"></param>
        /// <param name="cusParams"></param>
        public static void OpenDynamicForm(Context ctx, IDynamicFormView view, string formID, Dictionary<string, string> cusParams)
        {
            // Without a show type, the form opens modally.
            OpenDynamicForm(ctx, view, formID, cusParams, ShowType.Modal);
        }

        /// <summary>
        /// 打开动态表单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="formID"></param>
        /// <param name="cusParams"></param>
        /// <param name="showType"></param>
        public static void OpenDynamicForm(Context ctx, IDynamicFormView view, string formID, Dictionary<string, string> cusParams, ShowType showType)
        {

            DynamicFormShowParameter preShowParam = new DynamicFormShowParameter();
            preShowParam.FormId = formID;
            // The new page is tied to the current view as its parent and gets a fresh page id.
            preShowParam.SyncCallBackAction = false;
            preShowParam.ParentPageId = view.PageId;
            preShowParam.PageId = Guid.NewGuid().ToString();
            preShowParam.OpenStyle.ShowType = showType;
            // Web parameters are created before the custom parameters are added.
            preShowParam.CreateWebParams();

            foreach (var item in cusParams)
            {
                preShowParam.CustomParams.Add(item.Key, item.Value);
            }

            view.ShowForm(preShowParam);
        }

        /// <summary>
        /// 校验权限（修改权限且当前操作非工作流中单据）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subSysID">子系统ID</param>
        /// <param name="formID">表单ID</param>
        /// <param name="fid">单据ID</param>
        /// <param name="lOrgID">组织</param>
        /// <returns>true-有权限；false-无权限</returns>
        public static bool IsPermissonModify(Context ctx, string subSysID, string formID, object fid, long lOrgID = 0)
        {
            // 单据权限
            bool isAudit = false;

            // Modify permission is checked first for the form and organization; organization 0 is
            // the default, and without this permission the result is false.
            if (AccessServiceHelper.PermissionAuthExModify(ctx, subSysID, formID, lOrgID))
            {
                // The result starts as true once permission exists and is set back to false only
                // by the workflow check below.
                isAudit = true;
                object[] pkIds = new object[] { fid };

                //审批标识
                Dictionary<string, string> assignIds = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetApprovalAssignIDByKeyValues(ctx, formID, pkIds);

                // 不存在审批任务时，检查是否有未完成的流程实例
                if (assignIds == null || !assignIds.ContainsKey(fid.ToString()))
                {
                    // When the document has no approval assignment, an unfinished process instance
                    // is looked for; an entry equal to fid as a number makes the result false, so
                    // fid must be convertible to Int64.
                    object[] processInstanceIds = Kingdee.BOS.Workflow.ServiceHelper.ProcManageServiceHelper.GetUnCompletePrcInstIds(ctx, formID, pkIds);
                    if (processInstanceIds != null && processInstanceIds.Any(s => Convert.ToInt64(s) == Convert.ToInt64(fid)))
                    {
                        isAudit = false;
                    }
                }
            }

            // A document with an approval assignment keeps true, as does one with neither an
            // assignment nor a matching unfinished instance.
            return isAudit;
        }

        #endregion
    }
}
