/*
 * Declares part of a list plug-in class, described as the task order list plug-in, that derives
 * from BaseControlList and holds private per-instance state: two booleans that start false, plus a
 * LocaleValue and a string array that start null.
 */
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
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Web;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.Core.MFG;
using Kingdee.BOS.BusinessEntity.BillType;
using System;
using System.Security.Cryptography;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.ServiceHelper.ENG;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Const;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EnumConst.PRD;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata.EntityElement;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单列表插件
    /// </summary>
    [Description("任务单列表插件")]
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// Instance fields, so each plug-in object keeps its own values, starting from these
        /// defaults.
        /// </summary>
        private Boolean _isInvoked = false;
        private bool flag = false;
        /// <summary>
        /// Stays null until assigned, so any read of it must allow for null.
        /// </summary>
        private LocaleValue forceCloseReason = null;
        /// <summary>
        /// Null, not an empty array, until assigned, so any code that reads its length or iterates
        /// over it must check for null first.
        /// </summary>
        private string[] closeMoIds = null;
    }
}
