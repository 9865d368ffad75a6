/*
 * Holds the metadata for one form operation: its key and numeric id, prompt texts, validations,
 * permission item, service class and service plug-ins. Numeric ids for the built-in operations are
 * static constants, and the static helpers compare them with OperationId. A runtime service comes
 * from CreateOperationService, which keeps one prototype per ServiceClass name in a static
 * concurrent cache that all instances and threads share. The menu helpers find an operation from a
 * bar item by passing the first parameter of a click action to the form's GetOperation. ReLoadKeys
 * and LoadKeys are two views of one list. GetAlterInfoContent fills prompt templates through a
 * lookup delegate that the caller supplies.
 */
using Kingdee.BOS;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Apm;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Text;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 操作元数据
    /// </summary>
    [Serializable, DataEntityType]
    public class FormOperation : IInheritProperty, IKingdeeProperty
    {
        /// <summary>
        /// 系统内置操作
        /// </summary>
        public static readonly long Operation_Audit = 1;            //审核单据
        /// <summary>
        /// The ids are neither contiguous nor ordered (26 follows 22, and 128 sits among the 60s),
        /// so compare them by exact value and never as ranges.
        /// </summary>
        public static readonly long Operation_Copy = 2;             //复制单据
        public static readonly long Operation_Delete = 3;           //删除单据
        public static readonly long Operation_DeleteEntry = 4;      //删除行
        public static readonly long Operation_Edit = 5;             //修改单据
        public static readonly long Operation_New = 6;              //创建新单据
        public static readonly long Operation_NewEntry = 7;         //插入行
        public static readonly long Operation_Save = 8;             //保存
        public static readonly long Operation_Submit = 9;           //提交
        public static readonly long Operation_View = 10;            //查看
        public static readonly long Operation_Print = 11;           //打印
        public static readonly long Operation_ConvertDraw = 12;     //单据转换
        public static readonly long Operation_First = 13;           //移至首单据
        public static readonly long Operation_Previous = 14;        //移至上单据
        public static readonly long Operation_Next = 15;            //移至下单据
        public static readonly long Operation_Last = 16;            //移至末单据
        public static readonly long Operation_ConvertPush = 17;     //下推           
        public static readonly long Operation_Close = 18;           //关闭
        public static readonly long Operation_InsertEntry = 19;     //插入行(插入新行在选中行的上方)
        public static readonly long Operation_Disable = 20;         //禁用 
        public static readonly long Operation_Enable = 21;          //启用
        public static readonly long Operation_ImportEntry = 22;     //导入
        public static readonly long Operation_UnAudit = 26;         //反审批
        public static readonly long Operation_ShowFlowChart = 27;         //查看流程图
        public static readonly long Operation_ShowApproveResult = 28;         //查看流程结果
        public static readonly long Operation_Refresh = 29;          //刷新
        public static readonly long Operation_Export = 30;          //导出
        public static readonly long Operation_AbortProcInst = 34134;    //终止流程
        public static readonly long Operation_AbortWithUnAuditProcInst = 34135; //终止流程(审核后)
        public static readonly long Operation_VisualIdentity = 34136;    //可视化预警管理
        public static readonly long Operation_ProcInstReminder = 34137; //人工催办
        public static readonly long Operation_ShowBackData = 34150;    //查看退回数据


        public static readonly long Operation_PrintSelect = 310;         //套打选择打印
        public static readonly long Operation_PrintPreviewSelect = 311; //套打选择预览

        public static readonly long Operation_CopyEntryRow = 31;      //当前行复制 / 拆分
        public static readonly long Operation_CopyEntryColumn = 32;   //复制当前列
        public static readonly long Operation_RelateBill = 33;   //关联查询
        public static readonly long Operation_ReturnData = 34;   //返回数据
        public static readonly long Operation_Filter = 35;   //过滤
        public static readonly long Operation_Allocate = 36;   //分配
        public static readonly long Operation_AutoAllocate = 777;   //智能分配
        public static readonly long Operation_AllocateVerUgrade = 6003;// 版本升级接口
		public static readonly long Operation_AllocateNetCtlView = 6004;//高级网控
        public static readonly long Operation_Share = 37;   //共享
        public static readonly long Operation_StatusConvert = 38;   //状态转换
        public static readonly long Operation_CancelAllocate = 39;   //取消分配
        public static readonly long Operation_Draft = 40;   //暂存
        public static readonly long Operation_FirstEntry = 41;   //移至首行
        public static readonly long Operation_PreviousEntry = 42;   //移至上行
        public static readonly long Operation_NextEntry = 43;   //移至下行
        public static readonly long Operation_LastEntry = 44;   //移至末行
        public static readonly long Operation_DoNothing = 45;   //不做为
        public static readonly long Operation_WizardIssue = 46;   //发布
        public static readonly long Operation_WizardCancelIssue = 47;   // 发布（取消发布）
        public static readonly long Operation_PrintPreview = 48;   //打印预览
        public static readonly long Operation_QueryPurPrice = 49;   //查看采购价格
        public static readonly long Operation_QuerySalPrice = 50;   //查看销售价格
        public static readonly long Operation_QueryStock = 51;   //查看现存量
        public static readonly long Operation_Push = 52;   //推式转单（拉单）
        public static readonly long Operation_Draw = 53;   //拉式转单（拉单）
        public static readonly long Operation_ReportConnBill = 54; // 拉单至当前
        public static readonly long Operation_ReportConnDetail = 55; // 拉单明细维护
        public static readonly long Operation_UserParameterSetting = 56; // 用户参数设置
        public static readonly long Operation_PrintSetting = 57; // 打印设置
        public static readonly long Operation_PrintPageSetting = 58; // 页面设置
        public static readonly long Operation_NoteTemplateSetting = 59; // 套打模板设置
        public static readonly long Operation_Issue = 60; // 发布
        public static readonly long Operation_CancelIssue = 61; // 取消发布
        /// <summary>
        /// Although its number is far from 60 and 61, this id belongs to the same group as them in
        /// GetIssueOperationId.
        /// </summary>
        public static readonly long Operation_IssueQuery = 128; // 查询已发布单据
        public static readonly long Operation_AttachmentMgr = 62; // 附件管理
        public static readonly long Operation_EntityAttachmentMgr = 63; // 分录附件管理
        public static readonly long Operation_ExportData = 64; //导出
        public static readonly long Operation_ImportData = 65; //导入
        public static readonly long Operation_Track = 66; // 追踪
        public static readonly long Operation_BatchCopy = 67;//批量复制单据
        public static readonly long Operation_QueryPurPriceList = 68;// 采购价格表查询
        public static readonly long Operation_BatchFill = 69;   //批量填充 
        public static readonly long Operation_PatchSelectedPrintPreview = 70;//批量打印预览-选中
        public static readonly long Operation_PatchAllPrintPreview = 71;//批量打印预览-全部
        public static readonly long Operation_PatchSelectedPrint = 72;//批量打印-选中
        public static readonly long Operation_PatchAllPrint = 73;//批量打印-全部

        public static readonly long Operation_PrintMergeAll = 300;          //套打合并打印全部
        public static readonly long Operation_PrintMergeSelected = 301;    //套打合并打印单据选择
        public static readonly long Operation_PrintMergeAllPreview = 302;  //套打合并预览全部
        public static readonly long Operation_PrintMergeSelectedPreview = 303; //套打合并预览单据选择
        public static readonly long Operation_ReportNotePrintPreview = 312; // 报表拆分打印预览
        public static readonly long Operation_ReportNotePrint = 313; // 报表拆分打印
        public static readonly long Operation_BatchMergeSelectedEtyPreview = 993;  //批量合并选中分录预览
        public static readonly long Operation_BatchMergeSelectedEntityPrint = 994; //批量合并选中分录打印
        public static readonly long Operation_BatchSelectedEntityPreview = 995;    //批量选中分录预览
        public static readonly long Operation_BatchSelectedEntityPrint = 996;      //批量选中分录打印
        public static readonly long Operation_PrintExport = 998;                   //打印导出
        public static readonly long Operation_PrintExportSelectedEntity = 1155;     //打印选中分录导出
        public static readonly long Operation_BatchSelectedSubEntityPreview = 82013;//批量打印子分录预览
        public static readonly long Operation_BatchSelectedSubEntityPrint = 82014;//批量打印子分录打印
        public static readonly long Operation_BatchMergeSubEntityPreview = 82015;//批量合并子分录预览
        public static readonly long Operation_BatchMergeSubEntityPrint = 82016;//批量合并子分录打印

        public static readonly long Operation_GenerateLotByCodeRule = 74;  // 通过编码规则生成属性批号
        public static readonly long Operation_QueryLotMaster = 75;         // 属性批号查看
        public static readonly long Operation_LookUpAllocInfo = 77;          //查看分配结果
        public static readonly long Operation_LangTextTranslate = 400; //自动翻译
        public static readonly long Operation_QueryUnAllocatedBD = 110;      //未分配数据查看
        public static readonly long Operation_BatchFillAll = 180;   //分录批量填充 
        public static readonly long Operation_MoveToSpecifyRow = 203; //移动到指定分录

        public static readonly long Operation_AttachFastUpload = 113; // 附件管理快速上传
        public static readonly long Operation_EntityAttachFastUpload = 114; // 分录附件快速上传
        public static readonly long Operation_ASCGetImagePage = 150; // 查看常用计算机

        public static readonly long Operation_AddToDataCollection = 82003; // 加入采集
        public static readonly long Operation_OpenDataCollection = 82004; // 打开采集
        public static readonly long Operation_ReturnDataCollection = 82005; // 返回并重开采集
        public static readonly long Operation_ReturnAndClearDataCollection = 401; // 返回并清空采集

        public static readonly long Operation_CancelAssign = 87;                 //取消指派
        public static readonly long Operation_TrackUp = 80;                      //流程追踪（上游）
        public static readonly long Operation_TrackDown = 81;                    //流程追踪（下游）
        public static readonly long Operation_SendSMS = 6000;                 // 短信发送
        public static readonly long Operation_SendMail = 82007;                  //邮件发送
        public static readonly long Operation_SpecPush = 88;                     //特殊下推
        public static readonly long Operation_SpecDraw = 89;                     //特殊拉单
        public static readonly long Operation_TrackAllFlows = 90;                //显示所有关联单据
        public static readonly long Operation_ExportByImportTemplate = 94;       //导出到导入模板
        public static readonly long Operation_PayItemAllocate = 121;       //付款财务资料自动分配
        public static readonly long Operation_PayItemCancelAllocate = 122; //清除分配金额

        public static readonly long Operation_EntityExport = 80155;           //分录导出
        public static readonly long Operation_CopyEntryRowFollowCurrent = 82000;    //剩余分录补齐到100行
        public static readonly long Operation_BulkEdit = 80026;           //批量编辑
        public static readonly long Operation_VelvaLiaCosmic = 1200;//云之家宇宙模式

        public static readonly long Operation_UnBackData = 34155;    //撤销回退


        /// <summary>
        /// Backing field for Id. The Id getter writes to it, so reading Id can change it.
        /// </summary>
        protected string id;
        public static readonly string OPERATION_SERVICECLASSEXT = "ServiceClassExt";
        public static readonly string OPERATION_ID = "Id";
        /// <summary>
        /// Cache of prototype services keyed by ServiceClass name, shared by every FormOperation in
        /// the process. A null result from the factory is stored too, so once a name fails to
        /// resolve, later calls for that name keep returning null.
        /// </summary>
        private static ConcurrentDictionary<string, IFormOperation> _operatonServiceTypes = new ConcurrentDictionary<string, IFormOperation>();
        /// <summary>
        /// The collections start out non-null, so CreateServicePlugIns and code that adds
        /// validations or keys can work without null checks. EnabledStates, Parmeter and the
        /// LocaleValue texts are not set here and stay null.
        /// </summary>
        public FormOperation()
        {
            Validations = new List<AbstractValidation>();
            ServicePlugins = new List<PlugIn>();
            AppBusinessService = new List<FormBusinessService>();
            ReLoadKeys = new List<string>();
            // "null" reads back as an empty reload-key list, so ReLoadKeys stays empty after this.
            LoadKeys = "null";
            PermissionItemId = "";
            WriteOperateLog = true;// DefaultValue不起作用
        }

        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // While the shared flag is on, every read replaces the stored id with Operation,
                // so a value given through the setter is lost on the next read.
                if (AbstractElement._bUpdateIdToKey)
                {
                    id =this.Operation;
                }
                // A null or empty id falls back to Operation and is stored. For example, with id
                // null and Operation "Save", the getter returns "Save" and keeps it. If Operation
                // is null as well, the result is null.
                id = string.IsNullOrEmpty(id) ? this.Operation : id;
                return id;
            }
            set { id = value; }
        }

        [SimpleProperty]
        public string Operation
        {
            get;
            set;
        }

        [Obsolete("废弃，此属性不再维护")]
        public string AlertAfterOp
        {
            get;
            set;
        }
        /// <summary>
        /// 操作前的提示信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue BeforeOpAlterInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 操作后的提示信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue AfterOpAlterInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 操作失败时提示信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue AfterOpFailedInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Numeric id that the static helpers compare with the Operation_* constants. It is
        /// separate from the string key held in Operation.
        /// </summary>
        [SimpleProperty]
        public long OperationId
        {
            get;
            set;
        }
        
        [SimpleProperty]
        public LocaleValue OperationName
        {
            get;
            set;
        }
        [ComplexProperty]
        public OperationParameter Parmeter
        {
            get;
            set;
        }

        [CollectionProperty]
        public List<AbstractValidation> Validations
        {
            get;
            set;
        }
        [SimpleProperty, DefaultValue("")]
        public string PermissionItemId
        {
            get;
            set;
        }

        /// <summary>
        /// JsonIgnore keeps this object out of Newtonsoft serialization, so it has to be set again
        /// after the metadata is deserialized.
        /// </summary>
        [JsonIgnore]
        public DynamicObject PermissionItem
        {
            get;
            set;
        }
        /// <summary>
        /// The comparison is ordinal and ignores case, so "save" matches "Save". A null or empty
        /// argument returns false. Operation must not be null, or the Equals call throws
        /// NullReferenceException.
        /// </summary>
        public bool IsEqualOperation(string operation)
        {
            if (StringUtils.IsEmpty(operation))
            {
                return false;
            }

            if (this.Operation.Equals(operation, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        [SimpleProperty]
        public bool IsConfirm
        {
            get;
            set;
        }

        public string ConfirmInfo
        {
            get;
            set;
        }

        [SimpleProperty]
        public string OperEleIds
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor does not set this set, so it is null until someone assigns it.
        /// </summary>
        public HashSet<string> EnabledStates
        {
            get;
            set;
        }

        
        [SimpleProperty, DefaultValue(true)]
        public bool WriteOperateLog
        {
            get;
            set;
        }

        [SimpleProperty, DefaultValue(false)]
        public bool ShowAffectInfo
        {
            get;
            set;
        }
        [SimpleProperty, DefaultValue(false)]
        [Obsolete]
        public bool OpAutoRepairNo
        {
            get;
            set;
        }

        /// <summary>
        /// 网络控制对象
        /// </summary>
        [JsonIgnore]
        public NetworkCtrlObject NetworkCtrlObject { get; set; }

        /// <summary>
        /// 操作成功的是重刷的单据内码列表
        /// </summary>
        public List<string> ReLoadKeys { get; set; }

        /// <summary>
        /// 操作成功的是重刷的单据内码，以逗号分隔开
        /// </summary>
        [SimpleProperty, DefaultValue("null")]
        public string LoadKeys
        {
            // LoadKeys is a JSON view of ReLoadKeys, not separate storage; setting it replaces the
            // whole list, with an empty one for "null".
            get
            {
                return KDObjectConverter.SerializeObject(ReLoadKeys);
            }
            set
            {
                ReLoadKeys = KDObjectConverter.DeserializeObject<List<string>>(value) ?? new List<string>();
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// 操作服务实体
        /// </summary>
        /// <returns></returns>
        public IFormOperation CreateOperationService()
        {
            // Each call returns the object obtained from GetNewInstance on the cached prototype,
            // after pointing it back at this operation. A missing ServiceClass, a type that cannot
            // be resolved, or a type that does not implement IFormOperation all give null.
            if (this.ServiceClass == null)
            {
                return null;
            }

            // Under contention GetOrAdd may run this factory more than once for the same name, but
            // only one result is stored and returned, so the constructor of the service type must
            // tolerate extra instantiations.
            var operationClass = _operatonServiceTypes.GetOrAdd(ServiceClass, (svcClass) =>
            {
                Type svcType = TypesContainer.GetOrRegister(svcClass); //反射出的Type缓存查略委托中
                if (svcType == null)
                {
                    return null;
                }

                // The "as" cast turns a type that does not implement IFormOperation into null, and
                // the cache then keeps that null.
                return Activator.CreateInstance(svcType) as IFormOperation;
            });
            if (operationClass == null)
            {
                return null;
            }
            IFormOperation f = operationClass.GetNewInstance();
            // The back-reference lets the service read this operation's settings. It is set on the
            // new object, never on the cached prototype.
            f.FormOperation = this;
            return f;
        }
        public override string ToString()
        {
            
            // OperationName must be non-null, or this throws. For example, a name of "Save" and an
            // Operation of "Save" give "Save-Save".
            return this.OperationName.ToString() + "-" + this.Operation;
        }

        [CollectionProperty]
        public List<PlugIn> ServicePlugins
        {
            get;
            set;
        }

        /// <summary>
        /// Wraps this operation as a click-action service. ActionId is fixed and Parameters holds
        /// the operation key as the single element of a JSON-style array: Operation "Save" gives
        /// ["Save"]. Quotes inside the key are not escaped.
        /// </summary>
        public FormBusinessService ConvertFormBusinessService()
        {
            FormBusinessService service = new FormBusinessService();
            service.ActionId = 23;
            service.Parameters = string.Format("[\"{0}\"]", this.Operation);
            return service;
        }

        /// <summary>
        /// Name of the service type. It is passed to TypesContainer and also serves as the key of
        /// the static prototype cache.
        /// </summary>
        public string ServiceClass { get; set; }
        
        /// <summary>
        /// Returns the plug-ins in the order of ServicePlugins, leaving out disabled entries and
        /// any entry whose creation failed. When no plug-ins are configured the result is an empty
        /// list, never null.
        /// </summary>
        public virtual List<AbstractOperationServicePlugIn> CreateServicePlugIns(Context ctx, BusinessInfo info)
        {
            List<AbstractOperationServicePlugIn> plugins = new List<AbstractOperationServicePlugIn>();
            foreach (var plugin in this.ServicePlugins)
            {
                if (!plugin.IsEnabled)
                    continue;
                var p = CreateServicePlugIn(plugin);
                if (p != null)
                {
                    plugins.Add(p);
                }
            }
           
            return plugins;
        }

        /// <summary>
        /// PlugInType 1 builds a Python plug-in from the compiled script, the base code and the
        /// source script. Any other type is resolved by ClassName and created through
        /// ApmProxyHelper.CreateProxy. Every exception is swallowed and null is returned, so a
        /// broken plug-in drops out of CreateServicePlugIns without an error.
        /// </summary>
        private AbstractOperationServicePlugIn CreateServicePlugIn(PlugIn plugin)
        {
            try
            {
                if (plugin.PlugInType == 1)
                {
                    return new PythonOperationServicePlugIn(plugin.GenerateCompiledPython(), plugin.GetBaseCode(), plugin.PyScript);
                }
                else
                {
                    Type pitype = TypesContainer.GetOrRegister(plugin.ClassName);
                    if (pitype == null)
                    {
                        return null;
                    }
                    return ApmProxyHelper.CreateProxy<AbstractOperationServicePlugIn>(pitype);
                }
                
            }
            catch
            {
                return null;
            }
        }
        [CollectionProperty]
        public List<FormBusinessService> AppBusinessService
        {
            get;
            set;
        }

        /// <summary>
        /// 元数据克隆
        /// 对象深复制
        /// </summary>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

        public bool IsInheritElement
        {
            get;
            set;
        }
        public bool IsKingdeeElement
        {
            get;
            set;
        }

        [SimpleProperty]
        public string ServiceDesignerClass
        {
            get;
            set;
        }

        private static object sync = new object();
        /// <summary>
        /// 分配相关API
        /// </summary>
        public static List<long> GetAllocateOperationId()
        {
            // A new list is built on each call, so callers may change it. It holds six ids, and
            // Operation_AllocateVerUgrade is not among them.
            return new List<long>() { Operation_Allocate, Operation_CancelAllocate, Operation_LookUpAllocInfo, Operation_QueryUnAllocatedBD, Operation_AutoAllocate, Operation_AllocateNetCtlView };
        }

        public static List<long> GetNavigationOperationId()
        {
            // First, previous, next and last record navigation, ids 13 to 16.
            return new List<long>() { Operation_First, Operation_Previous, Operation_Next, Operation_Last };
        }

        public static List<long> GetIssueOperationId()
        {
            // Covers both the plain and the wizard publish pairs, plus the published-bill query
            // with id 128.
            return new List<long>() { Operation_Issue, Operation_CancelIssue, Operation_WizardIssue , Operation_WizardCancelIssue, Operation_IssueQuery};
        }

        /// <summary>
        /// For each bar item, the operation comes from the first parameter of the first click
        /// action. Items with no action, no parameter or no matching operation are skipped. The
        /// main bar item with the same key is shown or hidden when its OperationId appears in
        /// operationids. Items that do not match keep their current visibility. For example,
        /// passing GetNavigationOperationId() with false hides the items bound to ids 13 to 16. A
        /// null barMenus does nothing.
        /// </summary>
        public static void SetMenuVisibleByOperationId(IDynamicFormView view, BarDataManager barMenus, IEnumerable<long> operationids, bool bVisible)
        {
            if (barMenus == null)
            {
                return;
            }

            foreach(BarItem item in barMenus.BarItems)
            {
                // 直接菜单指定Performance方法
                if (ListUtils.IsEmpty(item.ClickActions))
                {
                    continue;
                }
                string[] parameters = item.ClickActions[0].GetParameters();
                if (ListUtils.IsEmpty(parameters))
                {
                    continue;
                }
                FormOperation thisOp = view.BillBusinessInfo.GetForm().GetOperation(parameters[0]);
                if (thisOp == null)
                {
                    continue;
                }

                // This key is toggled whatever operationids holds, but only after its click action
                // has resolved to an operation.
                if (item.Key == "tbAllocateLogView")
                {
                    view.GetMainBarItem(item.Key).Visible = bVisible;
                }

                // Duplicate ids in operationids only set the same visibility again, with no other
                // effect.
                foreach (long operationid in operationids)
                {
                    if (thisOp.OperationId == operationid)
                    {
                        view.GetMainBarItem(item.Key).Visible = bVisible;

                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the item does not resolve. No Operation_* constant has the value 0.
        /// </summary>
        public static long GetOperationIdByMenuBar(IDynamicFormView view, BarItem item)
        {
            FormOperation operation = GetOperationByMenuBar(view, item);
            if (operation == null)
            {
                return 0;
            }

            return operation.OperationId;
        }

        /// <summary>
        /// Only the first click action and its first parameter are read. Other actions on the item
        /// are ignored, unlike in the scanning GetFormOperations overload. view must be non-null
        /// when the item has parameters.
        /// </summary>
        public static FormOperation GetOperationByMenuBar(IDynamicFormView view, BarItem item)
        {
            if (item == null)
            {
                return null;
            }

            if (ListUtils.IsEmpty(item.ClickActions))
            {
                return null;
            }

            string[] parameters = item.ClickActions[0].GetParameters();
            if (ListUtils.IsEmpty(parameters))
            {
                return null;
            }

            return view.BillBusinessInfo.GetForm().GetOperation(parameters[0]);
        }
        /// <summary>
        /// Returns "" when the item does not resolve, the same value the constructor gives
        /// PermissionItemId by default.
        /// </summary>
        public static string GetPermissionItemIdByMenuBar(IDynamicFormView view, BarItem item)
        {
            FormOperation operation = GetOperationByMenuBar(view, item);
            if (operation == null)
            {
                return "";
            }

            return operation.PermissionItemId;
        }

        /// <summary>
        /// 查询指定表单元数据的操作集合
        /// </summary>
        /// <param name="formMetadata">表单元数据</param>
        /// <returns>操作集合</returns>
        public static List<FormOperation> GetFormOperations(FormMetadata formMetadata)
        {
            var opers = new List<FormOperation>();
            var businessInfo = formMetadata.BusinessInfo;
            foreach (var layout in formMetadata.LayoutInfos)
            {
                CreateFormOperations(businessInfo, layout.GetFormAppearance().Menu, opers);
                CreateFormOperations(businessInfo, layout.GetFormAppearance().ListMenu, opers);

                foreach (var entityAppearance in layout.GetEntityAppearances())
                {
                    // Other kinds of entity appearance are skipped, so their menus add nothing.
                    if (entityAppearance is EntryEntityAppearance entryEntityAppearance)
                    {
                        CreateFormOperations(businessInfo, entryEntityAppearance.Menu, opers);
                        CreateFormOperations(businessInfo, entryEntityAppearance.ContextMenu, opers);
                    }
                }
            }
            return opers;
        }
        /// <summary>
        /// 创建菜单绑定的FormOperation
        /// </summary>
        /// <param name="info"></param>
        /// <param name="barDataManager"></param>
        /// <param name="operations"></param>
        private static void CreateFormOperations(BusinessInfo info, BarDataManager barDataManager,
            List<FormOperation> operations)
        {
            var barItemOperation = GetFormOperations(info, barDataManager);
            foreach (var operation in barItemOperation)
            {
                if (!operations.Contains(operation))
                {
                    operations.Add(operation);
                }
            }
        }

        /// <summary>
        /// Unlike GetOperationByMenuBar, this reads every click action on every item. It does no
        /// de-duplication, so an operation bound twice appears twice. A null manager returns an
        /// empty list.
        /// </summary>
        public static List<FormOperation> GetFormOperations(BusinessInfo info, BarDataManager barDataManager)
        {
            var opers = new List<FormOperation>();
            if (barDataManager == null)
            {
                return opers;
            }
            for (int i = 0; i < barDataManager.BarItems.Count; i++)
            {
                
                if (ListUtils.IsEmpty(barDataManager.BarItems[i].ClickActions))
                {
                    continue;
                }

                foreach (FormBusinessService service in barDataManager.BarItems[i].ClickActions)
                {
                    string[] parameters = service.GetParameters();
                    if (ListUtils.IsEmpty(parameters))
                    {
                        continue;
                    }
                    FormOperation oper = info.GetForm().GetOperation(parameters[0]);
                    if (oper != null)
                    {
                        opers.Add(oper);
                    }
                }
            }

            return opers;
        }


        /// <summary>
        /// Fills the success prompt template. See GetAlterInfoContent for how the template is
        /// split.
        /// </summary>
        public string GetSuccessAlterContent(Func<string, object> GetItemData)
        {
            return GetAlterInfoContent(this.AfterOpAlterInfo,GetItemData);
        }

        /// <summary>
        /// Fills the failure prompt through the same template routine as the success prompt.
        /// </summary>
        public string GetFailedAlterInfoContent(Func<string, object> GetItemData)
        {
            return GetAlterInfoContent(this.AfterOpFailedInfo, GetItemData);
        }

        /// <summary>
        /// Splits the template into pieces and passes each piece to GetItemData. A null result
        /// keeps the piece as literal text. A DynamicObject adds its Name in quotes. Any other
        /// non-blank value adds its text in quotes. For example, "Bill {FBillNo} saved", where only
        /// FBillNo maps to "B001", gives Bill "B001" saved.
        /// </summary>
        protected string GetAlterInfoContent(LocaleValue alterInfoLocale,Func<string, object> GetItemData)
        {
            // A null, empty or whitespace template gives an empty string, and GetItemData is never
            // called.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(alterInfoLocale))
            {
                return string.Empty;
            }
            string result = alterInfoLocale.ToString();
            var sb = new StringBuilder();
            string[] wordsArray;
            // If the template contains a double quote, only quotes act as delimiters. Otherwise
            // "}" is changed to "{" so that both braces act as delimiters. The delimiters
            // themselves never reach the output.
            if (result.Contains('"'))
            {
                wordsArray = result.Split('"');
            }
            else
            {
                result = result.Replace("}", "{");
                wordsArray = result.Split('{');
            }
            foreach (string keyWordItem in wordsArray)
            {
                var data = GetItemData(keyWordItem);
                if (data == null)
                {
                    // 没取到数据
                    sb.Append(keyWordItem); 
                }
                else if (data is DynamicObject dData)
                {
                    // A DynamicObject whose type has no Name property adds nothing, so its piece
                    // disappears from the output. A Name value of null would throw on ToString.
                    if (dData.DynamicObjectType.Properties.TryGetValue("Name", out DynamicProperty dynamicProperty))
                    {
                        sb.Append("\"" + dData["Name"].ToString() + "\"");
                    }
                }
                else if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(data))
                {
                    sb.Append("\"" + data.ToString() + "\"");
                }
            }
            return sb.ToString();
        }
    }
}
