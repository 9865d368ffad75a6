/*
 * Exports entry entities of the open form to an XLSX file and offers it for download.
 * ExecuteOperation first checks file-server flow control, then ExportDataFromDynamicForm gathers
 * candidate entries and lets form plug-ins change the keys, headers and data through
 * FireBeforeEntityExport. With one key it exports straight away; with several it opens a picker
 * form and exports in that form's callback. ReadyToExport sets the file paths and calls
 * ExportEntityData once per key, and each call writes one sheet through a shared ExcelOperation.
 * FormMeta and the two path fields are instance state that must be set before they are read:
 * FormMeta in ExportDataFromDynamicForm and the paths in InitPath.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Report;
using System.Collections.Generic;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Bill;
using System.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Business.Bill.Service.FieldTypeAnalysis;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS;
using System.Linq;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 实体引出扩展插件，支持引出非主业务单据体
    /// </summary>
    public class EntityExport : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Physical path of the workbook that EndExport writes; empty until InitPath runs.
        /// </summary>
        string _FilePath = string.Empty;
        /// <summary>
        /// Server path of the same file, which DownLoadFile receives after the workbook is saved.
        /// </summary>
        string _OutServicePath = string.Empty;
        /// <summary>
        /// Set from the metadata cache at the start of ExportDataFromDynamicForm, and read later by
        /// ExportEntityData, so that method must run first.
        /// </summary>
        private FormMetadata FormMeta { get; set; }
        /// <summary>
        /// Returns a new instance, so the path fields and FormMeta of one run start empty.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new EntityExport();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // When the file server reports flow control, an error message is shown and the
            // operation returns null without exporting.
            if (this.CheckIsFlowControlled())
            {
                return null;
            }

            IOperationResult result = null;
            // The export runs only when a view is attached; in every path the method returns null.
            if (this.View != null)
            {
                this.ExportDataFromDynamicForm();
            }

            return result;
        }
        /// <summary>
        /// 从UI界面引出数据
        /// </summary>
        private void ExportDataFromDynamicForm()
        {
            // Loads the metadata by the id of the current view's form; it is needed for the entry
            // list below and for the form layout used by the header builder.
            this.FormMeta = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, this.View.BusinessInfo.GetForm().Id);

            // 可以引出的单据体（获取单据体型实体）
            List<Entity> entryEntitys = FormMeta.BusinessInfo.Entrys
                .Where(x => x is EntryEntity && x.EntityType != 2).ToList();
            // A non-blank ExportEntityObjectKey narrows the candidates to the entry with that key,
            // ignoring case; a key that matches nothing empties the list and shows the message
            // below.
            if (this.FormOperation.Parmeter != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FormOperation.Parmeter.ExportEntityObjectKey))
            {
                entryEntitys = entryEntitys.Where(p => p.Key.EqualsIgnoreCase(this.FormOperation.Parmeter.ExportEntityObjectKey)).ToList();
            }
            if (entryEntitys.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可引出的单据体", "002012030003355", SubSystemType.BOS));
                return;
            }

            // 满足引出条件的单据体列表
            List<string> exportEntityKeys = entryEntitys.Select(x => x.Key).ToList();

            // Without the plug-in proxy service, nothing more happens: there is no export and no
            // message.
            var formPlugInProxy = this.View.GetService<DynamicFormModelPlugInProxy>();
            if (formPlugInProxy != null)
            {
                #region 插件端事件
                // 初始化事件参数
                Dictionary<string, List<ExcelField>> headers = new Dictionary<string, List<ExcelField>>(StringComparer.OrdinalIgnoreCase);
                Dictionary<string, List<DynamicObject>> dataSource = new Dictionary<string, List<DynamicObject>>(StringComparer.OrdinalIgnoreCase);
                // 可供引出的分录列表
                foreach (var entityKey in exportEntityKeys)
                {
                    headers.Add(entityKey, null);
                    dataSource.Add(entityKey, null);
                }
                BeforeEntityExportArgs eventArgs = new BeforeEntityExportArgs()
                {
                    ExportEntityKeyList = exportEntityKeys,
                    Headers = headers,
                    DataSource = dataSource
                };
                // 触发插件事件
                formPlugInProxy.FireBeforeEntityExport(eventArgs);
                #endregion

                // Plug-ins may empty the key list, which ends the export with the same message.
                if (eventArgs.ExportEntityKeyList.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可引出的单据体", "002012030003355", SubSystemType.BOS));
                    return;
                }
                // Maps each chosen key to the entry's name in the user's locale for the picker
                // form; every key must match an entry in FormMeta, because the first match is
                // taken by index.
                Dictionary<string, string> entityNameKeyMaps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var key in eventArgs.ExportEntityKeyList)
                {
                    entityNameKeyMaps.Add(key, this.FormMeta.BusinessInfo.Entrys.Where(x => x.Key.EqualsIgnoreCase(key)).ToList()[0].Name[this.View.Context.UserLocale.LCID]);
                }
                // A single key exports directly; with several keys the BOS_EntityExport form
                // receives the name map, and the export runs only if that form returns data.
                if (eventArgs.ExportEntityKeyList.Count == 1)
                {
                    this.ReadyToExport(eventArgs);
                }
                else if (eventArgs.ExportEntityKeyList.Count > 1)
                {
                    BillShowParameter model = new BillShowParameter()
                    {
                        FormId = "BOS_EntityExport",
                        PageId = Guid.NewGuid().ToString()
                    };
                    model.CustomComplexParams.Add("EntityExportParam", entityNameKeyMaps);
                    model.SyncCallBackAction = true;
                    this.View.ShowForm(model, (x) =>
                    {
                        if (x.ReturnData != null)
                        {
                            // The returned keys replace the key list, while the headers and data
                            // that plug-ins supplied stay in eventArgs.
                            eventArgs.ExportEntityKeyList = x.ReturnData as List<string>;// 所以选择返回的值就是entityKey列表
                            ReadyToExport(eventArgs);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 准备引出文件
        /// </summary>
        /// <param name="eventArgs"></param>
        private void ReadyToExport(BeforeEntityExportArgs eventArgs)
        {
            // The helper is disposed at the end of this block; an early return skips EndExport, so
            // no file is written.
            using (ExcelOperation helper = new ExcelOperation(this.View))
            {
                // The paths must be set before EndExport; CustomFileName comes from the plug-in
                // event and may be empty.
                this.InitPath(eventArgs.CustomFileName);
                helper.BeginExport();

                List<string> result = new List<string>();
                List<ExcelField> headers;
                List<DynamicObject> dataSource;
                // A new map, separate from the one built for the picker, passed by ref across all
                // entities so that two entities with the same Name are caught before they become
                // two sheets with the same name.
                Dictionary<string, string> entityNameKeyMaps = new Dictionary<string, string>();
                string strErrMessage = string.Empty;
                // 获取DataTable
                foreach (var entity in eventArgs.ExportEntityKeyList)
                {
                    // 表头列表
                    headers = eventArgs.Headers.Any(x => x.Key == entity) ? eventArgs.Headers[entity] : null;
                    // 数据源
                    dataSource = eventArgs.DataSource.Any(x => x.Key == entity) ? eventArgs.DataSource[entity] : null;
                    this.ExportEntityData(helper, headers, dataSource, entity, result, ref entityNameKeyMaps, ref strErrMessage);
                    // The first error shows a message and stops the whole export, with no file
                    // saved.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strErrMessage))
                    {
                        this.View.ShowErrMessage(strErrMessage);
                        return;
                    }
                }

                // result gains a key only when a sheet was written; entries that had no rows or no
                // headers add nothing, and if none are written no file is produced.
                if (result.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可引出的数据", "002012030003358", SubSystemType.BOS));
                    return;
                }
                // 保存到文件
                helper.EndExport(_FilePath, SaveFileType.XLSX);
                this.DownLoadFile(_OutServicePath);
            }
        }

        /// <summary>
        /// 引出分录数据
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="dataSource">为空时，从界面模型获取</param>
        /// <param name="headers">导出列表头</param>
        /// <param name="entityKey">实体标识</param>
        /// <param name="result"></param>
        private void ExportEntityData(ExcelOperation helper, List<ExcelField> headers, List<DynamicObject> dataSource, string entityKey, List<string> result, ref Dictionary<string, string> entityNameKeyMaps, ref string strErrMessage)
        {
            #region MyRegion
            // 表单布局
            List<Appearance> formAppearances = this.FormMeta.LayoutInfos[0].Appearances;
            // 获取单据体型实体
            Entity entity = this.View.BusinessInfo.GetEntity(entityKey);

            // Plug-in data takes priority; otherwise the rows come from the view model, and an
            // entry with no rows returns without a sheet.
            if (dataSource == null || dataSource.Count == 0)
            {
                // 为空时，从界面模型获取
                dataSource = this.View.Model.GetEntityDataObject(entity).ToList();
                if (dataSource.Count == 0)
                {
                    // 单据体无数据时跳过
                    return;
                }
            }
            // If the plug-in gave no headers, they are built from the layout captions, and the
            // result may be empty.
            if (headers == null || headers.Count == 0)
            {
                // 构造多级表头
                headers = CreateMergeHeaderList(formAppearances, entityKey);
            }
            #endregion

            if (headers != null && headers.Count > 0)
            {
                #region MyRegion
                // 引出格式
                List<ExcelField> excelFields = new List<ExcelField>();
                // 构造表数据
                DataTable result_list = new DataTable();
                //行
                DataRow newRow = null;

                // Keeps only the entity fields whose PropertyName matches a header FieldName.
                List<Field> fields = entity.Fields.Where(p => headers.Any(x => x.FieldName.EqualsIgnoreCase(p.PropertyName))).ToList();
                EntityAppearance entityAppearance = this.View.LayoutInfo.GetEntityAppearance(entityKey);

                // 序号
                string seqFieldKey = string.Empty;
                // The sequence column, when shown, is added first, so it becomes the first column
                // of the sheet.
                if (entityAppearance.IsShowSeq && entity.SeqDynamicProperty != null)
                {
                    seqFieldKey = entity.SeqDynamicProperty.Name;
                    excelFields.Add(new ExcelField() { Caption = ResManager.LoadKDString("序号", "002012030026307", SubSystemType.BOS), FieldName = seqFieldKey });
                    result_list.Columns.Add(seqFieldKey);
                }

                // 允许引出字段列表
                List<string> allowFields = new List<string>();
                // The AllwaysExportFields option lists control keys that are exported even when
                // they are hidden.
                allowFields = this.Option.GetVariableValue<List<string>>("AllwaysExportFields", allowFields);
                // Columns are added in the order of the layout controls, not in the order of the
                // headers.
                foreach (var ctrls in entityAppearance.Layoutinfo.Controls)
                {
                    Field field = fields.FirstOrDefault(p => p.Key.EqualsIgnoreCase(ctrls.Key));
                    // 在前端，或者列表页面不可见，且不在allowFields，不引出
                    if ((!this.View.StyleManager.GetVisible(ctrls) || !ctrls.IsBillVisible() || !ctrls.IsInitialLoadVisible()) &&
                        (ListUtils.IsEmpty(allowFields) || !allowFields.Any(a => a.EqualsIgnoreCase(ctrls.Key))))
                    {
                        fields.Remove(field);
                        continue;
                    }

                    // 单据的字段，排除相关项的受控字段
                    if (field != null)
                    {
                        #region 相关项类型=编码格式，引出编码字段
                        // A flex field shown by number becomes one string column per sub-field
                        // except FOpCode, named "Parent#Sub", for example field property A with
                        // sub-field B gives column "A#B".
                        if ((field is RelatedFlexGroupField) && (field as RelatedFlexGroupField).FlexDisplayFormat == FlexType.Format.Number)
                        {
                            var flexField = field as RelatedFlexGroupField;
                            var subFields = flexField.RelateFlexBusinessInfo.GetFieldList();
                            foreach (var sf in subFields)
                            {
                                if (!sf.Key.EqualsIgnoreCase("FOpCode"))
                                {
                                    excelFields.Add(new ExcelField() { Caption = (sf.Name).ToString(), FieldName = string.Format("{0}#{1}", field.PropertyName, sf.PropertyName), ColumnType = typeof(string) });
                                    result_list.Columns.Add(string.Format("{0}#{1}", field.PropertyName, sf.PropertyName));
                                }
                            }
                            continue;
                        }
                        #endregion

                        // Picture fields become byte arrays and integer fields become long; all
                        // other fields are strings.
                        Type type = typeof(string);
                        if (field is PictureField)
                        {
                            type = typeof(byte[]);
                        }
                        else if (field is IntegerField)
                        {
                            type = typeof(long);
                        }
                        // 有了这一行，就会引出界面的列
                        excelFields.Add(headers.FirstOrDefault(p => p.FieldName.EqualsIgnoreCase(field.PropertyName)));
                        result_list.Columns.Add(field.PropertyName, type);
                    }
                }
                AnalysisContext context = new AnalysisContext()
                {
                    View = this.View,
                    Context = this.View.Context,
                };
                foreach (DynamicObject data in dataSource)
                {
                    newRow = result_list.NewRow();
                    // 序号
                    if (entityAppearance.IsShowSeq && entity.SeqDynamicProperty != null)
                    {
                        // Copies the sequence value from the row object by the same property name
                        // used as the column name.
                        newRow[seqFieldKey] = data[seqFieldKey];
                    }
                    foreach (DataColumn column in result_list.Columns.Cast<DataColumn>())
                    {
                        // 处理相关项受控字段，将计算的所得的值，传递出去
                        #region MyRegion
                        string[] arraysField = column.ColumnName.Split(new char[] { '#' });
                        string parentFieldName = arraysField[0];
                        Field field = fields.FirstOrDefault(x => x.PropertyName == parentFieldName);
                        if (field != null)
                        {
                            Type fieldType = field.GetType();
                            // The full column name is passed, so a flex sub-column can resolve the
                            // value of its sub-field.
                            var value = context.GetFieldValue(field, fieldType, data, column.ColumnName);

                            // 解决数字会导出字符串0 的问题
                            if (value as string == string.Empty)
                            {
                                if (column.DataType == typeof(long))
                                {
                                    continue;
                                }
                            }
                            newRow[column] = value;
                        }
                        #endregion
                    }
                    result_list.Rows.Add(newRow);
                }

                // Entity names become sheet names and must be unique within one export; a repeated
                // name sets the error, and that entity gets no sheet.
                if (!entityNameKeyMaps.ContainsKey(entity.Name))
                {
                    entityNameKeyMaps.Add(entity.Name, entity.Key);
                }
                else
                {
                    string entityKeyA = entityNameKeyMaps[entity.Name];
                    string entityKeyB = entity.Key;
                    strErrMessage = string.Format(ResManager.LoadKDString("标示为【{0}】的实体，与标示为【{1}】的实体，名称相同，单据体导出失败，实体名称不允许重复！", "002012030036990", SubSystemType.BOS), entityKeyA, entityKeyB);
                    return;
                }
                // 添加sheet,写入数据
                helper.AddSheet(entity.Name);
                // 填充表头
                helper.FillMergeHeaders(excelFields, 0);
                // 导出到文件
                helper.ExportToFile(excelFields, result_list);

                result.Add(entityKey); 
                #endregion
            }
        }

        #region 构造多级表头
        /// <summary>
        /// Builds one header for each entity field that has an appearance in the entry layout or,
        /// failing that, in the form layout; fields with neither are left out, and a missing entry
        /// appearance gives an empty list.
        /// </summary>
        private List<ExcelField> CreateMergeHeaderList(List<Appearance> formAp, string entityKey)
        {
            List<ExcelField> mergeHeaders = new List<ExcelField>();
            EntityAppearance entityAp = this.View.LayoutInfo.GetEntityAppearance(entityKey);
            if (entityAp == null || entityAp.Entity == null)
            {
                return mergeHeaders;
            }
            List<Field> fields = entityAp.Entity.Fields;
            foreach (Field field in fields)
            {
                #region 列表头
                List<string> captions = new List<string>();
                //表单对象=基础资料实体
                Appearance controlAp = entityAp.Layoutinfo.Appearances.FirstOrDefault(x => x.Key.EqualsIgnoreCase(field.Key));
                // 基础资料分录界面无布局的情况
                if (controlAp == null)
                {
                    controlAp = formAp.FirstOrDefault(x => x.Key.EqualsIgnoreCase(field.Key));
                }
                if (controlAp == null)
                {
                    continue;
                }

                // 实体的布局属性中，cation属性以"&"分隔成数组重新赋值，数组个数就是多级表头的级数
                captions = controlAp.Caption[this.View.Context.UserLocale.LCID].Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // 从caption后部取出最后一个外字符串作为表头中的最后一级标签
                string caption = field.Name[this.View.Context.UserLocale.LCID];
                // If the split is empty (a blank caption or only '&'), the field's own name
                // becomes the caption and the prefix stays empty.
                if (captions.Count > 0)
                {
                    caption = captions.Last();
                    // Remove deletes the first equal item, so "X&X" leaves the prefix ["X"].
                    captions.Remove(caption);
                }

                Type type = field.GetType();
                mergeHeaders.Add(new ExcelField()
                {
                    Caption = caption,
                    FieldName = field.PropertyName,
                    Width = Convert.ToInt32(controlAp.Width.ToString()),
                    Profix = captions,
                    Align = (type == typeof(DecimalField) || type == typeof(IntegerField) || type == typeof(AmountField)) ? 1 : 0,
                    ColumnType = field.GetPropertyType(),
                    FieldKey = field.Key
                });
                #endregion
            }
            return mergeHeaders;
        }
        #endregion

        /// <summary>
        /// 文件存储路径
        /// </summary>
        /// <param name="fileName"></param>

        private void InitPath(string fileName)
        {
            // With no custom name, the name is the form name plus the system time in
            // yyyyMMddHHmmssff format; a custom name only gets ".xlsx" appended.
            fileName = string.IsNullOrEmpty(fileName) ? $"{this.View.BillBusinessInfo.GetForm().Name}_{TimeServiceHelper.GetSystemDateTime(this.View.Context).ToString("yyyyMMddHHmmssff")}.xlsx" : $"{fileName}.xlsx";
            // Runs after the extension is added and removes only '/', '\' and '+'.
            fileName = RemoveIllegalChar(fileName);
            // Both paths point to the same file in the temp folder: one path for writing it and
            // one for downloading it.
            this._FilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
            this._OutServicePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, fileName);

        }

        private string RemoveIllegalChar(string fileName)
        {
            string[] illegalChars = new string[] { @"/", @"\", @"+" };
            foreach (string c in illegalChars)
            {
                fileName = fileName.Replace(c, "");
            }
            return fileName;
        }

        /// <summary>
        /// 验证流量控制
        /// </summary>
        /// <returns></returns>
        private bool CheckIsFlowControlled()
        {
            // The check runs before any metadata or export work, so a flow-controlled server
            // produces only the error message.
            if (FileServerHelper.GetIsFlowControlled(this.View.Context))
            {
                this.View.ShowErrMessage(MessageResource.FlowControlledMessage);

                return true;
            }

            return false;
        }
    }
}
