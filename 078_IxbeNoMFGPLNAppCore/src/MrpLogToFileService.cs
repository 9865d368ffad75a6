/*
 * Implements the MRP log service and, during initialization, snapshots the current plan scheme
 * into a history record. Initialize reads the extension service provider from the operate option,
 * resolves the context and loads the PLN_MRPLOG metadata. It then calls CloneSchemedata, which
 * copies the global data context's scheme into the PLN_PLANSCHEME_HIS type, saves it and puts the
 * saved copy back into the global data context.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;


namespace IxbeNo.MFG.PLN.App.Core
{
    #region MRP计算日志文档
    /// <summary>
    /// MRP计算日志文档
    /// </summary>
    public class MrpLogToFileService : IMrpLogService
    {
        /// <summary>
        /// 扩展服务对象
        /// </summary>
        protected IxbeNo.Core.MFG.IExtendServiceProvider ServiceProvider { get; private set; }

		/// <summary>
		/// 上下文
		/// </summary>
		public Context Context { get; private set; }

		/// <summary>
		/// 元数据
		/// </summary>
		public FormMetadata FormMetadata { get; private set; }

        /// <summary>
        /// 初始化Mrp日志服务对象
        /// </summary>
        /// <param name="option"></param>
        public void Initialize(OperateOption option)
        {
            // The null check runs before any property is set, so a failed call leaves
            // ServiceProvider, Context and FormMetadata null.
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }

            IxbeNo.Core.MFG.IExtendServiceProvider serviceProvider = null;

            // The provider is looked up under the assembly-qualified name of its interface; if it
            // is missing, an ArgumentNullException named serviceProvider is thrown and no property
            // is assigned.
            if (option.TryGetVariableValue<IxbeNo.Core.MFG.IExtendServiceProvider>(typeof(IxbeNo.Core.MFG.IExtendServiceProvider).AssemblyQualifiedName, out serviceProvider))
            {
                // 获取扩展服务提供类对象
                this.ServiceProvider = serviceProvider;

                // 初始化上下文
                this.Context = this.ServiceProvider.GetService<Context>();

                // 初始化元数据
                this.FormMetadata = AppServiceContext.MetadataService.Load(this.Context, "PLN_MRPLOG", true) as FormMetadata;

                // This call must come after ServiceProvider and Context are set, because
                // CloneSchemedata uses both. Its return value is discarded; callers see the copy
                // through the global data context instead.
                CloneSchemedata();
            }
            else
            {
                throw new ArgumentNullException("serviceProvider");
            }
        }

        public void WriteLog(object logObj) { }

        public void WriteLog(DynamicObject logData, DcxmlBinder binder) { }

        public void WriteLog(string message, DateTime logDateTime, Enu_MrpLogClass logClass = Enu_MrpLogClass.Information, Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false) { }

        public void WriteLog(string message, Enu_MrpLogClass logClass = Enu_MrpLogClass.Information, Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false) { }

        public void UpdateLogStatus(Enu_MrpCalcBillStatus logStatus = Enu_MrpCalcBillStatus.D) { }

        public void Flush() { }

        public List<long> GetAutoReleaseTargetBillInfo(Context ctx, string computeNo, Enu_MrpLogDetailClass logDetailClass) { return new List<long>(); }

        /// <summary>
        /// 创建计算流水方案备份数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject CloneSchemedata()
        {
            // The scheme read here is replaced at the end of this method, so a second call would
            // clone the history copy rather than the original scheme.
            MrpGlobalDataContext gdc = this.ServiceProvider.GetService<MrpGlobalDataContext>();
            DynamicObject cloneSchemeData = gdc.SchemaData;
            FormMetadata hisFormMeta = AppServiceContext.MetadataService.Load(Context, "PLN_PLANSCHEME_HIS", true) as FormMetadata;
            DynamicObjectType hisFormDynamicObjType = hisFormMeta.BusinessInfo.GetDynamicObjectType();
            // Cloning into the history form's object type makes the copy save under
            // PLN_PLANSCHEME_HIS instead of the source scheme's form.
            var hisPlanScheme = OrmUtils.Clone(cloneSchemeData, hisFormDynamicObjType, false, true) as DynamicObject;
            // Marks the clone as dirty so the save below treats it as changed data.
            hisPlanScheme.GetDataEntityType().SetDirty(hisPlanScheme, true);
            ((PlanSchemaDataView)hisPlanScheme).FFormId = "PLN_PLANSCHEME_HIS";
            ((PlanSchemaDataView)hisPlanScheme).Id = 0L;
            ((PlanSchemaDataView)hisPlanScheme).ComputeId = gdc.ComputeId;//计算流水号
            // Id was reset to 0 above, so the clone does not carry the source scheme's key before
            // a key is assigned below.
            AppServiceContext.DBService.LoadReferenceObject(Context, new DynamicObject[] { hisPlanScheme }, hisFormDynamicObjType, false);
            // MsterID is copied from Id only after this key assignment; moving that copy earlier
            // would store 0 (e.g. new Id 1001 gives MsterID 1001).
            AppServiceContext.DBService.AutoSetPrimaryKey(Context, new DynamicObject[] { hisPlanScheme }, hisFormDynamicObjType);
            ((PlanSchemaDataView)hisPlanScheme).MsterID = ((PlanSchemaDataView)hisPlanScheme).Id;
            // Persists the history record, tagged with the current ComputeId, in the database.
            MFGDataManagerUtil.SaveData(Context, new object[] { hisPlanScheme }, hisFormDynamicObjType, true, true);
            // Later readers of SchemaData get the saved history record rather than the original
            // scheme.
            gdc.SetSchemeData(hisPlanScheme);

            return hisPlanScheme;
        }

        public long GetLastestMrpLogId(Context ctx)
        {
            return 0;
        }

        public void ClearMrpCalcConflict(Context ctx) { }

        public IOperationResult ClearOutCtrlData(Context ctx, OperateOption option)
        {
            return null;
        }

        public void UpdateLog(string message, Enu_MrpLogClass logClass = Enu_MrpLogClass.Information, Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false) { }

        public void SetLogInfoByMRPContext(OperateOption option) { }
    }
    #endregion
}
