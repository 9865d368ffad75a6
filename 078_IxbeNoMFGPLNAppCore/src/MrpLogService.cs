/*
 * Implements the MRP log service interface in two groups. The log-writing and setup members throw
 * an MFGServiceException. The context-based query and cleanup members pass their work to a new
 * MrpLogToDbService created on each call. The class holds no fields and shares no state between
 * calls, so the members can be called in any order.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Core;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class MrpLogService : IMrpLogService
    {
        /// <summary>
        /// Throws MFGServiceException with code PLN_26990000 in module PLN. Its localized message
        /// asks for the method to be implemented in a subclass. The WriteLog overloads, Flush,
        /// SetLogInfoByMRPContext and UpdateLog below throw the same exception with the same
        /// arguments.
        /// </summary>
        public void Initialize(OperateOption option)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void WriteLog(object logObj)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void WriteLog(DynamicObject logData, DcxmlBinder binder)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void WriteLog(string message, Enu_MrpLogClass logClass = Enu_MrpLogClass.Information, Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void Flush()
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void SetLogInfoByMRPContext(OperateOption option)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void WriteLog(string message, System.DateTime logDateTime, Enu_MrpLogClass logClass = Enu_MrpLogClass.MRP_Normal, Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        public void UpdateLog(string message, Enu_MrpLogClass logClass = Enu_MrpLogClass.MRP_Normal, Enu_MrpLogDetailClass logDetailClass = Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false)
        {
            throw new MFGServiceException("PLN_26990000", "PLN", ResManager.LoadKDString("请在子类实现该方法", "0151515030009140", SubSystemType.MFG), new object[0]);
        }

        /// <summary>
        /// Creates MrpLogToDbService directly rather than through MrpLogFactoryMothod; both give
        /// the same type. The returned ids come entirely from that service for the given compute
        /// number and detail class.
        /// </summary>
        public List<long> GetAutoReleaseTargetBillInfo(Context ctx, string computeNo, Enu_MrpLogDetailClass logDetailClass)
        {
            IMrpLogService _mrpLogService = new MrpLogToDbService();
            return _mrpLogService.GetAutoReleaseTargetBillInfo(ctx, computeNo, logDetailClass);
        }

        public long GetLastestMrpLogId(Context ctx)
        {
            // Each call gets a new database-backed service, so nothing carries over between this
            // call and ClearMrpCalcConflict.
            IMrpLogService _mrpLogService = MrpLogFactoryMothod(ctx);
            return _mrpLogService.GetLastestMrpLogId(ctx);
        }

        public void ClearMrpCalcConflict(Context ctx)
        {
            IMrpLogService _mrpLogService = MrpLogFactoryMothod(ctx);
            _mrpLogService.ClearMrpCalcConflict(ctx);
        }

        public IOperationResult ClearOutCtrlData(Context ctx, OperateOption option)
        {
            // The variable is typed as the concrete class rather than the interface. Its operation
            // result is returned unchanged.
            MrpLogToDbService _mrpLogService = new MrpLogToDbService();
            return _mrpLogService.ClearOutCtrlData(ctx, option);
        }

        /// <summary>
        /// Does not read ctx and always returns a new MrpLogToDbService, so each caller gets its
        /// own instance.
        /// </summary>
        private IMrpLogService MrpLogFactoryMothod(Context ctx)
        {
            IMrpLogService _mrpLogService;
            _mrpLogService = new MrpLogToDbService();
            return _mrpLogService;
        }

        /// <summary>
        /// The empty body accepts any status, including the default D, and changes nothing.
        /// </summary>
        public void UpdateLogStatus(Enu_MrpCalcBillStatus logStatus = Enu_MrpCalcBillStatus.D)
        {
        }
    }
}
