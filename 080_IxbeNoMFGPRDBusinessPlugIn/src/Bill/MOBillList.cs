using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using IxbeNo.Core.MFG.Common.CommonFilter;
using IxbeNo.Core.MFG.Common.CommonParam;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EnumConst.ENG;
using IxbeNo.MFG.RDO;
using IxbeNo.Core.MFG.PRD.PDUtils;
using IxbeNo.Core.MFG.PRD.CloseParams;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD.TaskServices;
using IxbeNo.Core.MFG.PRD.PDJsonModel;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SCM.SUB;
using IxbeNo.MFG.PRD.ServiceHelper.ControlStep;
using IxbeNo.MFG.ServiceHelper.STK.LGR;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Web;
using IxbeNo.Core.BD.Model;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.PRD.PDMOBill;
using IxbeNo.Core.MFG.PRD.TaskPlan.Common;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityExtend;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.PLNEntity;
using IxbeNo.MFG.BusinessCommon;
using Formula = IxbeNo.Core.MFG.ENG.ParamOption.CommonFormulaConvert;
using Kingdee.BOS.BusinessEntity.BusinessImport;
using IxbeNo.Core.MFG;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Context;
using IxbeNo.Core.MFG.EnumConst.PLN;
using IxbeNo.Core.MFG.EnumConst.STK;
using IxbeNo.Core.MFG.PRD.Scheduling;
using IxbeNo.Core.MFG.PRD.ParamOption.PLM;
using IxbeNo.MFG.PRD.Common.BusinessEntity.Scheduling;
using IxbeNo.Core.MFG.PRD.ParamOption.PRDUtils;
using IxbeNo.Core.MFG.PRD.TaskPlan;
using IxbeNo.Core.MFG.PLN.Entity;
using IxbeNo.Core.MFG.PRD.ParamOption.Common;
using IxbeNo.Core.MFG.PDM75;
using IxbeNo.Core.MFG.PRD.Lib;
using IxbeNo.Core.MFG.PRD.ParamOption.Split;
using IxbeNo.MFG.PRD.Common.BusinessEntity;
using IxbeNo.MFG.PLN.BusinessEntity;
using MOSKEntity = IxbeNo.Core.MFG.SKEntity.MO.BillMo;
using PICKSKEntity = IxbeNo.Core.MFG.SKEntity.STK.PickMtrl;
using IxbeNo.Core.MFG.PRD.TaskPlan.WorkCharge.EntityForSave;
using IxbeNo.Core.SCM.Message;
using IxbeNo.MFG.PRD.BusinessEntity;
using System;
using System.Security.Cryptography;
using MOFormEntity = IxbeNo.MFG.PRD.BusinessEntity.BillMo;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using IxbeNo.Core.MFG.PRD.PDRes;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.Core.PRD.WIP;
using IxbeNo.MFG.ServiceHelper.ENG.ECN;
using IxbeNo.Core.MFG.EnumConst.OPC;
using PAEZ;
using Kingdee.BOS.Core.DataEntity;
using Kingdee.BOS.Core.Metadata.ReportElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Const;
using IxbeNo.Core.MFG.RFC;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EnumConst.PRD;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Workflow.ServiceHelper.Messages;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.MFG.PRD.Opt.App;
using IxbeNo.Core.MFG.PS;
using IxbeNo.Core.MFG.Utils.SVC;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.PRD.PHM;
using Kingdee.BOS.Core.BusinessFlow;
using IxbeNo.Core.MFG.SubTimer;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.PRD.MFGReportFormQuery;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单列表插件
    /// </summary>
    [Description("任务单列表插件")]
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// Instance field, so each list plug-in object keeps its own value, starting false. Other
        /// partial parts of this class can change it, so any read must allow for either value.
        /// </summary>
        private Boolean _isInvoked = false;
        /// <summary>
        /// Starts false. Its meaning comes only from where the other partial parts of this class
        /// set and read it, so check every use before changing the default or reusing it.
        /// </summary>
        private bool flag = false;
        /// <summary>
        /// Null until assigned. A LocaleValue holds text per locale, so readers must handle both
        /// null and a locale with no text.
        /// </summary>
        private LocaleValue forceCloseReason = null;
        /// <summary>
        /// Null until assigned, which differs from an empty array. Code that loops over or counts
        /// these ids needs a null check first.
        /// </summary>
        private string[] closeMoIds = null;
    }
}
