/*
 * Builds a spreadsheet control for financial reports on top of GARTEDORWorkBook. Almost every
 * report header value lives as text in the workbook's Names collection, and typed properties
 * convert it, turning blank text into a default. InitFromEDalvaVia loads an EDalvaVia into the
 * control: it copies the header, opens the stored blob, reads the report options and registers
 * custom functions. GetEDalvaVia builds an EDalvaVia back from the same properties. Drill-through
 * commands parse an ACCT formula into a parameter dictionary, add book, account and currency ids,
 * and open ledger or voucher forms. GetReportStyleInfo turns direct cell formats into named styles
 * grouped by range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel;
using Kingdee.BOS.WinForm.SoldeRelCtl.SetCellForm;
using Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDOR20Lib.EventArgs;
using Kingdee.BOS.WinForm.GARTEDOR20Lib.FormulaEx;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.Forms;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.Resource;
using static Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums;

using GARTEDORWorkBook = Kingdee.BOS.WinForm.GARTEDOR20Lib.GARTEDORWorkBook;
using CellNoteStyle = Kingdee.BOS.WinForm.GARTEDOR20Lib.CellNoteStyle;
using DragFillMode = Kingdee.BOS.WinForm.GARTEDOR20Lib.DragFillMode;
using CommonHelper = Kingdee.BOS.MeldaRo.CommonHelper;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using Tools = Kingdee.BOS.MeldaRo.Util.Tools;
using CustomFunction = Kingdee.BOS.WinForm.GARTEDOR20Lib.FormulaEx.CustomFunction;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    using Expression = Kingdee.BOS.SyveDor.Expressions.Expression; // the namespace Kingdee.BOS.Expression would hide the imported class
    /// <summary>
    /// Report header state is kept in workbook names, not in C# fields. Each typed property below
    /// reads or writes one name's RefersTo text. The few real fields hold caches, options and
    /// client objects.
    /// </summary>
    public class ReportCtl : GARTEDORWorkBook
    {
        /// <summary>
        /// Created on first read of DynamicReportModel. ResetDynamicReportModel sets it back to
        /// null, so the next read builds a new model from the workbook as it is then.
        /// </summary>
        private DynamicReportModel _dynamicReportModel = null;
        /// <summary>
        /// Backing value for IsSaved. The IsSaved getter clears it whenever IsWorkBookChanged is
        /// true, so a saved flag only holds until the workbook changes again.
        /// </summary>
        private bool _isSaved;
        /// <summary>
        /// Backing value for CancelClosed; only the property reads and writes it in this class.
        /// </summary>
        private bool _cancelClosed;
        /// <summary>
        /// Raw file name. The FileName getter swaps a blank value for a localized default caption.
        /// </summary>
        private string mFileName;
        /// <summary>
        /// Current report options. InitRptOptions replaces this field directly without serializing
        /// it. The GARTEDOROptions setter also writes it as XML into the workbook ext property.
        /// </summary>
        private RptOptions currRptOptions;
        /// <summary>
        /// Created once in the constructor for this control's Context. ShowFormulaParamsWizard uses
        /// it; other commands create their own XPFClientAppProxy per call.
        /// </summary>
        private XPFClientAppProxy clientProxy;
        /// <summary>
        /// Container released in Dispose, and only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 属性

        /// <summary>
        /// 报表ID
        /// </summary>
        public Guid FRptID
        {
            // An empty name value means "no id" and returns Guid.Empty. Any other text goes to the
            // Guid constructor, which throws FormatException on text that is not a GUID.
            get
            {
                if (Names["FRptID"].RefersTo != "")
                    return new Guid(Names["FRptID"].RefersTo);
                else
                    return Guid.Empty;
            }
            set
            {
                // Guid.Empty is stored as an empty string, so the getter turns it back into
                // Guid.Empty.
                if (value == Guid.Empty)
                    Names["FRptID"].RefersTo = "";
                else
                    Names["FRptID"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表编码
        /// </summary>
        public string FNumber
        {
            get
            {
                return Names["FNumber"].RefersTo;
            }
            set
            {
                Names["FNumber"].RefersTo = value;
            }
        }

        /// <summary>
        /// 报表名称
        /// </summary>
        public string FName
        {
            get
            {
                return Names["FName"].RefersTo;
            }
            set
            {
                Names["FName"].RefersTo = value;
            }
        }

        /// <summary>
        /// 周期
        /// </summary>
        public enuCycle FCycleID
        {
            get
            {
                // Empty text maps to enuCycle.NONE. Otherwise the stored integer is cast to the
                // enum without a range check, so an unknown number becomes an undeclared enum
                // value rather than an error.
                if (Names["FCycleID", true].RefersTo == "")
                    return enuCycle.NONE;
                else
                    return (enuCycle)(Convert.ToInt32(Names["FCycleID", true].RefersTo));
            }
            set
            {
                // The cycle is stored as its numeric value, not its name, so the getter can parse
                // it with Convert.ToInt32.
                Names["FCycleID", true].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// Cache for FCycleName. Once it holds a non-blank name it is returned as is, even if
        /// FCycleID changes later.
        /// </summary>
        string strCycleName = "";
        /// <summary>
        /// 周期名称
        /// </summary>
        public string FCycleName
        {
            get
            {
                // The lookup runs only while the cache is blank. For NONE or any cycle not listed,
                // no case matches, the cache stays empty, and the switch runs again on each read.
                if (String.IsNullOrWhiteSpace(strCycleName))
                {
                    switch (FCycleID)
                    {
                        case enuCycle.ACCTPERIOD:
                            strCycleName = ResManager.LoadKDString("会计期间", "002410030020854", SubSystemType.BOS);
                            break;
                        case enuCycle.DAY:
                            strCycleName = ResManager.LoadKDString("日报", "002410030020855", SubSystemType.BOS);
                            break;
                        case enuCycle.HALFYEAR:
                            strCycleName = ResManager.LoadKDString("半年报", "002410030020858", SubSystemType.BOS);
                            break;
                        case enuCycle.MONTH:
                            strCycleName = ResManager.LoadKDString("月报", "002410030020856", SubSystemType.BOS);
                            break;
                        case enuCycle.QUARTER:
                            strCycleName = ResManager.LoadKDString("季报", "002410030020857", SubSystemType.BOS);
                            break;
                        case enuCycle.YEAR:
                            strCycleName = ResManager.LoadKDString("年报", "002410030020859", SubSystemType.BOS);
                            break;
                    }
                }

                // Returns an empty string when the cycle has no localized name.
                return strCycleName;
            }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime FDay
        {
            get
            {
                // A blank value gives the fixed default 1899-12-31. Parsing and the setter's
                // ToString both use the current culture, so a stored value reads back correctly
                // only under a compatible culture.
                if (Names["FDay", true].RefersTo == "")
                    return new DateTime(1899, 12, 31);
                else
                    return Convert.ToDateTime(Names["FDay", true].RefersTo);
            }
            set
            {
                Names["FDay", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 年
        /// </summary>
        public int FYear
        {
            get
            {
                // A blank year gives 1899, the same year as FDay's default.
                if (Names["FYear", true].RefersTo == "")
                    return 1899;
                else
                    return Convert.ToInt32(Names["FYear", true].RefersTo);
            }
            set
            {
                Names["FYear", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 期间
        /// </summary>
        public int FPeriod
        {
            get
            {
                // A blank period gives -1. BulidManualAdjustEntry adds Item() offsets to this
                // value, and daily reports keep -1 here, as GetReportShowParameter notes.
                if (Names["FPeriod", true].RefersTo == "")
                    return -1;
                else
                    return Convert.ToInt32(Names["FPeriod", true].RefersTo);
            }
            set
            {
                Names["FPeriod", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string FDescription
        {
            get
            {
                return Names["FDescription"].RefersTo;
            }
            set
            {
                Names["FDescription"].RefersTo = value;
            }
        }

        /// <summary>
        /// 报表类型
        /// </summary>
        public enuReportType FRptType
        {
            get
            {
                // A blank type gives enuReportType.None. SetOptionsBeforeLoad and
                // GetReportShowParameter treat None like a sample report.
                if (Names["FRptType"].RefersTo == "")
                    return enuReportType.None;
                else
                    return (enuReportType)(Convert.ToInt32(Names["FRptType"].RefersTo));
            }
            set
            {
                Names["FRptType"].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// 是否样表
        /// </summary>
        public bool FIsSample
        {
            get
            {
                // A blank value counts as a sample, so a control with no stored flag acts as a
                // sample. Convert.ToBoolean accepts "True" or "False" in any letter case and
                // throws on other text.
                if (Names["FIsSample"].RefersTo == "")
                    return true;
                else
                    return Convert.ToBoolean(Names["FIsSample"].RefersTo);
            }
            set
            {
                // bool.ToString writes "True" or "False", which the getter's Convert.ToBoolean
                // reads back.
                Names["FIsSample"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 样表ID
        /// </summary>
        public Guid FSampleID
        {
            get
            {
                // Same empty-to-Guid.Empty rule as FRptID.
                if (Names["FSampleID"].RefersTo != "")
                    return new Guid(Names["FSampleID"].RefersTo);
                else
                    return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                    Names["FSampleID"].RefersTo = "";
                else
                    Names["FSampleID"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 来源ID
        /// </summary>
        public string FSourceId
        {
            get
            {
                return Names["FSourceId"].RefersTo;
            }
            set
            {
                Names["FSourceId"].RefersTo = value;
            }
        }

        /// <summary>
        /// 币别ID
        /// </summary>
        public long FCurrencyID
        {
            get
            {
                // A blank value gives -1. FCurrencyNumber passes this id to CurrencyHelper to look
                // up the currency code.
                if (Names["FCurrencyID", true].RefersTo == "")
                    return -1;
                else
                    return Convert.ToInt32(Names["FCurrencyID", true].RefersTo);
            }
            set
            {
                Names["FCurrencyID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// Cache for FCurrencyNumber. It is filled on first non-blank lookup and not refreshed when
        /// FCurrencyID changes.
        /// </summary>
        string strCurrencyNumber = "";
        /// <summary>
        /// 币别编码
        /// </summary>
        public string FCurrencyNumber
        {
            get
            {
                if (String.IsNullOrWhiteSpace(strCurrencyNumber))
                {
                    // The lookup runs on every read while it keeps returning a blank code.
                    strCurrencyNumber = CurrencyHelper.GetCurrencyNumberById(FCurrencyID);
                }

                return strCurrencyNumber;
            }
        }

        /// <summary>
        /// 单位ID
        /// </summary>
        public long FCurrUnitID
        {
            get
            {
                // Stored under the name "FCurrUnit", not "FCurrUnitID". A blank value gives unit
                // id 1.
                if (Names["FCurrUnit", true].RefersTo == "")
                    return 1;
                else
                    return Convert.ToInt32(Names["FCurrUnit", true].RefersTo);
            }
            set
            {
                Names["FCurrUnit", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// Cache for FCurrUnitNumber. It follows the same fill-once rule as the currency and cycle
        /// caches.
        /// </summary>
        string strCurrUnitNumber = "";
        /// <summary>
        /// 单位编码
        /// </summary>
        public string FCurrUnitNumber
        {
            get
            {
                if (String.IsNullOrWhiteSpace(strCurrUnitNumber))
                {
                    strCurrUnitNumber = CurrUnitHelper.GetCurrUnitNumberById(FCurrUnitID);
                }

                return strCurrUnitNumber;
            }
        }

        /// <summary>
        /// 是否是文件模式
        /// </summary>
        public bool IsFileMode
        {
            get
            {
                // A blank value means false. The setter writes bool.ToString text, which this
                // getter parses back.
                if (Names["IsFileMode"].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["IsFileMode"].RefersTo);
            }
            set
            {
                Names["IsFileMode"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 数据状态
        /// </summary>
        public string FDocumentStatus
        {
            get
            {
                return Names["FDocumentStatus"].RefersTo;
            }
            set
            {
                Names["FDocumentStatus"].RefersTo = value;
            }
        }

        /// <summary>
        /// 禁用状态
        /// </summary>
        public string FForbidStatus
        {
            get
            {
                return Names["FForbidStatus"].RefersTo;
            }
            set
            {
                Names["FForbidStatus"].RefersTo = value;
            }
        }

        /// <summary>
        /// 检测状态
        /// </summary>
        public bool FChecked
        {
            get
            {
                // A blank value means false. Any other text must be a boolean literal, or
                // Convert.ToBoolean throws.
                if (Names["FChecked"].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["FChecked"].RefersTo);
            }
            set
            {
                Names["FChecked"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 删除状态
        /// </summary>
        public bool FDeleted
        {
            get
            {
                // A blank value means false; same parsing rule as FChecked.
                if (Names["FDeleted"].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["FDeleted"].RefersTo);
            }
            set
            {
                Names["FDeleted"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 核算组织
        /// </summary>
        public long FOrgId
        {
            get
            {
                // A blank value gives 0. The id is parsed as Int64, so it covers the full long
                // range.
                if (Names["FOrgId"].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt64(Names["FOrgId"].RefersTo);
            }
            set
            {
                Names["FOrgId"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// Cache for FOrgNumber. It is filled once from FOrgId and then kept.
        /// </summary>
        string strOrgNumber = "";
        /// <summary>
        /// 组织编码
        /// </summary>
        public string FOrgNumber
        {
            get
            {
                if (String.IsNullOrWhiteSpace(strOrgNumber))
                {
                    strOrgNumber = OrganizationHelper.GetOrganizationNumberById(FOrgId);
                }

                return strOrgNumber;
            }
        }

        /// <summary>
        /// 利润中心
        /// </summary>
        public long FProfitCenterId
        {
            get
            {
                // A blank value gives 0. FProfitCenterNumber uses this id to look up the code.
                if (Names["FProfitCenterId"].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt64(Names["FProfitCenterId"].RefersTo);
            }
            set
            {
                Names["FProfitCenterId"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// Cache for FProfitCenterNumber. It is filled once from FProfitCenterId and then kept.
        /// </summary>
        string strProfitCenterNumber = "";
        /// <summary>
        /// 利润中心编码
        /// </summary>
        public string FProfitCenterNumber
        {
            get
            {
                if (String.IsNullOrWhiteSpace(strProfitCenterNumber))
                {
                    strProfitCenterNumber = ProfitCenterHelper.GetProfitCenterNumberByID(FProfitCenterId);
                }

                return strProfitCenterNumber;
            }
        }

        /// <summary>
        /// 核算体系
        /// </summary>
        public long FAcctSystemId
        {
            get
            {
                // A blank value gives 0. ShowFormulaParamsWizard passes this id to the parameter
                // form.
                if (Names["FAcctSystemId"].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt64(Names["FAcctSystemId"].RefersTo);
            }
            set
            {
                Names["FAcctSystemId"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// Cache for FAcctSystemNumber. It is filled once from FAcctSystemId and then kept.
        /// </summary>
        string strAcctSystemNumber = "";
        /// <summary>
        /// 核算体系编码
        /// </summary>
        public string FAcctSystemNumber
        {
            get
            {
                if (String.IsNullOrWhiteSpace(strAcctSystemNumber))
                {
                    strAcctSystemNumber = AcctSystemHelper.GetAcctSystemNumberByID(FAcctSystemId);
                }

                return strAcctSystemNumber;
            }
        }

        /// <summary>
        /// 检查状态
        /// </summary>
        public bool FVerifyStatus
        {
            get
            {
                // A blank value means not verified. InitFromEDalvaVia and GetEDalvaVia map this to
                // the report's VerifyStatus field.
                if (Names["FVerifyStatus"].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["FVerifyStatus"].RefersTo);
            }
            set
            {
                Names["FVerifyStatus"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string FKeyword
        {
            get
            {
                return Names["FKeyword"].RefersTo;
            }
            set
            {
                Names["FKeyword"].RefersTo = value;
            }
        }

        /// <summary>
        /// 报表创建方式，SoldeRel.FCreateStyle
        /// </summary>
        public GARTEDOREnums.GARTEDORCreateStyle FCreateStyle
        {
            get
            {
                // A blank value gives the MANUAL create style. Any other text is parsed as an
                // integer and cast to the enum.
                if (Names["FCreateStyle"].RefersTo == "")
                    return GARTEDOREnums.GARTEDORCreateStyle.MANUAL;
                else
                    return (GARTEDOREnums.GARTEDORCreateStyle)Convert.ToInt32(Names["FCreateStyle"].RefersTo);
            }
            set
            {
                Names["FCreateStyle"].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// 核算方式
        /// </summary>
        public long FAcctPolicyId
        {
            get
            {
                // A blank value gives 0. InitGARTEDORCtlTag passes this id with cycle, year and
                // period to get the formula start and end dates.
                if (Names["FAcctPolicyId", true].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt64(Names["FAcctPolicyId", true].RefersTo);
            }
            set
            {
                Names["FAcctPolicyId", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 样式，SoldeRel.FRptStyleType
        /// </summary>
        public enuRptStyleType FRptStyleType
        {
            get
            {
                // A blank value gives enuRptStyleType.Formulate.
                if (Names["FRptStyleType"].RefersTo == "")
                    return enuRptStyleType.Formulate;
                else
                    return (enuRptStyleType)Convert.ToInt32(Names["FRptStyleType"].RefersTo);
            }
            set
            {
                Names["FRptStyleType"].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// 版本
        /// </summary>
        public string FVersion
        {
            // InitRptOptions compares this text with "2" to decide whether stored options are JSON
            // or XML.
            get
            {
                return Names["FVersion"].RefersTo;
            }
            set
            {
                Names["FVersion"].RefersTo = value;
            }
        }

        /// <summary>
        /// 创建人ID，SoldeRel.FCreatorId
        /// </summary>
        public long FCreatorId
        {
            get
            {
                // TryParse leaves 0 when the name text is empty or not a number, so this getter
                // never throws. Note the key is upper-case "FCREATORID".
                long id = 0;
                long.TryParse(Names["FCREATORID"].RefersTo, out id);
                return id;
            }
            set
            {
                Names["FCREATORID"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 审核人ID，SoldeRel.FAuditorId
        /// </summary>
        public long FAuditorId
        {
            get
            {
                // Same tolerant parse as FCreatorId, under the upper-case key "FAUDITORID".
                long id = 0;
                long.TryParse(Names["FAUDITORID"].RefersTo, out id);
                return id;
            }
            set
            {
                Names["FAUDITORID"].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 合并组织
        /// </summary>
        public string FMultOrg
        {
            get
            {
                // InitFromEDalvaVia and GetEDalvaVia copy this only for CE_ConsolidationReportEx
                // reports.
                return Names["FMultOrg"].RefersTo;
            }
            set
            {
                Names["FMultOrg"].RefersTo = value;
            }
        }

        /// <summary>
        /// 合并范围
        /// </summary>
        public string FMultScope
        {
            get
            {
                // Copied together with FMultOrg, and only for CE_ConsolidationReportEx reports.
                return Names["FMultScope"].RefersTo;
            }
            set
            {
                Names["FMultScope"].RefersTo = value;
            }
        }

        /// <summary>
        /// 报表关闭时取消关闭
        /// </summary>
        public bool CancelClosed
        {
            get
            {
                // Nothing in this class reads the flag. It is only stored for callers.
                return _cancelClosed;
            }
            set
            {
                _cancelClosed = value;
            }
        }

        /// <summary>
        /// 报表保存标识
        /// </summary>
        public bool IsSaved
        {
            get
            {
                // Any workbook change found by IsWorkBookChanged resets the saved flag here. A
                // caller that sets IsSaved = true must do so after its last edit, or the next read
                // returns false.
                if (IsWorkBookChanged)
                {
                    _isSaved = false;
                }
                return _isSaved;
            }
            set
            {
                _isSaved = value;
            }
        }

        public DynamicReportModel DynamicReportModel
        {
            get
            {
                // The model is built from this control on first access and kept until
                // ResetDynamicReportModel.
                if (_dynamicReportModel == null)
                {
                    _dynamicReportModel = new DynamicReportModel(this);
                }

                return _dynamicReportModel;
            }
        }

        /// <summary>
        /// Drops the cached model so the next DynamicReportModel read rebuilds it from the current
        /// sheets.
        /// </summary>
        public void ResetDynamicReportModel()
        {
            _dynamicReportModel = null;
        }

        /// <summary>
        /// 当前用户上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 当前KDS用户上下文
        /// </summary>
        public GARTEDORContext GARTEDORContext { get; private set; }

        /// <summary>
        /// 事后流程标志（工作表忽略隐藏行压印）
        /// </summary>
        public bool IsFirstTimeOpenReport { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            // A blank or whitespace name shows the localized "unnamed report" caption instead of
            // an empty string.
            get
            {
                if (String.IsNullOrWhiteSpace(mFileName))
                {
                    return ResManager.LoadKDString("未命名报表", "002417030020418", SubSystemType.BOS);
                }
                else
                {
                    return mFileName;
                }
            }
            set { mFileName = value; }
        }

        /// <summary>
        /// 报表选项
        /// </summary>
        public RptOptions GARTEDOROptions
        {
            // Returns the field as is. It can be null until InitRptOptions or this setter has run.
            get
            {
                return currRptOptions;
            }
            set
            {
                // The field is set first so readers see the new options even though the XML steps
                // below still have to run.
                currRptOptions = value;

                // The workbook ext property may not exist yet. In that case a new one is created
                // to carry the options.
                WorkBookExtProperty wkExp = GARTEDORCtrlExtProperty;
                wkExp = wkExp == null ? new WorkBookExtProperty() : wkExp;

                // Options are stored as XML text so they are kept in the workbook ext property.
                // InitRptOptions reads them back from there.
                System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(RptOptions));
                StringWriter sw = new StringWriter();

                //序列化为xml字符串
                serializer.Serialize(sw, value);
                // Loading the XML into a document and taking DocumentElement.OuterXml removes the
                // XML declaration. InitRptOptions adds a declaration back before deserializing.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(sw.ToString());
                //赋值
                wkExp.RptOptions = doc.DocumentElement.OuterXml;        //去掉XML声明
                //写入
                GARTEDORCtrlExtProperty = wkExp;
            }
        }

        /// <summary>
        /// 是否是样表
        /// </summary>
        public bool IsSample
        {
            get
            {
                // Derived from the report type only and independent of FIsSample. It is true for
                // any type outside these ten, including values the list does not name.
                return FRptType != enuReportType.AcctSystemCompareReport
                    && FRptType != enuReportType.GARTEDORManualAdjustEntry
                    && FRptType != enuReportType.GARTEDORItemFormulaDefine
                    && FRptType != enuReportType.BillTraceReport
                    && FRptType != enuReportType.SAPIntegration_BillRule
                    && FRptType != enuReportType.CE_ConsolidationReportEx
                    && FRptType != enuReportType.BaseData
                    && FRptType != enuReportType.None
                    && FRptType != enuReportType.FullPowerReport
                    && FRptType != enuReportType.EmailContentTemplate;
            }
        }
        #endregion

        #region 构造函数和初始化

        /// <summary>
        /// The constructor needs both contexts up front. Context drives service proxies and the
        /// user name, while GARTEDORContext is passed to report services.
        /// </summary>
        public ReportCtl(Context ctx,GARTEDORContext gartedorContext)
        {
            // Every new control starts with a fresh report id. InitFromEDalvaVia overwrites it
            // when an existing report is loaded.
            this.FRptID = Guid.NewGuid();

            // Stored before the client proxy is created, because XPFClientAppProxy is built from
            // this same Context.
            Context = ctx;
            GARTEDORContext = gartedorContext;

            // This proxy is kept for the formula-parameter dialog. Other drill-through commands
            // create their own proxy.
            clientProxy = new XPFClientAppProxy(ctx);
            // Sets designer layout values (name, size, scaling) after the report id and contexts
            // are in place.
            InitializeComponent();
        }

        /// <summary>
        /// 报表控件初始化
        /// </summary>
        protected void InitReportCtl()
        {
            //初始化报表选项
            InitRptOptions();
        }

        /// <summary>
        /// Makes sure the workbook ext property exists with default formula parameters. For manual
        /// adjustment reports it rebuilds the property with cached Item() amounts. For non-sample
        /// reports it then fills the formula start and end dates once.
        /// </summary>
        public void InitGARTEDORCtlTag()
        {
            // The ext property may be null on a fresh workbook, so a new one stands in until it is
            // written back below.
            WorkBookExtProperty extProp = GARTEDORCtrlExtProperty;
            extProp = extProp ?? new WorkBookExtProperty();

            // Defaults are created in two cases: no ext property at all, or one whose
            // FormulaDefaultParams is missing. Existing parameters are never replaced here.
            if (GARTEDORCtrlExtProperty == null)
            {
                extProp.FormulaDefaultParams = InitFormulaDefaultParams();
            }
            else if (extProp.FormulaDefaultParams == null)
            {
                extProp.FormulaDefaultParams = InitFormulaDefaultParams();
            }

            // Writes the possibly new ext property back, so later reads of GARTEDORCtrlExtProperty
            // return it.
            GARTEDORCtrlExtProperty = extProp;

            // For manual adjustment entries, a fresh GetEDalvaVia snapshot is read and its Item()
            // cell amounts are attached. This happens before the date setup below.
            if (FRptType == enuReportType.GARTEDORManualAdjustEntry)
            {
                UpdateGARTEDORTag(GetEDalvaVia(), this);
            }

            // IsInitEnd keeps the dates from being computed more than once. The check uses
            // IsSample (derived from report type), not FIsSample.
            if (!extProp.FormulaDefaultParams.IsInitEnd && !IsSample)
            {
                // Dates come from the accounting policy, cycle, year and period. A null result
                // leaves IsInitEnd false, so a later call tries again.
                Tuple<DateTime, DateTime> SDateTuple = GARTEDORFuncCommonFunc.GetDateByYearAndPeriod(FAcctPolicyId, (int)FCycleID, FYear, FPeriod);
                if (SDateTuple != null)
                {
                    extProp.FormulaDefaultParams.StartDate = SDateTuple.Item1;
                    extProp.FormulaDefaultParams.EndDate = SDateTuple.Item2;
                    extProp.FormulaDefaultParams.IsInitEnd = true;
                }
            }
        }

        /// <summary>
        /// New defaults carry only the sheet recalculation order. Other FormulaDefaultParams
        /// members keep their type defaults.
        /// </summary>
        private FormulaDefaultParams InitFormulaDefaultParams()
        {
            return new FormulaDefaultParams()
            {
                RecalSheetOrder = GetDefaultRecalSheetOrder()
            };
        }

        /// <summary>
        /// Options are looked up in order: the text stored in the ext property, then the server
        /// default stored under "GARTEDOR_ReportOptions", then a new RptOptions with its built-in
        /// defaults.
        /// </summary>
        public void InitRptOptions()
        {
            // Start from defaults so the field is never null, even when no stored text is found
            // anywhere.
            currRptOptions = new RptOptions();

            WorkBookExtProperty exe = GARTEDORCtrlExtProperty;
            exe = exe == null ? new WorkBookExtProperty() : exe;
            var firstOpen = exe.RptOptions;

            if (string.IsNullOrWhiteSpace(firstOpen))
            {
                GARTEDORRptServiceProxy rptServices = new GARTEDORRptServiceProxy();
                firstOpen = rptServices.LoadReportOptions("GARTEDOR_ReportOptions");
            }
            if (!string.IsNullOrWhiteSpace(firstOpen))
            {
                // Stored text wrapped in <Root> or <StringRoot> holds JSON. Either that wrapper or
                // FVersion "2" sends it to the JSON path; otherwise the text is read as XML.
                bool bIsJsonFormat = Regex.IsMatch(firstOpen, @"\<Root\>|\<StringRoot\>");           //升级之前都是<Root>开头，升级之后是<StringRoot>开头 
                if (FVersion.Equals("2") || bIsJsonFormat)     //版本2是JSON格式
                {
                    // Both wrapper tags are stripped before parsing. For example
                    // "<StringRoot>{...}</StringRoot>" leaves only "{...}" for KDObjectConverter.
                    firstOpen = firstOpen.Replace("<Root>", "");
                    firstOpen = firstOpen.Replace("</Root>", "");

                    firstOpen = firstOpen.Replace("<StringRoot>", "");
                    firstOpen = firstOpen.Replace("</StringRoot>", "");
                    currRptOptions = KDObjectConverter.DeserializeObject<RptOptions>(firstOpen);
                    return;
                }
                // The XML declaration that the GARTEDOROptions setter removed is added back here.
                // XmlSerializer throws if the remaining text is not valid RptOptions XML.
                System.IO.StringReader sr = new StringReader("<?xml version=\"1.0\" ?>" + firstOpen);
                XmlSerializer x = new XmlSerializer(typeof(RptOptions));
                currRptOptions = (RptOptions)x.Deserialize(sr);
            }
        }

        /// <summary>
        /// Maps each sheet's 1-based position to its name. For example, sheets with FIndex 0 and 1
        /// give {1: first name, 2: second name}. Dictionary.Add throws if two sheets share an
        /// FIndex.
        /// </summary>
        private Dictionary<int, string> GetDefaultRecalSheetOrder()
        {
            Dictionary<int, string> dctSheetOrder = new Dictionary<int, string>();

            foreach (GARTEDORWorkSheet sheet in Sheets)
            {
                //中间层的索引从0起
                dctSheetOrder.Add(sheet.FIndex + 1, sheet.Name);
            }

            return dctSheetOrder;
        }

        /// <summary>
        /// The options parameter shadows the field of the same name. Everything here is applied
        /// from the argument, except TryHideOrShowZeroRow, which reads the stored GARTEDOROptions.
        /// </summary>
        public void SetOptionsBeforeLoad(GARTEDOREnums.KDOperNumber enuOperNumber, RptOptions currRptOptions)
        {
            // The options font is applied only to sample reports or reports with no type. Other
            // reports keep the workbook font they already have.
            if (this.FIsSample || this.FRptType == enuReportType.None)
            {
                GARTEDORCtrlFont =
                    new Font(currRptOptions.FontName, currRptOptions.FontSize
                    , FontStyle.Regular);
            }
            // The same AllowDragCell option controls both drag-fill and drag-and-drop.
            base.AllowDragFill = currRptOptions.AllowDragCell;
            base.AllowDragDrop = currRptOptions.AllowDragCell;
            // Drag-fill always copies data only, whatever the options say.
            base.DragFillDataOnly = true;
            // With IncreaseSeq set, drag-fill uses CustomList mode. Otherwise it uses Sequential
            // mode.
            base.DragFillMode = currRptOptions.IncreaseSeq ? DragFillMode.CustomList : DragFillMode.Sequential;
            HorizontalScrollBarPolicy = currRptOptions.ShowHScrollBar ? GARTEDOREnums.KDScrollBarPolicy.Always : GARTEDOREnums.KDScrollBarPolicy.Never;
            VerticalScrollBarPolicy = currRptOptions.ShowVScrollBar ? GARTEDOREnums.KDScrollBarPolicy.Always : GARTEDOREnums.KDScrollBarPolicy.Never;
            DisplayZero(currRptOptions.ShowZero);
            DisplayGridLines(currRptOptions.ShowGridLine);
            DisplayRowHeader(currRptOptions.ShowRowLabel);
            DisplayColumnHeader(currRptOptions.ShowColumnLabel);
            DisplayWorkbookTabs = currRptOptions.ShowSheetLabel;
            // This runs last and reads the stored options field, not the parameter, so that field
            // must already hold options when this method is called.
            TryHideOrShowZeroRow();
        }

        public void ClearCustomFunctions()
        {
            // Clears custom functions on the active sheet only; other sheets keep theirs.
            ActiveSheet.ClearCustomFunctions();
        }

        /// <summary>
        /// 注册简体转换函数
        /// </summary>
        public void RegistGARTEDORFunctionInfo()
        {
            // Custom functions are fetched from the report service, ordered by Number, and each
            // one is added to ModPublic.AllFuncs. They are registered on the active sheet only.
            GARTEDORRptServiceProxy funcs = new GARTEDORRptServiceProxy();
            List<CustomFuncData> newFuncs = funcs.GetCustomFuncDatas(ModPublic.GARTEDORContext).OrderBy(p => p.Number).ToList();
            newFuncs.ForEach(p =>
            {
                ModPublic.AllFuncs.Add(p);      //设置全部函数数据
                var functionInfo = p.FunctionInfo;
                // A function with FunctionInfo text is registered from that text. Otherwise it is
                // registered by bare name unless its upper-cased number is in Report_CtrFuncNames,
                // in which case it is not registered.
                if (!String.IsNullOrWhiteSpace(functionInfo))
                {
                    ActiveSheet.AddGARTEDORFunctionInfo(functionInfo);
                }
                else if (!GARTEDORCommConst.Report_CtrFuncNames.Contains(p.Number.ToUpperInvariant()))
                {
                    CustomFunction cusFuncInfo = new CustomFunction();
                    cusFuncInfo.FunctionName = p.Number;

                    ActiveSheet.AddGARTEDORFunctionInfo(cusFuncInfo);
                }
            }
            );
        }

        /// <summary>
        /// 锁取公式单元格
        /// </summary>
        public void LockRefFormulaCells()
        {
            // Each sheet locks its own formula-referencing cells.
            foreach (GARTEDORWorkSheet sheet in Sheets)
            {
                sheet.LockRefFormulaCells();
            }
        }

        /// <summary>
        /// 把Tag也存为XML，如手工调账表的修改Tag的标识
        /// </summary>
        /// <param name="ekdSheet"></param>
        /// <param name="workBook"></param>
        public void UpdateGARTEDORTag(EKDSheet ekdSheet, GARTEDORWorkBook workBook)
        {
            // The collection stays empty unless this is a manual adjustment report. The private
            // overload then leaves the workbook tag's collection as it was.
            ManualAdjustOriginalItemCollection manualAdjustOriginalItemCollection = new ManualAdjustOriginalItemCollection();
            if (FRptType == enuReportType.GARTEDORManualAdjustEntry)
            {
                GetAdjustRptOriginalItemGroup(ekdSheet, manualAdjustOriginalItemCollection);
            }
            UpdateGARTEDORTag(ekdSheet.WorkBook, workBook, manualAdjustOriginalItemCollection);
        }

        /// <summary>
        /// 把Tag也存为XML，如手工调账表的修改Tag的标识
        /// </summary>
        /// <param name="edalvaVia"></param>
        /// <param name="workBook"></param>
        public void UpdateGARTEDORTag(EDalvaVia edalvaVia, GARTEDORWorkBook workBook)
        {
            // Same as the EKDSheet overload, but it collects Item() cells from every sheet of the
            // report.
            ManualAdjustOriginalItemCollection manualAdjustOriginalItemCollection = new ManualAdjustOriginalItemCollection();
            if (FRptType == enuReportType.GARTEDORManualAdjustEntry)
            {
                GetAdjustRptOriginalItemGroup(edalvaVia, manualAdjustOriginalItemCollection);
            }
            UpdateGARTEDORTag(edalvaVia.WorkBook, workBook, manualAdjustOriginalItemCollection);
        }

        /// <summary>
        /// Takes the model workbook's Tag when it is a WorkBookExtProperty (otherwise a new one).
        /// It attaches the collection only when the collection has items, then replaces the target
        /// workbook's ext property with it.
        /// </summary>
        private void UpdateGARTEDORTag(Kingdee.BOS.SyveDor.Model.GARTEDORWorkBook modelGARTEDORWorkBook, GARTEDORWorkBook workBook, ManualAdjustOriginalItemCollection manualAdjustOriginalItemCollection)
        {
            WorkBookExtProperty workBookTag = modelGARTEDORWorkBook.Tag as WorkBookExtProperty;
            workBookTag = workBookTag ?? new WorkBookExtProperty();
            if (manualAdjustOriginalItemCollection != null && manualAdjustOriginalItemCollection.Count > 0)
            {
                workBookTag.ManualAdjustOriginalItemCollection = manualAdjustOriginalItemCollection;
            }
            workBook.GARTEDORCtrlExtProperty = workBookTag;
        }

        /// <summary>
        /// Runs the single-sheet overload for every sheet, so one collection holds Item() cells
        /// from the whole report.
        /// </summary>
        public void GetAdjustRptOriginalItemGroup(EDalvaVia edalvaVia, ManualAdjustOriginalItemCollection manualAdjustOriginalItemCollection)
        {
            foreach (EKDSheet sheet in edalvaVia.Sheets)
            {
                GetAdjustRptOriginalItemGroup(sheet, manualAdjustOriginalItemCollection);
            }
        }

        /// <summary>
        /// 缓存调账报表单元格内容
        /// </summary>
        /// <param name="ekdSheet"></param>
        /// <param name="manualAdjustOriginalItemCollection"></param>
        public void GetAdjustRptOriginalItemGroup(EKDSheet ekdSheet, ManualAdjustOriginalItemCollection manualAdjustOriginalItemCollection)
        {
            // Reads the sheet's data model as XML and records every cell whose Tag starts with
            // "Item(", together with its numeric Data. For example, Tag "Item(A01,0,-1,BAL)" with
            // Data "250.5" gives ItemKey of that text and FAmount 250.5.
            decimal dFAmount = 0;
            XmlDocument modelXml = new XmlDocument();
            string workBookXml = ekdSheet.GetDefaultDataModel().GetXml();
            modelXml.LoadXml(workBookXml);
            XmlNodeList cellNodeList = modelXml.SelectNodes("/DataModel/Cells/Cell");
            foreach (XmlNode cellNode in cellNodeList)
            {
                XmlNode tagNode = cellNode.SelectSingleNode("Tag");
                XmlNode dataNode = cellNode.SelectSingleNode("Data");
                if (tagNode != null && tagNode.InnerText.StartsWith("Item("))
                {
                    // Reset for each cell. decimal.TryParse also leaves 0 when Data is missing or
                    // not numeric, so such cells are cached with amount 0.
                    dFAmount = 0;
                    if (dataNode != null && decimal.TryParse(dataNode.InnerText, out dFAmount))
                    {
                        dFAmount = Convert.ToDecimal(dFAmount);
                    }
                    // Items are appended and never merged, so the same key on two sheets gives two
                    // entries.
                    manualAdjustOriginalItemCollection.Add(new ManualAdjustOriginalItem() { ItemKey = tagNode.InnerText, FAmount = dFAmount });
                }
            }
        }

        /// <summary>
        /// 构建调账报表条目集合
        /// </summary>
        /// <param name="cellNodeList">Tag属性为取数公式的单元格列表</param>
        /// <param name="manualAdjustOriginalItemCollection">调账报表原有的所有公式条目数据（数据更新前缓存的）</param>
        /// <param name="manualAdjustEntryCollection">调账报表变化的公式及数据的条目数据集合（重新计算后，与manualAdjustOriginalItemCollection对比得到）</param>
        public void BulidManualAdjustEntryCollection(XmlNodeList cellNodeList, ManualAdjustOriginalItemCollection manualAdjustOriginalItemCollection, ManualAdjustEntryCollection manualAdjustEntryCollection)
        {
            // Compares recalculated Item() cells with the cached originals. Only keys whose amount
            // changed produce an adjustment entry. Unchanged cells and non-Item tags are skipped.
            foreach (XmlNode cellNode in cellNodeList)
            {
                XmlNode tagNode = cellNode.SelectSingleNode("Tag");
                XmlNode dataNode = cellNode.SelectSingleNode("Data");
                // Missing or non-numeric Data counts as 0, the same default the caching pass uses.
                decimal dFAmount = dataNode == null || !StringUtils.IsNumeric(dataNode.InnerText) ? 0 : Convert.ToDecimal(dataNode.InnerText);
                if (tagNode != null && tagNode.InnerText.StartsWith("Item("))
                {
                    // The key comparison ignores case, and the first cached item with a different
                    // amount is used. For example, cached 100 and now 80 give an entry of -20.
                    ManualAdjustOriginalItem item = manualAdjustOriginalItemCollection.FirstOrDefault(p => p.ItemKey.Equals(tagNode.InnerText, StringComparison.OrdinalIgnoreCase) && p.FAmount != dFAmount);
                    //如果调账表Tag取数公式对应的数据值不一致，则计算其差异值（即本次需要调账的值，允许为负数），然后保存该条调账记录
                    if (item != null)
                    {
                        manualAdjustEntryCollection.Add(BulidManualAdjustEntry(item, dFAmount));
                    }
                }
            }
        }

        /// <summary>
        /// Turns a changed Item() cell into an adjustment entry. Fields are positional after
        /// splitting ItemKey on commas, and the year and period fields are offsets from the
        /// report's own year and period.
        /// </summary>
        private ManualAdjustEntry BulidManualAdjustEntry(ManualAdjustOriginalItem manualAdjustOriginalItem, decimal dNewFAmount)
        {
            ManualAdjustEntry manualAdjustEntry = new ManualAdjustEntry();
            string[] itemParams = manualAdjustOriginalItem.ItemKey.Split(','); //Item(行次编码,年,期间,数据类型编码)
            if (itemParams.Length > 0)
            {
                // The first field minus the "Item(" prefix is the report item number.
                manualAdjustEntry.RptItemNumber = itemParams[0].Replace("Item(", "").Trim();
                // Daily reports have one extra field, so the data type sits at index 4 instead of
                // 3. The closing parenthesis and newlines are stripped from it.
                string FRptItemDataType = FCycleID == enuCycle.DAY ? itemParams[4].Replace(")", "") : itemParams[3].Replace(")", "");
                FRptItemDataType = FRptItemDataType.Replace("\n", "").Trim();
                manualAdjustEntry.RptItemDataTypeNumber = FRptItemDataType;
                // Offsets are added to FYear and FPeriod. For example, with FPeriod 6 a period
                // field of "-1" gives period 5.
                manualAdjustEntry.Year = FYear + Convert.ToInt32(itemParams[1]);
                manualAdjustEntry.Period = FPeriod + Convert.ToInt32(itemParams[2]);
                // The entry holds the difference, not the new total. Negative values are allowed.
                manualAdjustEntry.FAmount = dNewFAmount - manualAdjustOriginalItem.FAmount;
            }
            return manualAdjustEntry;
        }

        /// <summary>
        /// Drills from the selected ACCT formula into the general ledger report, shown modally.
        /// Nothing opens when no ACCT formula is found or the user cancels the selection.
        /// </summary>
        public void LaunchGeneralLedger(KDRange range)
        {
            FunctionExpression relationFormula = GetActiveRelationFormula(frmFormulaRelationSerach.ENUM_SERACHTYPE.GL, range, "Acct");
            if (relationFormula != null)
            {
                SysReportShowParameter showParameter = new SysReportShowParameter("GL_RPT_GeneralLedger", "");
                showParameter.IsShowFilter = false;
                showParameter.ShowFormType = ShowFormType.Modal;
                // Both steps are needed in this order. The first builds numbers from the formula,
                // and the second uses them to add ids and names. The second step calls
                // Dictionary.Add, so it must run only once per dictionary.
                Dictionary<string, object> param = GetReportShowParameter(relationFormula);
                GetReportShowParameter(param);

                showParameter.InputData = param;

                XPFClientAppProxy xpfClientAppProxy = new XPFClientAppProxy(Context);
                xpfClientAppProxy.ShowClientSysReportForm(showParameter);
            }
        }

        /// <summary>
        /// Same flow as LaunchGeneralLedger, but opens the sub-ledger report as a new or reused
        /// non-modal form.
        /// </summary>
        public void LaunchSubsidiaryLedger(KDRange range)
        {
            FunctionExpression relationFormula = GetActiveRelationFormula(frmFormulaRelationSerach.ENUM_SERACHTYPE.SL, range, "Acct");
            if (relationFormula != null)
            {
                SysReportShowParameter showParameter = new SysReportShowParameter("GL_RPT_SubLedger", "");
                showParameter.IsShowFilter = false;
                showParameter.ShowFormType = ShowFormType.NewOrActiveFixedFormType;
                Dictionary<string, object> param = GetReportShowParameter(relationFormula);
                GetReportShowParameter(param);
                showParameter.InputData = param;

                XPFClientAppProxy xpfClientAppProxy = new XPFClientAppProxy(Context);
                xpfClientAppProxy.ShowClientSysReportForm(showParameter);
            }
        }

        /// <summary>
        /// Builds a SQL filter for the voucher list from the resolved drill-through parameters,
        /// then opens GL_VOUCHER with it.
        /// </summary>
        public void LaunchVoucher(KDRange range)
        {
            FunctionExpression relationFormula = GetActiveRelationFormula(frmFormulaRelationSerach.ENUM_SERACHTYPE.VCH, range, "Acct");
            if (relationFormula != null)
            {
                Dictionary<string, object> param = GetReportShowParameter(relationFormula);

                GetReportShowParameter(param);

                #region 构建过滤条件
                StringBuilder filter = new StringBuilder();

                //元数据中的字段名
                if (param["ACCTBOOK_ID"].ToString().Length > 0)
                    filter.Append(" FAccountBookID = ").Append(param["ACCTBOOK_ID"].ToString());

                string strAcctBalanceStart = Convert.ToString(param["STARTBALANCE_NUMBER"]);    //起始科目
                string strAcctBalanceEnd = Convert.ToString(param["ENDBALANCE_NUMBER"]);        //结束科目
                // A single non-detail account is widened to its child accounts by number prefix.
                // For example, start and end "1001" give FNUMBER LIKE '1001.%'. Quotes are doubled
                // before the number goes into the SQL text.
                if (strAcctBalanceStart == strAcctBalanceEnd && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(strAcctBalanceStart) && !IsDetailAccount(strAcctBalanceStart))     //如果起始科目和结束科目相等并有值
                {
                    filter.Append(string.Format(" {0} FACCOUNTID IN (SELECT FACCTID FROM T_BD_ACCOUNT WHERE FNUMBER LIKE '{1}.%') "
                        , filter.Length > 0 ? " AND " : string.Empty, strAcctBalanceStart.Replace("'", "''")));    //科目编码对应的前缀
                }
                else
                {
                    // Otherwise the filter uses the account id range. Each bound is added only
                    // when its number was found in the account table.
                    if (param["STARTBALANCE_ID"].ToString().Length > 0)
                    {
                        filter.Append(filter.Length > 0 ? " AND " : "").Append(" FAccountID >= ").Append(param["STARTBALANCE_ID"].ToString());
                    }
                    if (param["ENDBALANCE_ID"].ToString().Length > 0)
                    {
                        filter.Append(filter.Length > 0 ? " AND " : "").Append(" FAccountID <= ").Append(param["ENDBALANCE_ID"].ToString());
                    }
                }
                if (param["CURRENCY_ID"].ToString().Length > 0)
                {
                    filter.Append(filter.Length > 0 ? " AND " : "").Append(" FCurrencyID = ").Append(param["CURRENCY_ID"].ToString());
                }
                // Blank year or period values are left out of the filter. The second
                // GetReportShowParameter step blanks any that were zero or negative.
                if (param["STARTYEAR"].ToString().Length > 0)
                {
                    filter.Append(filter.Length > 0 ? " AND " : "").Append(" FYear = ").Append(param["STARTYEAR"].ToString());
                }
                if (param["STARTPERIOD"].ToString().Length > 0)
                {
                    filter.Append(filter.Length > 0 ? " AND " : "").Append(" FPeriod >= ").Append(param["STARTPERIOD"].ToString());
                }
                if (param["ENDPERIOD"].ToString().Length > 0)
                {
                    filter.Append(filter.Length > 0 ? " AND " : "").Append(" FPeriod <= ").Append(param["ENDPERIOD"].ToString());
                }
                // The adjustment-voucher clause is always appended. It either excludes adjustment
                // vouchers or includes both voucher kinds.
                if (Convert.ToBoolean(param["EXCLUDEADJUSTVCH"])) //排除调整凭证
                {
                    filter.Append(" AND FISADJUSTVOUCHER='0'");
                }
                else //含所有调节凭证
                {
                    filter.Append(" AND FISADJUSTVOUCHER IN('0','1')");
                }
                #endregion

                XPFClientAppProxy xpfClientAppProxy = new XPFClientAppProxy(Context);
                xpfClientAppProxy.ShowClientDynamicForm("GL_VOUCHER", ShowFormType.NewOrActiveFixedFormType, filter.ToString());
            }
        }

        /// <summary>
        /// 判断是否是明细科目
        /// </summary>
        /// <param name="acctNumber"></param>
        /// <returns></returns>
        private bool IsDetailAccount(string acctNumber)
        {
            // Loads only the FISDETAIL field of the account with this number. Quotes are doubled
            // in the filter text.
            BusinessDataServiceProxy svr = new BusinessDataServiceProxy();
            List<SelectorItemInfo> sele = new List<SelectorItemInfo>();
            sele.Add(new SelectorItemInfo("FISDETAIL"));
            OQLFilter filterInfo = OQLFilter.CreateHeadEntityFilter(string.Format("FNUMBER='{0}'", acctNumber.Replace("'", "''")));
            DynamicObject acct = svr.Load("BD_Account", sele, filterInfo).FirstOrDefault(); //注：BD_Account会自动增加对AcctSystem的核算组织的权限过滤，目前是所有凭证所在核算组织：Summary.AccountSystems.AccountOrgs
            // An unknown number counts as a detail account. LaunchVoucher then uses the id range
            // instead of the child-prefix filter.
            if (acct == null)
            {
                return true;
            }
            else
            {
                return Convert.ToBoolean(acct["FISDETAIL"]);
            }
        }

        /// <summary>
        /// Parses the range's formula and keeps the functions whose name matches funcName in any
        /// letter case. No match shows a message and returns null, one match is returned directly,
        /// and several matches open a selection dialog whose result may be null.
        /// </summary>
        FunctionExpression GetActiveRelationFormula(frmFormulaRelationSerach.ENUM_SERACHTYPE type, KDRange range, string funcName)
        {
            string formula = range.Formula;
            if (formula.Length == 0)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择包含ACCT公式的区域进行报表联查！", "002417030026194", SubSystemType.BOS));
                return null;
            }
            Expression exp = new Expression(formula);
            List<FunctionExpression> acctFunctions = new List<FunctionExpression>();
            foreach (FunctionExpression func in exp.ListFunctions)
            {
                if (func.Name.ToUpperInvariant().Equals(funcName.ToUpperInvariant()))
                {
                    acctFunctions.Add(func);
                }
            }
            if (acctFunctions.Count == 0)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择包含ACCT公式的区域进行报表联查！", "002417030026194", SubSystemType.BOS));
                return null;
            }
            if (acctFunctions.Count == 1)
            {
                return acctFunctions[0];
            }
            frmFormulaRelationSerach selectForm = new frmFormulaRelationSerach(this);
            return selectForm.SelectionFormula(acctFunctions, type, funcName);
        }

        /// <summary>
        /// 获取联查账表参数
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private Dictionary<string, object> GetReportShowParameter(FunctionExpression exp)
        {
            // Builds drill-through parameters from an ACCT function by argument position: 0 book,
            // 1 account and detail groups, 3 currency, 4 year, 5 start period, 6 end period.
            // Arguments 0, 1 and 3 are read as literal values; 4 to 6 fall back to ParamerValue
            // when they are not literals.
            string strInput = "";
            ValueExpression valueExpr;
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Keys are seeded with empty strings so later indexer reads and ToString calls find a
            // value even when the formula leaves an argument out.
            param.Add("FROMSYSTEM", "BOS");
            param.Add("ACCTBOOK_NUMBER", "");
            param.Add("BALANCERADIOGRP", "");
            param.Add("STARTBALANCE_NUMBER", "");
            param.Add("ENDBALANCE_NUMBER", "");
            param.Add("BALANCE", "");
            param.Add("STARTDETAIL_NUMBER", "");
            param.Add("ENDDETAIL_NUMBER", "");
            param.Add("DETAILGROUP", "");
            param.Add("FLEXNUMCOLLECTION", "");
            param.Add("CURRENCY_NUMBER", "");
            valueExpr = (exp.Expressions[0] as ValueExpression);
            strInput = valueExpr.Text.Replace("\"", "");
            if (strInput.Length > 0)
            {
                param["ACCTBOOK_NUMBER"] = strInput;
            }
            // Sheet-level default parameters win over the workbook-level ones when a sheet has its
            // own.
            FormulaDefaultParams formulaDefaultParams = ActiveSheet.SheetFormulaDefaultParams;
            formulaDefaultParams = formulaDefaultParams ?? GARTEDORCtrlExtProperty.FormulaDefaultParams;
            //账簿编码
            if (string.IsNullOrWhiteSpace(param["ACCTBOOK_NUMBER"].ToString()))
            {
                if (!string.IsNullOrWhiteSpace(formulaDefaultParams.AcctBookNumber))
                {
                    param["ACCTBOOK_NUMBER"] = formulaDefaultParams.AcctBookNumber;
                }
                else
                {
                    GARTEDORFuncCommonFunc commonFunc = new GARTEDORFuncCommonFunc();
                    long defaultAcctBookId = commonFunc.GetDefaultAcctBookId();
                    param["ACCTBOOK_NUMBER"] = AcctBookHelper.GetAcctBookNumberById(defaultAcctBookId);
                }

            }
            //余额范围
            valueExpr = (exp.Expressions[1] as ValueExpression);
            strInput = valueExpr.Text.Replace("\"", "");
            if (strInput.Length > 0)
            {
                string[] strNos = strInput.Split('|');
                strInput = strNos[0];
                // More than one detail group is kept as a list. For example
                // "1001|[D~N~01:05]|[E~N~E1]" gives groups 01-05 and E1-E1, and DETAILGROUP
                // "[01,05][E1,E1]".
                if (strNos.Length > 2)
                {
                    param["FUSEDETAILGROUP"] = true;
                    List<DetailGroup> detailGroupList = new List<DetailGroup>();

                    string strResult = string.Empty;
                    for (int i = 1; i < strNos.Length; i++)
                    {
                        DetailGroup detailGroup = new DetailGroup();
                        string strDetailGroup = strNos[i];
                        strDetailGroup = strDetailGroup.TrimStart('[');
                        strDetailGroup = strDetailGroup.TrimEnd(']');
                        // "~+~" is reduced to "~" before splitting, and empty pieces are dropped.
                        string[] strItemNos = strDetailGroup.Replace("~+~", "~").Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);//~+~避免核算维度名称本身含隔离字符~
                        var detailType = AcctBookHelper.GetFlexValueSourceType(strItemNos[0]);
                        if (detailType != null)
                        {
                            //这里参照了树分析或明细表查询用wrap(F7),拼写table的规则
                            detailGroup.DetailType = detailType.Item1;
                            // When the type's second value is "1", the display name uses the
                            // assistant-data prefix. Otherwise it repeats the type name, as
                            // "type.type".
                            detailGroup.DetailTypeShow = string.Format("{0}.{1}", detailType.Item2.Equals("1") ? "BOS_ASSISTANTDATA_SELECT" : detailType.Item1, detailType.Item1);
                        }
                        else
                        {
                            detailGroup.DetailType = "";
                            detailGroup.DetailTypeShow = "";
                        }

                        // The third field is a single number or a "begin:end" range. Because empty
                        // pieces are dropped, "01:" gives begin and end both "01".
                        if (strItemNos.Length > 2)
                        {
                            if (strItemNos[2].Contains(":"))
                            {
                                string[] strDates = strItemNos[2].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (strDates.Length == 2)
                                {
                                    detailGroup.BeginNo = strDates[0];
                                    detailGroup.EndNo = strDates[1];
                                }
                                else if (strDates.Length == 1)
                                {
                                    detailGroup.BeginNo = detailGroup.EndNo = strDates[0];
                                }
                            }
                            else
                            {
                                detailGroup.BeginNo = detailGroup.EndNo = strItemNos[2];
                            }
                            strResult += "[" + detailGroup.BeginNo + "," + detailGroup.EndNo + "]";
                        }
                        else
                        {
                            // With no number field, begin and end stay empty. A two-field group
                            // adds only its second field to the summary.
                            detailGroup.BeginNo = detailGroup.EndNo = string.Empty;
                            if (strItemNos.Length == 2)
                                strResult += "[" + strItemNos[1] + "]";
                        }
                        detailGroupList.Add(detailGroup);
                    }

                    param["DETAILGRP"] = Serialize(detailGroupList, typeof(List<DetailGroup>));
                    param["DETAILGROUP"] = strResult;
                }
                else if (strNos.Length > 1)
                {
                    string strDetailGroup = strNos[1];
                    strDetailGroup = strDetailGroup.TrimStart('[');
                    strDetailGroup = strDetailGroup.TrimEnd(']');
                    string[] strItemNos = strDetailGroup.Replace("~+~", "~").Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);//~+~避免核算维度名称本身含隔离字符~
                    param["DETAILGROUP"] = strItemNos.Length > 0 ? AcctBookHelper.GetDetailSource(strItemNos[0]) : string.Empty;
                    if (strItemNos.Length > 2)
                    {
                        // Here the range split keeps empty pieces, so "01:" gives start "01" and
                        // end "". A value containing ';' is a list of numbers; it is stored with
                        // its outer semicolons trimmed.
                        if (strItemNos[2].Contains(":"))
                        {
                            string[] strDates = strItemNos[2].Split(':');
                            if (strDates.Length == 2)
                            {
                                param["STARTDETAIL_NUMBER"] = strDates[0];
                                param["ENDDETAIL_NUMBER"] = strDates[1];
                            }
                        }
                        else if (strItemNos[2].Contains(";"))
                        {
                            param["FLEXNUMCOLLECTION"] = strItemNos[2].Trim(';');
                        }
                        else
                        {
                            param["STARTDETAIL_NUMBER"] = strItemNos[2];
                            param["ENDDETAIL_NUMBER"] = strItemNos[2];
                        }
                    }
                }
                // An account part containing ',' or '-' is a complex range (mode 1), with ':'
                // turned into '-'. For example "1001:1002,2001" gives "1001-1002,2001".
                if (strInput.IndexOf(',') > -1 || strInput.IndexOf('-') > -1)
                {
                    param["BALANCERADIOGRP"] = 1;
                    param["BALANCE"] = strInput.Replace(':', '-');
                }
                else
                {


                    // A simple range uses mode 0. "a:b" gives start a and end b, and a single
                    // number is both start and end.
                    param["BALANCERADIOGRP"] = 0;
                    strNos = strInput.Split(':');
                    if (strNos.Length == 1)
                    {
                        param["STARTBALANCE_NUMBER"] = strNos[0];
                        param["ENDBALANCE_NUMBER"] = strNos[0];
                    }
                    else
                    {
                        param["STARTBALANCE_NUMBER"] = strNos[0];
                        param["ENDBALANCE_NUMBER"] = strNos[1];
                    }
                }
            }

            //币别编码
            valueExpr = (exp.Expressions[3] as ValueExpression);
            strInput = valueExpr.Text.Replace("\"", "");
            if (strInput.Length > 0)
            {
                param["CURRENCY_NUMBER"] = strInput;
            }
            if (string.IsNullOrWhiteSpace(param["CURRENCY_NUMBER"].ToString()))
            {
                if (!string.IsNullOrWhiteSpace(formulaDefaultParams.CurrencyNumber))
                {
                    param["CURRENCY_NUMBER"] = formulaDefaultParams.CurrencyNumber;
                }
                else
                {
                    param["CURRENCY_NUMBER"] = CurrencyHelper.GetCurrencyNumberById(ModPublic.CurrWorkBookDBField.FCurrencyID);
                }
            }

            GARTEDORRptServiceProxy svr = new GARTEDORRptServiceProxy();
            // The permission check uses the resolved book id, which is 0 when the book number is
            // unknown.
            bool hasRight = svr.HasAcctBookPermission(Context, GetAcctBookIdByNumber(param["ACCTBOOK_NUMBER"].ToString()));

            valueExpr = (exp.Expressions[4] as ValueExpression);

            //年
            strInput = valueExpr == null ? exp.ParamerValue[4] : valueExpr.Text.Replace("\"", "");  //取绝对值了，只取第一个参数  
            strInput = hasRight ? strInput : "";    //对于无权限的账簿，不做取值处理
            if (string.IsNullOrEmpty(strInput))
            {
                strInput = "0";
            }
            // Added with Add, so these keys must not already exist; the seeding above leaves them
            // out on purpose.
            param.Add("STARTYEAR", strInput);
            param.Add("ENDYEAR", strInput);

            valueExpr = (exp.Expressions[5] as ValueExpression);
            //期间
            strInput = valueExpr == null ? exp.ParamerValue[5] : valueExpr.Text.Replace("\"", ""); //取绝对值了，只取第一个参数
            strInput = hasRight ? strInput : "";    //对于无权限的账簿，不做取值处理
            if (string.IsNullOrEmpty(strInput))
            {
                strInput = "0";
            }
            param.Add("STARTPERIOD", strInput);

            valueExpr = (exp.Expressions[6] as ValueExpression);
            //期间
            strInput = valueExpr == null ? exp.ParamerValue[6] : valueExpr.Text.Replace("\"", ""); //取绝对值了，只取第一个参数
            strInput = hasRight ? strInput : "";    //对于无权限的账簿，不做取值处理
            if (string.IsNullOrEmpty(strInput))
            {
                strInput = "0";
            }
            param.Add("ENDPERIOD", strInput);

            if (hasRight)
            {
                // Period and year resolution below runs only for books the user may access.
                Tuple<int, int> nowTuple = AcctBookHelper.GetCurrentYearAndPeriod(param["ACCTBOOK_NUMBER"].ToString());  //获取账簿的当前年期间
                #region 年取值处理
                int iYear = 0;
                // A year that is not a valid calendar year is treated as an offset from the report
                // year. For example "-1" becomes the year before the report year. The report year
                // comes from the default parameters, then the GL current year (sample or untyped
                // reports), then the workbook FYear.
                if (int.TryParse(param["STARTYEAR"].ToString(), out iYear))
                {
                    if (!Tools.IsValidYear(iYear.ToString()))        //非法年度或空
                    {
                        int iReportYear = formulaDefaultParams.Year;      //报表创建的默认年度（报表初始化默认值时没有取此参数，需要这里取）
                        if (iReportYear <= 0)
                        {
                            iReportYear = ModPublic.CurrWorkBookDBField.FIsSample || ModPublic.CurrWorkBookDBField.FRptType == enuReportType.None ? nowTuple.Item1 : ModPublic.CurrWorkBookDBField.FYear;   //实例报表未经过初始化会出现FYear为-1的情况，所以取了当前年（只能取GL当前年）
                        }
                        iYear = iReportYear + iYear;
                    }
                }
                #endregion

                // The maximum period is read for the year before iYear. iYear itself is used only
                // for this lookup.
                int iMaxPeriod = AcctBookHelper.GetBookMaxPeriod(param["ACCTBOOK_NUMBER"].ToString(), formulaDefaultParams.ExcludeAdjustVch, iYear - 1);        //获取之前的账簿最大期间

                // Indexes 0, 1 and 2 tell the helper where year, start period and end period sit
                // in the array. A first item of 0 means it could not resolve them.
                Tuple<int, int, int> yearPeriodTuple = GARTEDORFuncCommonFunc.GetFuncYearPeriodByGL(ModPublic.CurrWorkBookDBField,formulaDefaultParams, nowTuple, new[] { param["STARTYEAR"].ToString(), param["STARTPERIOD"].ToString(), param["ENDPERIOD"].ToString() },0,1,2, iMaxPeriod);

                // When the year is unresolved, blank values fall back to the report defaults.
                if (yearPeriodTuple.Item1 == 0)
                {
                    if (string.IsNullOrWhiteSpace(param["STARTYEAR"].ToString()))
                    {
                        int reportYear = formulaDefaultParams.Year;
                        var year = reportYear > 0 ? reportYear : FYear;     //配置公式的时候FYear还未变化
                        param["STARTYEAR"] = year;   //没有显式传入日期则取当前年
                        param["ENDYEAR"] = year;
                    }

                    Tuple<int, int> reportPeriodTuple = null;
                    // Daily reports have no period (FPeriod -1), so the GL period comes from the
                    // accounting policy and the report date instead.
                    if (ModPublic.CurrWorkBookDBField.FCycleID == enuCycle.DAY)
                    {
                        //FCycleID为日报是FPeriod为-1,用日期字段取对应的核算会计期间
                        reportPeriodTuple = svr.GetGLPeriodByPolicyAndDate(ModPublic.CurrWorkBookDBField.FAcctPolicyId, ModPublic.CurrWorkBookDBField.FDay.ToString());
                    }
                    else
                    {
                        reportPeriodTuple = CommonHelper.GetReportGLPeriodByCycle((int)ModPublic.CurrWorkBookDBField.FCycleID, ModPublic.CurrWorkBookDBField.FPeriod);
                    }

                    if (string.IsNullOrWhiteSpace(param["STARTPERIOD"].ToString()))
                    {
                        int reportPeriod = formulaDefaultParams.StartPeriod;
                        var period = reportPeriod > 0 ? reportPeriod : reportPeriodTuple.Item1;
                        param["STARTPERIOD"] = period; //没有显式传入期间则取当前期间，若取不到默认为：1

                    }
                    if (string.IsNullOrWhiteSpace(param["ENDPERIOD"].ToString()))
                    {
                        int reportPeriod = formulaDefaultParams.EndPeriod;
                        var period = reportPeriod > 0 ? reportPeriod : reportPeriodTuple.Item2;
                        param["ENDPERIOD"] = period; //没有显式传入期间则取当前期间，若取不到默认为：1
                    }
                }
                else
                {
                    // The resolved year is used for both ends, with the resolved start and end
                    // periods.
                    param["STARTYEAR"] = yearPeriodTuple.Item1;
                    param["ENDYEAR"] = yearPeriodTuple.Item1;
                    param["STARTPERIOD"] = yearPeriodTuple.Item2;
                    param["ENDPERIOD"] = yearPeriodTuple.Item3;
                }
            }

            //难取的参数
            param.Add("NOTPOSTVOUCHER", formulaDefaultParams.IncludeUnPostVch);
            param.Add("EXCLUDEADJUSTVCH", formulaDefaultParams.ExcludeAdjustVch);

            return param;
        }

        /// <summary>
        /// Serializes to indented UTF-8 XML in memory, rewinds, and reads the bytes back through a
        /// StreamReader to return text.
        /// </summary>
        public string Serialize(object obj, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);

            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                serializer.Serialize(writer, obj);

                stream.Seek(0, SeekOrigin.Begin);
                // Note:one need to use a stream reader, as seeking with index will fail.
                using (StreamReader sr = new StreamReader(stream))
                {
                    string xmlString = sr.ReadToEnd();

                    writer.Close();
                    stream.Close();
                    return xmlString;
                }
            }

        }

        /// <summary>
        /// Adds id and name keys with empty values, then fills them from lookups by number, taking
        /// the first matching row. The year and period values are then cleaned up for the forms.
        /// </summary>
        private Dictionary<string, object> GetReportShowParameter(Dictionary<string, object> param)
        {
            param.Add("ACCTBOOK_ID", "");
            param.Add("ACCTBOOK_NAME", "");
            param.Add("STARTBALANCE_ID", "");
            param.Add("STARTBALANCE_NAME", "");
            param.Add("ENDBALANCE_ID", "");
            param.Add("ENDBALANCE_NAME", "");
            param.Add("CURRENCY_ID", "");
            param.Add("CURRENCY_NAME", "");

            //账簿
            DataTable data = AcctBookHelper.GetAcctBookInfoByNumber(param["ACCTBOOK_NUMBER"].ToString());
            if (data != null && data.Rows.Count > 0)
            {
                param["ACCTBOOK_ID"] = data.Rows[0]["FBookID"].ToString();
                param["ACCTBOOK_NAME"] = data.Rows[0]["FName"].ToString();
            }
            //余额开始科目
            data = AccountTableHelper.GetAccountInfoByNumber(param["STARTBALANCE_NUMBER"].ToString());
            if (data != null && data.Rows.Count > 0)
            {
                param["STARTBALANCE_ID"] = data.Rows[0]["FAcctID"].ToString();
                param["STARTBALANCE_NAME"] = data.Rows[0]["FName"].ToString();
            }
            //余额结束科目
            data = AccountTableHelper.GetAccountInfoByNumber(param["ENDBALANCE_NUMBER"].ToString());
            if (data != null && data.Rows.Count > 0)
            {
                param["ENDBALANCE_ID"] = data.Rows[0]["FAcctID"].ToString();
                param["ENDBALANCE_NAME"] = data.Rows[0]["FName"].ToString();
            }
            //币别
            if (param["CURRENCY_NUMBER"].ToString() != "ZHBWB")
            {
                data = CurrencyHelper.GetCurrencyInfoByNumber(param["CURRENCY_NUMBER"].ToString());
                if (data != null && data.Rows.Count > 0)
                {
                    param["CURRENCY_ID"] = data.Rows[0]["FCurrencyID"].ToString();
                    param["CURRENCY_NAME"] = data.Rows[0]["FName"].ToString();
                }
            }
            // Each year or period value that parses as an integer is kept as an int when positive
            // and blanked when 0 or negative. For example STARTPERIOD "0" becomes "", so
            // LaunchVoucher leaves it out. Non-numeric text is left as it is.
            int year = 0;
            if (int.TryParse(param["STARTYEAR"].ToString(), out year))
            {
                if (year > 0)
                {
                    param["STARTYEAR"] = year;
                }
                else
                {
                    param["STARTYEAR"] = "";
                }
            }
            if (int.TryParse(param["ENDYEAR"].ToString(), out year))
            {
                if (year > 0)
                {
                    param["ENDYEAR"] = year;
                }
                else
                {
                    param["ENDYEAR"] = "";
                }
            }
            if (int.TryParse(param["STARTPERIOD"].ToString(), out year))
            {
                if (year > 0)
                {
                    param["STARTPERIOD"] = year;
                }
                else
                {
                    param["STARTPERIOD"] = "";
                }
            }
            if (int.TryParse(param["ENDPERIOD"].ToString(), out year))
            {
                if (year > 0)
                {
                    param["ENDPERIOD"] = year;
                }
                else
                {
                    param["ENDPERIOD"] = "";
                }
            }

            return param;
        }

        /// <summary>
        /// 根据账簿编码获取账簿ID
        /// </summary>
        private long GetAcctBookIdByNumber(string acctNumber)
        {
            // Returns 0 when the book is not found or its id text is not a number.
            long acctBookId = 0;
            DataTable data = AcctBookHelper.GetAcctBookInfoByNumber(acctNumber);
            if (data != null && data.Rows.Count > 0)
            {
                long.TryParse(data.Rows[0]["FBookID"].ToString(), out acctBookId);
            }
            return acctBookId;
        }
        #endregion

        #region 动态区域

        /// <summary>
        /// 填充报表维度
        /// </summary>
        public void FiilReportDimension(Action afterFill)
        {
            // The wizard treats the sheet as dynamic only for a SubForm sheet outside bill
            // distribution reports.
            bool isDynamicSheet = FRptType != enuReportType.BillDistributeReport && ActiveSheet.FSheetType == enuSheetType.SubForm;
            CRFillDynamicDimensionWizard wizard = new CRFillDynamicDimensionWizard(isDynamicSheet, this);
            DynamicRangeModel rangeModel = GetSheetDynamicRangeModel();
            // GetSheetDynamicRangeModel has already shown a message when it returns null.
            if (rangeModel == null)
            {
                return;
            }
            wizard.FiilReportDimension(Context, rangeModel, afterFill);
        }

        /// <summary>
        /// 插入报表维度
        /// </summary>
        public void InsertReportDimension(DynamicRangeModel activeRange, int row, Action afterInsert)
        {
            if (activeRange == null)
            {
                return;
            }
            // Ranges without an elimination type, or ranges that have wizard schemes, go to the
            // dimension wizard. Otherwise the elimination wizard gets this control as CRReportCtl,
            // which is null when the control is not that subclass.
            if (activeRange.EliminationTypeID <= 0 || activeRange.WizardSchemeIds.Count > 0)
            {
                CRFillDynamicDimensionWizard wizard = new CRFillDynamicDimensionWizard(true, this);
                wizard.InsertReportDimension(Context, activeRange, row, afterInsert);
                return;
            }
            CRFillElimReportWizard elimWizard = new CRFillElimReportWizard();
            elimWizard.InsertDimensionData(this as CRReportCtl, activeRange, row, afterInsert);
        }

        /// <summary>
        /// 修改报表维度
        /// </summary>
        public void EditReportDimension(DynamicRangeModel activeRange, int startRow, int endRow, Action afterInsert)
        {
            CRFillDynamicDimensionWizard wizard = new CRFillDynamicDimensionWizard(true, this);
            if (activeRange == null)
            {
                return;
            }
            // Only the dimension data of the chosen rows is passed, so the wizard edits that row
            // span.
            List<KDDynamicDimensionDataGroup> dimensionData = activeRange.GetDimensionData(startRow, endRow);
            wizard.EditReportDimension(Context, activeRange, startRow, dimensionData, afterInsert);
        }

        /// <summary>
        /// 获取当前工作表的动态区域
        /// </summary>
        public DynamicRangeModel GetSheetDynamicRangeModel()
        {
            // Shows the same "choose a template scheme" message whether the active sheet has no
            // dynamic model or its model has no ranges.
            string strMessage = ResManager.LoadKDString("请先选择模板样式方案", "002411030018103", SubSystemType.BOS);
            if (!DynamicReportModel.DynamicSheetModels.IsExists(ActiveSheet.FSheetID))
            {
                ShowMsgHelper.ShowMessage(strMessage);
                return null;
            }
            DynamicSheetModel sheetModel = DynamicReportModel.DynamicSheetModels[ActiveSheet.FSheetID];
            if (sheetModel.RangeList.Count <= 0)
            {
                ShowMsgHelper.ShowMessage(strMessage);
                return null;
            }
            // Falls back to the first range when the active cell is not inside any dynamic range.
            DynamicRangeModel rangeModel = sheetModel.GetActiveRangeModel();
            if (rangeModel == null)
            {
                rangeModel = sheetModel.RangeList[0];
            }
            return rangeModel;
        }

        /// <summary>
        /// 编辑动态区域方案
        /// </summary>
        public void EditRangeModelScheme(DynamicRangeModel rangeModel, string operation = "Fill")
        {
            DynamicRangeSchemeEditWizard wizard = new DynamicRangeSchemeEditWizard();
            // Calculation is paused during the wizard so its edits do not start recalculations.
            // The previous mode, not a fixed one, is restored afterwards.
            var oldCalculationMode = CalculationMode;
            CalculationMode = GARTEDOREnums.CalculationMode.Manual;
            wizard.EditScheme(Context, rangeModel, operation);
            CalculationMode = oldCalculationMode;
        }
        #endregion

        #region 剪切与复制

        /// <summary>
        /// 剪切选中的区域中内容
        /// </summary>
        /// <returns></returns>
        public bool Range_Cut()
        {
            return false;
        }


        /// <summary>
        /// 复制选中区域的内容
        /// </summary>
        /// <returns></returns>
        public bool Range_Copy()
        {
            return false;
        }

        /// <summary>
        /// 粘贴板中的内容到选中的区域
        /// </summary>
        /// <param name="pasteOption">粘贴选项</param>
        /// <returns></returns>
        public bool Paste(GARTEDOREnums.enuPasteType pasteOption)  //增加粘贴选项,默认皆为全部粘贴
        {
            // Without a selection the user is told to pick a target, and false is returned.
            if (Selection != null)
            {
                //先处理行列的变化
                TryResizePasteSheet();

                // The sheet is resized first so the pasted block fits. The sheet's Paste result is
                // returned.
                return ActiveSheet.Paste(pasteOption, FIsSample);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要粘贴的位置！", "002417030020419", SubSystemType.BOS));
            }
            return false;
        }

        /// <summary>
        /// 选择粘贴
        /// </summary>
        public void PasteSpecial()
        {
            // Grows the sheet for the clipboard block before the dialog opens. No selection check
            // is made here.
            TryResizePasteSheet();

            frmPasteSpecail frm = new frmPasteSpecail(this);
            frm.ShowDialog();
        }
        #endregion

        #region  插入和删除行列

        /// <summary>
        /// Grows the active sheet so a block the size of LastSelection fits at the current
        /// selection's top-left. It only grows, never shrinks.
        /// </summary>
        void TryResizePasteSheet()
        {
            if (LastSelection != null)
            {
                int iNeedRowCount = 0, iNeedColCount = 0;
                int iRow = Selection.RowIndex;
                int iCol = Selection.ColumnIndex;
                int iRowSpan = LastSelection.RowCount;//行列跨度
                int iColSpan = LastSelection.ColumnCount;
                // For example, a paste at row 98 of a 5-row block on a 100-row sheet needs 103
                // rows.
                if ((iRow + iRowSpan) > ActiveSheet.RowCount)
                {
                    iNeedRowCount = iRow + iRowSpan;
                }
                if ((iCol + iColSpan) > ActiveSheet.ColumnCount)
                {
                    iNeedColCount = iCol + iColSpan;
                }

                if (iNeedRowCount > 0 || iNeedColCount > 0)
                {
                    // A dimension that already fits keeps its current count, so one undoable
                    // resize covers both.
                    iNeedRowCount = iNeedRowCount == 0 ? ActiveSheet.RowCount : iNeedRowCount;
                    iNeedColCount = iNeedColCount == 0 ? ActiveSheet.ColumnCount : iNeedColCount;
                    PerformSheetResizeUndoAction(iNeedRowCount, iNeedColCount); 
                } 

            }
        }

        /// <summary>
        /// 插入单元格
        /// </summary>
        public void InsertRange()
        {
            if (Selection != null)
            {
                // The same dialog handles insert and delete, chosen by the mode string.
                frmMoveCell frm = new frmMoveCell(this, "Insert");
                frm.ShowDialog();
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要插入的范围！", "002417030020420", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 删除单元格
        /// </summary>
        public void DeleteRange()
        {
            if (Selection != null)
            {
                frmMoveCell frm = new frmMoveCell(this, "Delete");
                frm.ShowDialog();
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要删除的范围！", "002417030020421", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 排序区域
        /// </summary>
        /// <param name="ascending">升序</param>
        /// <param name="byRows">按行排序</param>
        public void SortRange(bool ascending, bool byRows)
        {
            if (Selection != null)
            {
                int row = Selection.RowIndex;
                int col = Selection.ColumnIndex;
                int rowCount = Selection.RowCount;
                int columnCount = Selection.ColumnCount;
                // The sheet API takes byRows before ascending, the opposite order to this method's
                // parameters.
                ActiveSheet.SortRange(row, col, rowCount, columnCount, byRows, ascending);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要排序的范围！", "002417030020422", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 清除区域
        /// </summary>
        /// <param name="row">起始行</param>
        /// <param name="column">起始列</param>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        /// <param name="dataOnly">是否清除数据</param>
        public void ClearRange(int row, int column, int rowCount, int columnCount, bool dataOnly)
        {
            //先获取单元格属性，然后重置，再粘贴
            Dictionary<string, object> tagProps = new Dictionary<string, object>();
            Dictionary<string, object> noteProps = new Dictionary<string, object>();
            if (!FIsSample)
            {
                tagProps = ActiveSheet.GetCellRangProperty(row, column, rowCount, columnCount, CellInfoProperty.Tag.ToString());
            }

            if (dataOnly)
            {
                noteProps = ActiveSheet.GetCellRangProperty(row, column, rowCount, columnCount, CellInfoProperty.Note.ToString());
            }

            ActiveSheet.ClearRange(row, column, rowCount, columnCount, dataOnly);

            if (!FIsSample)
                ActiveSheet.SetCellRangePerperty(row, column, rowCount, columnCount, CellInfoProperty.Tag.ToString(), tagProps);

            if (dataOnly)
                ActiveSheet.SetCellRangePerperty(row, column, rowCount, columnCount, CellInfoProperty.Note.ToString(), noteProps);
        }

        /// <summary>
        /// 清除单元格公式
        /// </summary>
        public virtual void Range_DeleteItemFormula(CellRangeClearType type)
        {
            // Builds "row:col" keys for every selected cell. For example, rows 2-3 in column 1
            // give "2:1" and "3:1". Each key maps to an empty value for the chosen clear type, and
            // the matching undo action applies it.
            if (Selection == null)
                return;

            Dictionary<string, object> dctCells = new Dictionary<string, object>();

            int iRow = Selection.RowIndex;
            int iRow2 = Selection.RowIndex2;
            int iCol = Selection.ColumnIndex;
            int iCol2 = Selection.ColumnIndex2;
            string strCellLocation = "";
            for (int iCellCol = iCol; iCellCol <= iCol2; iCellCol++)
            {
                for (int iCellRow = iRow; iCellRow <= iRow2; iCellRow++)
                {
                    strCellLocation = string.Format("{0}:{1}", iCellRow, iCellCol);
                    // Item-formula clears use a plain empty string, while formula clears use an
                    // empty pair of text and value.
                    dctCells[strCellLocation] = type == CellRangeClearType.ItemFormulaOnly
                        ? (object)string.Empty
                        : Tuple.Create(string.Empty, (object)string.Empty);
                }
            }

            // Other clear types build the dictionary, but none of these branches applies it.
            if (type == CellRangeClearType.ItemFormulaOnly)
            {
                PerformCellRangeItemFormulaUndoAction(dctCells, FIsSample);
            }
            else if (type == CellRangeClearType.FormulaOnly)
            {
                PerformCellRangeFormulaUndoAction(dctCells, FIsSample);
            }
        }
        #endregion

        #region 隐藏行列

        /// <summary>
        /// 选中的行
        /// </summary>
        public void HideRow()
        {
            if (Selection != null)
            {
                // Hides the selection's rows, from RowIndex to RowIndex2 inclusive, as one
                // undoable action.
                PerformRowVisibleUndoAction(Selection.RowIndex, Selection.RowIndex2, false);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要隐藏的行范围！", "002417030020423", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 指定的表格的范围行
        /// </summary>
        /// <param name="activeSheet"></param>
        /// <param name="startRowIndex"></param>
        /// <param name="endRowIndex"></param>
        public void HideRow(GARTEDORWorkSheet activeSheet, int startRowIndex, int endRowIndex)
        {
            // Invalid ranges (negative start or start after end) are ignored without a message.
            if (startRowIndex <= endRowIndex && startRowIndex >= 0)
            {
                PerformRowVisibleUndoAction(activeSheet, startRowIndex, endRowIndex, false);
            }
        }

        /// <summary>
        /// 选中的行
        /// </summary>
        public void CancelRowHidden()
        {
            if (Selection != null)
            {
                PerformRowVisibleUndoAction(Selection.RowIndex, Selection.RowIndex2, true);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要取消隐藏的行范围！", "002417030020424", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 指定的表格的范围行
        /// </summary>
        /// <param name="activeSheet"></param>
        /// <param name="startRowIndex"></param>
        /// <param name="endRowIndex"></param>
        public void CancelRowHidden(GARTEDORWorkSheet activeSheet, int startRowIndex, int endRowIndex)
        {
            // Same silent guard as HideRow on a given sheet.
            if (startRowIndex <= endRowIndex && startRowIndex >= 0)
            {
                PerformRowVisibleUndoAction(activeSheet, startRowIndex, endRowIndex, true);
            }
        }

        /// <summary>
        /// 选中的列
        /// </summary>
        public void HideColumn()
        {
            if (Selection != null)
            {
                // Hides the selection's columns inclusive, as one undoable action.
                PerformColumnVisibleUndoAction(Selection.ColumnIndex, Selection.ColumnIndex2, false);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要隐藏的列范围！", "002417030020425", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 选中的列
        /// </summary>
        public void CancelColumnHidden()
        {
            if (Selection != null)
            {
                PerformColumnVisibleUndoAction(Selection.ColumnIndex, Selection.ColumnIndex2, true);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要取消隐藏的列范围！", "002417030020426", SubSystemType.BOS));
            }
        }

        public void HideColumn(GARTEDORWorkSheet activeSheet, int startColIndex, int endColIndex)
        {
            // Column ranges with a negative start or start after end are ignored without a
            // message.
            if (startColIndex <= endColIndex && startColIndex >= 0)
            {
                PerformColumnVisibleUndoAction(activeSheet, startColIndex, endColIndex, false);
            }
        }

        public void CancelHideColumn(GARTEDORWorkSheet activeSheet, int startColIndex, int endColIndex)
        {
            if (startColIndex <= endColIndex && startColIndex >= 0)
            {
                PerformColumnVisibleUndoAction(activeSheet, startColIndex, endColIndex, true);
            }
        }
        #endregion

        #region  单元格格式设置

        /// <summary>
        /// 设置行高
        /// </summary>
        public void SetRowHeight()
        {
            // The helper works on this control's current selection.
            GARTEDORSetRowHeight _GARTEDORSetRowHeight = new GARTEDORSetRowHeight(Context, this);
            _GARTEDORSetRowHeight.SetRowHeight();
        }

        /// <summary>
        /// 设置列宽
        /// </summary>
        public void SetColWidth()
        {
            GARTEDORSetColWidth _GARTEDORSetColWidth = new GARTEDORSetColWidth(Context, this);
            _GARTEDORSetColWidth.SetColWidth();
        }

        /// <summary>
        /// 显示单元格设置窗口
        /// </summary>
        public void ShowCellFormat()
        {
            // The dialog opens on its format tab.
            frmCellFormate frm = new frmCellFormate(this, "tabFormate");
            frm.ShowDialog();
        }
        /// <summary>
        /// 设置单元格边框
        /// </summary>
        /// <param name="borderStyle">边框类型</param>
        public void SetBorder(CellRangeBorderStyle borderStyle)
        {
            switch (borderStyle)
            {
                // Custom borders open the format dialog on its border tab. Preset borders are
                // applied directly.
                case CellRangeBorderStyle.Custom:
                    frmCellFormate frm = new frmCellFormate(this, "tabBorder");
                    frm.ShowDialog();
                    break;
                default:
                    SetBorderWithBorderStype(borderStyle, FIsSample);                
                    break;
            }
        }

        /// <summary>
        /// 清除格式
        /// </summary>
        public void ClearFormat()
        {
            // Clears formatting inside the current selection.
            int iRow = Selection.RowIndex;
            int iCol = Selection.ColumnIndex;
            int iRowCount = Selection.RowCount;
            int iColCount = Selection.ColumnCount;
            ActiveSheet.ClearFormat(iRow, iCol, iRowCount, iColCount);
        }
        #endregion 单元格格式设置

        #region  函数向导
        /// <summary>
        /// 显示公式默认参数配置界面
        /// </summary>
        public bool ShowFormulaParamsWizard(string sheetId = "")
        {
            // Opens the formula-default-parameters form. A blank sheetId edits workbook
            // parameters, any other id edits that sheet's. The outcome is handled by the return
            // handler, and this method always returns true.
            var param = GetFormulaDefaultParams(sheetId);
            param.SubSystemName = GARTEDORContext.SubSystemName;
            param.FRptType = (int)FRptType;
            param.AcctSystemId = FAcctSystemId;
            param.OrgId = FOrgId;
            param.SheetId = sheetId;
            DialogReturnHandler handler = ShowFormulaParamsReturnHandler;
            if (!string.IsNullOrWhiteSpace(sheetId))
            {
                handler = SheetShowFormulaParamsReturnHandler;
            }
            clientProxy.ShowClientDynamicFormForFormulaParams("GARTEDOR_FormulaParams", handler, param);

            return true;
        }

        /// <summary>
        /// Applies the edited workbook parameters only on OK with a non-null result that
        /// deserializes.
        /// </summary>
        private void ShowFormulaParamsReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK)
            {
                if (dialogReturnArgs.ReturnValue != null)
                {
                    var para = KDObjectConverter.DeserializeObject<FormulaDefaultParams>(dialogReturnArgs.ReturnValue.ToString());
                    if (para == null) return;
                    // IsInitEnd is carried over from the current parameters, so the start and end
                    // dates derived in InitGARTEDORCtlTag are not computed again.
                    para.IsInitEnd = GARTEDORCtrlExtProperty.FormulaDefaultParams.IsInitEnd;
                    GARTEDORCtrlExtProperty.FormulaDefaultParams = para;
                }
            }
        }

        /// <summary>
        /// On OK, sets the active sheet's own parameters and recolors its tab to show that it has
        /// them.
        /// </summary>
        private void SheetShowFormulaParamsReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK)
            {
                if (dialogReturnArgs.ReturnValue != null)
                {
                    var para = KDObjectConverter.DeserializeObject<FormulaDefaultParams>(dialogReturnArgs.ReturnValue.ToString());
                    if (para == null) return;
                    ActiveSheet.SheetFormulaDefaultParams = para;
                    SetSheetTabBackColor(ActiveSheet.SheetIndex); //颜色标识设置
                }
            }
        }

        /// <summary>
        /// 显示"其他函数"向导窗口
        /// </summary>
        /// <param name="ctx"></param>
        public void ShowFuncWizard(Context ctx)
        {
            // When the host has an MDI parent, the dialog is placed at the MDI client area's left
            // edge, 20 pixels below its top. Otherwise default placement is used.
            Point? relaPoint = null;
            Form parent = ParentForm.MdiParent;
            if (parent != null)
            {
                //有主窗体的时候，调整窗体位置（和主窗体左上角平齐）
                foreach (Control c in parent.Controls)
                {
                    //找到工作区域
                    if (c is MdiClient)
                    {
                        Point mdiClientAppearPoint = c.Location;
                        relaPoint = new Point(mdiClientAppearPoint.X, c.Location.Y + 20);
                        break;
                    }
                }
            }
            frmOtherFunc frm = new frmOtherFunc(ctx);
            //设置弹出窗口的MDI父窗口 ，这样弹出窗口才不会受主窗口的影响
            frm.Owner = ParentForm;
            if (relaPoint.HasValue)
            {
                frm.StartPosition = FormStartPosition.Manual;
                frm.Location = relaPoint.Value;
            }
            // The report type is put in shared ModPublic state before the modal dialog opens, so
            // the dialog can read it.
            ModPublic.RptType = (int)FRptType;

            frm.ShowDialog();
        }

        /// <summary>
        /// 显示"其他函数"向导窗口
        /// </summary>
        /// <param name="ctx"></param>
        public void ShowFuncWizard(Context ctx, GARTEDORWorkSheet sheet)
        {
            // Same placement and shared-state setup as the other overload. This one passes the
            // target sheet to the dialog.
            Point? relaPoint = null;
            Form parent = ParentForm.MdiParent;
            if (parent != null)
            {
                //有主窗体的时候，调整窗体位置（和主窗体左上角平齐）
                foreach (Control c in parent.Controls)
                {
                    //找到工作区域
                    if (c is MdiClient)
                    {
                        Point mdiClientAppearPoint = c.Location;
                        relaPoint = new Point(mdiClientAppearPoint.X, c.Location.Y + 20);
                        break;
                    }
                }
            }
            frmOtherFunc frm = new frmOtherFunc(ctx, sheet);
            //设置弹出窗口的MDI父窗口 ，这样弹出窗口才不会受主窗口的影响
            frm.Owner = ParentForm;
            if (relaPoint.HasValue)
            {
                frm.StartPosition = FormStartPosition.Manual;
                frm.Location = relaPoint.Value;
            }
            ModPublic.RptType = (int)FRptType;

            frm.ShowDialog();
        }

        /// <summary>
        /// 显示编辑公式界面
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bReadOnly"></param>
        /// <returns></returns>
        public bool ShowItemFuncWizard(Context ctx, bool bReadOnly = false)
        {
            // Returns true only when the item-formula editor closes with OK.
            frmRptItemFormula frm = new frmRptItemFormula(this, bReadOnly);
            return frm.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// 显示单元格加锁界面
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DialogResult ShowLockWizard(Context ctx, GARTEDORContext gartedorContext, bool isSample, ReportCtl ctrl)
        {
            // The dialog gets the control's own GARTEDORContext property.
            frmLockPwd frm = new frmLockPwd(ctx, GARTEDORContext, isSample, ctrl);
            return frm.ShowDialog();
        }
        #endregion

        #region  格式设置

        public void SetFormulaBackColor()
        {
            // Applies the formula cell color only when the option is on. The stored ARGB integer
            // is turned into a Color.
            if (currRptOptions.ShowCellFormulaBackColor)
            {
                Color backColor = Color.FromArgb(currRptOptions.FormulaBackColorToARGB);
                SetFormulaCellBackColor(backColor);
            }
        }

        #endregion

        #region  服务器函数

        /// <summary>
        /// 查看公式
        /// </summary>
        public void ViewFormula(Context ctx, ReportProperty reportProperty, string formula)
        {
            // Picks the function to view: one function is used directly. Any other count, zero
            // included, goes to a selection dialog, which may return null.
            Expression exp = new Expression(formula);
            List<FunctionExpression> listFunctions = exp.ListFunctions;
            FunctionExpression funExp;
            if (listFunctions.Count == 1)
            {
                funExp = listFunctions[0];
            }
            else
            {
                frmFormulaRelationSelect selectForm = new frmFormulaRelationSelect(this);
                funExp = selectForm.SelectionFormula(listFunctions);
            }
            if (funExp == null)
            {
                return;
            }
            formula = Kingdee.BOS.WinForm.GARTEDORCommon.Helper.CommonHelper.GetFormulaString(funExp);
            // The function name is the text before the first '(' of the rebuilt formula. It is
            // matched case-insensitively against the custom function list.
            string funcName = formula.Substring(0, formula.IndexOf('('));
            GARTEDORRptServiceProxy svr = new GARTEDORRptServiceProxy();
            CustomFuncData customFuncData = svr.GetCustomFuncDatas(this.GARTEDORContext).Where(p => string.Equals(p.Number, funcName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (customFuncData != null)
            {
                XPFClientAppProxy xpfClientAppProxy = new XPFClientAppProxy(ctx);
                // Preset functions open in edit mode and user functions in add mode. The result
                // comes back through AfterWPFShowCalcEqualForm.
                var formParameter = new { IsAdd = !customFuncData.IsSysPreset, FormulaParam = customFuncData, ReportProperty = reportProperty, Formula = formula, IsViewFormula = true };
                xpfClientAppProxy.ShowClientDynamicForm("GARTEDOR_RptFuncParamEdit", AfterWPFShowCalcEqualForm, formParameter); //弹出动态表单适应WPF
            }
        }

        private void AfterWPFShowCalcEqualForm(KDDialogReturnArgs dialogReturnArgs)
        {
            // Cancel leaves the sheet unchanged.
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.Cancel)  //没有弹出WPF窗体或窗体返回值为取消
                return;
            string retFormula = dialogReturnArgs.ReturnValue as string ?? string.Empty;

            // The returned value is JSON text holding a string, so it is deserialized before use.
            retFormula = KDObjectConverter.DeserializeObject<string>(retFormula);
            string funcName = retFormula.Substring(0, retFormula.IndexOf("("));
            //注册自定义函数名
            DefaultSheetDataModel dataModel = (DefaultSheetDataModel)ModPublic.CurrentWorkBook.ActiveSheet.GARTEDORSheet.Models.Data;
            // The function name is registered on the active data model only when it is missing, so
            // the new formula can be evaluated.
            if (dataModel.GetCustomFunction(funcName) == null)
            {
                CustomFunction cusFunc = new CustomFunction();
                cusFunc.FunctionName = funcName;
                dataModel.AddCustomFunction(cusFunc);
            }
            KDRange range = ModPublic.CurrentWorkBook.ActiveCell;  //之前分界面开发时这里写的是this.ActiveCell，影响单元格区域右键调出编辑公式的界面无法生成公式
            // The formula is written as an undoable edit at the active cell of
            // ModPublic.CurrentWorkBook.
            ModPublic.CurrentWorkBook.PerformaFormulaEditorUndoAction(range.RowIndex, range.ColumnIndex, retFormula, ModPublic.CurrentWorkBook.ActiveSheet.GARTEDORSheet);
        }


        #endregion

        #region 公式联动

        public bool ShowInsertHyperLink()
        {
            frmHyperLink frm = new frmHyperLink(this);
            // Returns true only when the hyperlink dialog closes with OK.
            return frm.ShowDialog() == DialogResult.OK;
        }

        public void DeleteHyperLink()
        {
            // Resets the selection to general format, then takes the display text from the first
            // '|' part of ItemFormula. For example "HyperLink:[Sales]|..." gives "Sales".
            KDGeneralFormat f = new KDGeneralFormat();
            Selection.Format = f;
            string strText = Selection.ItemFormula.Split('|')[0].Replace("HyperLink:[", "").Replace("]", "");

            Selection.Text = strText;
            // The item formula is cleared after the text is restored, and the column is then
            // fitted to the text.
            Selection.ItemFormula = "";
            Selection.GetPreferredColumnWidth();
        }

        #endregion

        #region  查找替换
        /// <summary>
        /// 显示查找窗口
        /// </summary>
        /// <param name="allowEdit">不让修改工作表</param>
        public void ShowFind(bool allowEdit)
        {
            frmFind frm = new frmFind(this, "tabFind", allowEdit);
            // Find is shown modeless, so the user can keep working on the sheet.
            frm.Show();
        }
        /// <summary>
        /// 显示替换窗口
        /// </summary>
        public void ShowReplace()
        {
            frmFind frm = new frmFind(this, "tabReplace", true);
            frm.Show();
        }
        #endregion

        #region  批注
        /// <summary>
        /// 添加批注
        /// </summary>
        /// <param name="ctx"></param>
        public void Range_AddComment(Context ctx)
        {
            // The note starts with "user name:" as an undoable edit, and then the note editor
            // opens for the user.
            ActiveCell.NoteIndicatorSize = new Size(6, 6);
            PerformCellNoteEditUndoAction(ActiveCell.RowIndex, ActiveCell.ColumnIndex, ctx.UserName + ":");
            ActiveCell.EditCellNote(ctx.UserName);
        }
        /// <summary>
        /// 删除批注
        /// </summary>
        public void Range_DeleteComment()
        {
            if (Selection != null)
            {
                // Every selected cell is mapped to an empty note and cleared in one undoable
                // action.
                Dictionary<string, object> dctCells = new Dictionary<string, object>();
                int iActiveRow = ActiveCell.RowIndex;
                int iActiveCol = ActiveCell.ColumnIndex;
                int iRow = Selection.RowIndex;
                int iRow2 = Selection.RowIndex2;
                int iCol = Selection.ColumnIndex;
                int iCol2 = Selection.ColumnIndex2;
                string strCellLocation = "";
                for (int iCellCol = iCol; iCellCol <= iCol2; iCellCol++)
                {
                    for (int iCellRow = iRow; iCellRow <= iRow2; iCellRow++)
                    {
                        strCellLocation = string.Format("{0}:{1}", iCellRow, iCellCol);
                        dctCells[strCellLocation] = string.Empty;
                    }
                }
                PerformCellRangeNoteEditUndoAction(dctCells, FIsSample);
            }
        }
        /// <summary>
        /// 显示当前单元格批注
        /// </summary>
        public void Range_ViewComment()
        {
            // Switches the active cell's note to indicator display.
            ActiveCell.NoteStyle = CellNoteStyle.ShowNoteIndicator;
        }
        /// <summary>
        /// 隐藏批注
        /// </summary>
        public void Range_HideComment()
        {
            ActiveCell.NoteStyle = CellNoteStyle.HideNote;
        }
        /// <summary>
        /// 编辑批注
        /// </summary>
        /// <param name="ctx"></param>
        public void Range_EditComment(Context ctx)
        {
            // The editor is opened first, and the cell's Note value after that call is recorded as
            // the undoable edit.
            ActiveCell.EditCellNote(ctx.UserName);
            PerformCellNoteEditUndoAction(ActiveCell.RowIndex, ActiveCell.ColumnIndex, ActiveCell.Note);
        }
        #endregion

        #region 打印与预览
        /// <summary>
        /// 获取用户或报表自定义的页眉页脚或页面设置
        /// </summary>
        public KDPrintInfo GetUserPrintInfo(GARTEDORWorkSheet sheet=null)
        {
            // Builds a print context from the report and sheet, including the auditor from the
            // server. A user or report setting, when present, replaces the sheet's PrintInfo, and
            // the sheet's PrintInfo is returned.
            if (sheet == null)
            {
                sheet = ActiveSheet;
            }
            PrintContext context = new PrintContext()
            {
                ReportId = FRptID,
                ReportName = FName,
                ReportCaption = GetReportCaption(),
                SheetId = sheet.FSheetID,
                SheetName = sheet.FName,
                UserId = Context.UserId,
                UserName = Context.UserName,
                SheetSampleId = sheet.FSampleSheetID,
                IsSample = this.FIsSample,
                Auditor = this.GetAuditorByRptId(FRptID.ToString())

            };

            UserPrintSetting printSetting = new UserPrintSetting(context);
            if (printSetting.PrintInfo != null)
            {
                sheet.PrintInfo = printSetting.PrintInfo;
            }
            return sheet.PrintInfo;
        }

        /// <summary>
        /// 预览报表
        /// </summary>
        public override void Preview()
        {
            // Print settings are refreshed before each preview, print or range print, so the
            // latest user settings apply.
            ActiveSheet.PrintInfo = GetUserPrintInfo();
            base.Preview();
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        public override void Print()
        {
            ActiveSheet.PrintInfo = GetUserPrintInfo();
            base.Print();
        }

        /// <summary>
        /// 打印区域
        /// </summary>
        public override void PrintRange()
        {
            ActiveSheet.PrintInfo = GetUserPrintInfo();
            base.PrintRange();
        }


        #endregion

        #region  工作表设置

        public void FindSheet()
        {
            frmSelectSheet frm = new frmSelectSheet(this);
            frm.ShowDialog();
        }

        /// <summary>
        /// 显示插入表窗口
        /// </summary>
        public void InsertSheet()
        {
            frmInsertSheet frm = new frmInsertSheet(this);
            frm.ShowDialog();
            // Sheet names are synced to ModPublic after the dialog, since it may have added a
            // sheet.
            ModPublic.SyncSheetNameList(Sheets);
        }

        /// <summary>
        /// 显示插入工作表窗口
        /// </summary>
        public void InsertSheet(FormStartPosition frmStartPosition, int selectedTabindex)
        {
            frmInsertSheet frm = new frmInsertSheet(this, selectedTabindex);
            frm.StartPosition = frmStartPosition;
            frm.ShowDialog();
            ModPublic.SyncSheetNameList(Sheets);
        }

        /// <summary>
        /// 删除工作表
        /// </summary>
        public bool DeleteSheet()
        {
            // A workbook must keep at least one sheet. A non-empty sheet needs confirmation before
            // removal. A saved sheet (non-empty FSheetID) also has its server relations and page
            // setting deleted. Returns true only when a sheet was removed.
            if (Sheets.Count > 1)
            {
                GARTEDORWorkSheet activeSheet = ActiveSheet;
                if (!ActiveSheet.IsEmptySheet())
                {
                    if (ShowMsgHelper.ShowMessage(ResManager.LoadKDString("要删除的工作表中可能存在数据，删除后不能恢复，是否继续？", "002417030020427", SubSystemType.BOS),
                        MessageBoxButtons.OKCancel) == DialogResult.OK)
                        Sheets.Remove(activeSheet.Name);
                    else
                        return false;
                }
                else
                    Sheets.Remove(activeSheet.Name);

                GARTEDORRptServiceProxy svr = new GARTEDORRptServiceProxy();

                if (activeSheet.FSheetID != Guid.Empty)
                {
                    svr.DeleteSheetsInRelation(GARTEDORContext, new Guid[] { activeSheet.FSheetID });
                    svr.DeletePageSetting(GARTEDORContext, activeSheet.FSheetID.ToString());
                }

                ModPublic.SyncSheetNameList(Sheets);
                return true;
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("工作簿中必须有一个表页!", "002417030020428", SubSystemType.BOS));
            }

            return false;
        }

        /// <summary>
        /// 重命名工作表
        /// </summary>
        public void RenameSheet()
        {
            if (ActiveSheet != null)
            {
                frmRenameSheet frm = new frmRenameSheet(this);
                frm.ShowDialog();
                ModPublic.SyncSheetNameList(Sheets);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("当前没有活动表页!", "002417030020429", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 重命名工作表
        /// </summary>
        public override bool ReNameSheetByGartedor(string sOldSheetName, string sNewSheetName)
        {
            // Trims the new name and strips CR/LF. It returns false with no message when the name
            // is unchanged. Names must be 1 to 20 characters, have no special characters or
            // spaces, and not differ from the old name only by letter case.
            bool bResult = true;
            string sName = sNewSheetName.Trim();
            // 去掉 "\r\n"
            sName = sName.Replace("\r", "");
            sName = sName.Replace("\n", "");
            if (sName != sOldSheetName)
            {
                if (sName.Length > 0 && sName.Length <= 20)
                {
                    if (!Tools.IsValidName(sName))
                    {
                        bResult = false;
                        ShowMsgHelper.ShowMessage(
                            ResManager.LoadKDString("名称不允许包含以下特殊字符：", "002417030020565", SubSystemType.BOS)
                            + @"*/\&%$#<>" + ResManager.LoadKDString(" 请重新输入！", "002417030020566", SubSystemType.BOS));
                    }
                    // Each failed check shows its own message, so more than one message can appear
                    // for one name.
                    if (sName.Trim().Contains(" "))
                    {
                        bResult = false;
                        string msg = string.Format("{0}，{1}", 
                            ResManager.LoadKDString("名称不允许包含空格", "002417000004194", SubSystemType.BOS),
                            ResManager.LoadKDString(" 请重新输入！", "002417030020566", SubSystemType.BOS));
                        ShowMsgHelper.ShowMessage(msg);
                    }

                    // For example "Sheet1" renamed to "SHEET1" is rejected as a duplicate.
                    if (bResult && sOldSheetName.ToUpper() == sName.ToUpper())
                    {
                        bResult = false;
                        ShowMsgHelper.ShowMessage(ResManager.LoadKDString("工作表命名重复,请重新输入！", "002417030020431", SubSystemType.BOS));
                    }
                    if (bResult)
                    {
                        bResult = true;
                        Sheets.RenameSheet(sOldSheetName, sName);
                        ModPublic.SyncSheetNameList(Sheets);
                    }
                }
                else
                {
                    bResult = false;
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("工作表名称的长度要大于0且不允许超过20个字符,请重新输入！", "002417030020432", SubSystemType.BOS));
                }
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// 移动工作表
        /// </summary>
        public void MoveSheet()
        {
            frmMoveOrCopySheet frm = new frmMoveOrCopySheet(this);
            frm.ShowDialog();
        }

        /// <summary>
        /// 隐藏工作表
        /// </summary>
        public void HideSheet()
        {
            // At least one sheet must stay visible. Hiding is recorded as an undoable action.
            if (Sheets.VisibleCount > 1)
            {
                GARTEDORWorkSheet sheet = ActiveSheet;
                PerformSheetVisibleUndoAction(sheet, false);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("工作簿中必须包含一张可视工作表!","002417030020433", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 取消隐藏工作表
        /// </summary>
        public void CancelHideSheet()
        {
            // The unhide dialog opens only when some sheet is hidden.
            if (Sheets.VisibleCount < Sheets.Count)
            {
                frmUnHideSheet frm = new frmUnHideSheet(this);
                frm.ShowDialog();
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("没有被隐藏的表页！", "002417030020434", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 调整当前工作表的行列数
        /// </summary>
        public void ResizeSheet()
        {
            frmReSizeSheet frm = new frmReSizeSheet(this);
            frm.ShowDialog();
        }
        #endregion

        #region  单元格保护

        public bool WorkBookProtect(String Password, bool isProtectStructural, bool isProtectWindows)
        {
            return Protect(Password, isProtectStructural, isProtectWindows);
        }

        public bool IsProtect()
        {
            // True when either structure or window protection is on.
            return ProtectStructure || ProtectWindows;
        }

        public bool UnProtect(String Password)
        {
            return base.UnProtect(Password);
        }
        #endregion

        #region 请先完善加签列表

        /// <summary>
        /// 显示填报向导
        /// </summary>
        public void ShowFillWizard(JSON.JSONObject customParam, Action<CRFillWizardReturnInfo> fillTemplateScheme)
        {
            //先要锁定工作簿以防止开启重新计算，影响取值速度但不影响取值结果
            CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            CRFillSampleWizard reportFillHelper = new CRFillSampleWizard(Context, GARTEDORContext, this);
            reportFillHelper.FillSampleWizard(customParam, fillTemplateScheme);

            CalculationMode = GARTEDOREnums.CalculationMode.AlwaysRecalc;
        }

        /// <summary>
        /// 粘贴前操作：锁定公式所在单元格
        /// </summary>
        public void AfterFillInsterRow()
        {
            // Locks, for each dynamic range touching the selection, the rows of the range and its
            // dimension columns. For example a range starting at column 2 with three dimension
            // items locks columns 2 to 4.
            foreach (DynamicSheetModel sheetModel in DynamicReportModel.DynamicSheetModels)
            {
                List<DynamicRangeModel> rangeModels = sheetModel.GetRangeModelsByRange(Selection.RowIndex, Selection.ColumnIndex, Selection.RowIndex2, Selection.ColumnIndex2);
                foreach (DynamicRangeModel rangeModel in rangeModels)
                {
                    //公式所在列对应的单元格都加锁
                    ActiveSheet.LockRange(rangeModel.StartRowIndex, rangeModel.StartColumnIndex, rangeModel.EndRowIndex, rangeModel.StartColumnIndex + rangeModel.DimensionItemGroup.Count - 1);
                }
            }


        }

        /// <summary>
        /// 显示单户调整界面
        /// </summary>
        public CRSingleAdjust ShowSingleAdjust()
        {
            // The adjust helper is returned so the caller can keep working with it after the
            // dialog.
            CRSingleAdjust _CRSingleAdjust = new CRSingleAdjust(Context, this);
            _CRSingleAdjust.ShowSingleAdjust();
            return _CRSingleAdjust;
        }

        #endregion

        #region 参数需校对
        /// <summary>
        /// 清除数据
        /// </summary>
        /// <param name="clearType"></param>
        public void DoClear(CellRangeClearType clearType)
        {
            // Does nothing without a selection.
            if (Selection != null)
            {
                int actRow = ActiveCell.RowIndex;
                int actCol = ActiveCell.ColumnIndex;
                int row = Selection.RowIndex;
                int col = Selection.ColumnIndex;
                int rowCount = Selection.RowCount;
                int columnCount = Selection.ColumnCount;

                switch (clearType)
                {
                    // Whole-cell clears go through one undoable clear action. Formula and comment
                    // clears use their own methods.
                    case CellRangeClearType.ALL:
                    case CellRangeClearType.DATAONLY:
                    case CellRangeClearType.STYLEONLY:
                        PerformClearRangeUndoAction(ActiveSheet, actRow, actCol, row, col, rowCount, columnCount, clearType);
                        break;
                    case CellRangeClearType.FormulaOnly:
                    case CellRangeClearType.ItemFormulaOnly:
                        Range_DeleteItemFormula(clearType);
                        break;
                    case CellRangeClearType.CommentsOnly:
                        Range_DeleteComment();
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion 参数需校对

        #region  报表选项

        /// <summary>
        /// Returns null when the dialog is cancelled. The chosen options are not applied here.
        /// </summary>
        public RptOptions GetRptOptions()
        {
            RptOptions options = null;
            frmReportOptions frm = new frmReportOptions(this);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                options = frm.CurrRptOptions;
            }
            return options;
        }

        /// <summary>
        /// 选项确定后执行
        /// </summary>
        public void MoveActiveByEnter()
        {
            // Index 0 moves up, 1 PageDown, 2 left and 3 right. Any other index leaves the
            // Enter-key setting unchanged.
            bool bFlag = currRptOptions.MoveAfterEnter;
            switch (currRptOptions.MoveDirectionIndex)
            {
                case 0:
                    SetEnterKeyMoveActive(bFlag, GARTEDOREnums.enuDirection.Up);
                    break;
                case 1:
                    SetEnterKeyMoveActive(bFlag, GARTEDOREnums.enuDirection.PageDown);
                    break;
                case 2:
                    SetEnterKeyMoveActive(bFlag, GARTEDOREnums.enuDirection.Left);
                    break;
                case 3:
                    SetEnterKeyMoveActive(bFlag, GARTEDOREnums.enuDirection.Right);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region  状态栏

        public void SetDesc(bool addDesc)
        {
            // Works on the current selection.
            Selection.SetDesc(addDesc);
        }
        #endregion

        #region  帮助
        #endregion

        #region  显示比例
        /// <summary>
        /// 显示比例
        /// </summary>
        public void Zoom()
        {
            frmZoom frm = new frmZoom(this);
            frm.ShowDialog();
        }
        #endregion

        #region  独立接口
        /// <summary>
        /// 递增
        /// </summary>
        /// <param name="rptOptions"></param>
        /// <param name="args"></param>
        public void DragAndFill(RptOptions rptOptions, KDDragFillBlockCompletedEventArgs args)
        {
            // Runs only when IncreaseSeq is on. Edit mode is switched off again right after the
            // fill.
            if (rptOptions.IncreaseSeq)
            {
                EditMode = true; //要先设置edit status 否则不允许设置拖拽
                ActiveSheet.DragAndFill(args, FIsSample);
                EditMode = false;
            }
        }

        #endregion

        #region  锁表头

        /// <summary>
        /// The localized "current report" parent means a workbook-level name. Any other value is a
        /// sheet name. A missing name is created at A1 before its value is set.
        /// </summary>
        private void AddName(string sParent, string sName, string sValue)
        {
            KDName name = null;
            if (sParent == ResManager.LoadKDString("当前报表", "002417030020435", SubSystemType.BOS))//"当前报表"
            {
                name = Names[sName];
                if (name == null)
                {
                    name = Names.Add(sName, "A1", true);
                }
            }
            else
            {
                name = Sheets[sParent].Names[sName];
                if (name == null)
                {
                    name = Sheets[sParent].Names.Add(sName, "A1", true);
                }
            }
            name.RefersTo = sValue;
        }
        /// <summary>
        /// 锁定分隔线
        /// </summary>
        public void LockSplitLine()
        {
            // Reads the first viewport's bottom row and right column before any viewport is
            // removed.
            int iRowBottom = GetViewportBottomRow(0, 0);
            int iColRight = GetViewportRightColumn(0, 0);
            int rows = GetRowViewportCount();
            int columns = GetColumnViewportCount();
            // When the view is split both ways, all viewports are removed before freezing.
            if (iRowBottom > 0 && iColRight > 0 && rows > 1 && columns > 1)
            {
                for (int c = 0; c < rows; c++)
                {
                    for (int r = 0; r < columns; r++)
                    {
                        RemoveViewport(c, r);
                    }
                }
            }

            // Freezes at the saved row and column only when both are positive.
            if (iRowBottom > 0 && iColRight > 0)
            {
                ActiveSheet.LockSplitLine(iRowBottom, iColRight);
            }
        }

        /// <summary>
        /// 解锁分隔线
        /// </summary>
        public void UnLockSplitLine()
        {
            ActiveSheet.UnLockSplitLine();
        }
        #endregion

        #region 临时函数
        /// <summary>
        /// 重新加载报表中公式对应的Tag，因为存在修改，从而导致Tag信息丢失
        /// GARTEDOR0219版本已经修复了该BUG，但是已经发生的报表还存在该问题
        /// 此问题已经修改，无需再调用
        /// </summary>
        public void ReFillEDalvaViaItemFormula()
        {
            // Reloads the report from the server and copies every cell Tag into the local sheet
            // with the same index. Each tagged cell also gets a two-decimal number format bounded
            // at ±9.99999999999999E+12.
            GARTEDORRptServiceProxy svr = new GARTEDORRptServiceProxy();
            EDalvaVia report = svr.GetReportDetail(GARTEDORContext, this.FRptID);
            if (report != null)
            {
                KDDefaultSheetDataModel defalultModel = null;
                XmlDocument workBookXml;
                XmlNodeList cellNodeList;
                foreach (EKDSheet ekdSheet in report.Sheets)
                {
                    defalultModel = ekdSheet.GetDefaultDataModel();
                    workBookXml = new XmlDocument();
                    workBookXml.LoadXml(defalultModel.GetXml());
                    cellNodeList = workBookXml.SelectNodes("/DataModel/Cells/Cell");
                    if (cellNodeList != null)
                    {
                        foreach (XmlNode cellNode in cellNodeList)
                        {
                            if (cellNode != null)
                            {
                                XmlNode tagNode = cellNode.SelectSingleNode("Tag");
                                if (tagNode != null)
                                {
                                    //行
                                    int iRowIndex = Convert.ToInt32(cellNode.Attributes["row"].Value);
                                    //列
                                    int iColIndex = Convert.ToInt32(cellNode.Attributes["column"].Value);
                                    Sheets[ekdSheet.FIndex].SetTag(iRowIndex, iColIndex, tagNode.InnerText);


                                    //设置格式化字符串，FP19的BUG
                                    KDNumberFormat numFormat = new KDNumberFormat();
                                    numFormat.Separator = ",";
                                    numFormat.DecimalPlaces = 2;

                                    numFormat.MaximumValue = 9.99999999999999E+12;
                                    numFormat.MinimumValue = -9.99999999999999E+12;
                                    numFormat.ShowSeparator = false;
                                    Sheets[ekdSheet.FIndex].GetCell(iRowIndex, iColIndex).Format = numFormat;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 显示总账账本
        /// </summary>
        public void ShowGLReport()
        {
            // Opens the item data list modally with a fixed FAcctSystemId of 1001, without a
            // filter dialog.
            SysReportShowParameter object_Id = new SysReportShowParameter("GARTEDOR_ItemDataList", "");
            object_Id.IsShowFilter = false;
            object_Id.ShowFormType = ShowFormType.Modal;

            Dictionary<string, object> dict01 = new Dictionary<string, object>();
            dict01.Add("FAcctSystemId", 1001);

            object_Id.InputData = dict01;

            XPFClientAppProxy xpfClientAppProxy = new XPFClientAppProxy(this.Context);
            xpfClientAppProxy.ShowClientSysReportForm(object_Id);
        }

        #region 样式

        /// <summary>
        /// 获取报表中各工作表的单元格样式，并按样式名称归并单元格区域
        /// </summary>
        public Dictionary<string, Dictionary<int, List<EKDSelection>>> GetReportStyleInfo(out Dictionary<string, StyleInfo> dctNewStyleInfos)
        {
            // Finds, for each sheet cell, a named style that matches its direct format, creating
            // new named styles when needed. It then clears all direct formats from every sheet.
            // dctNewStyleInfos returns only the styles in use, and the result groups their cells
            // into merged ranges.
            dctNewStyleInfos = new Dictionary<string, StyleInfo>();
            Dictionary<string, StyleInfo> dctStyleInfos = new Dictionary<string, StyleInfo>();
            for (int iStyle = 0; iStyle < GARTEDORCtrl.NamedStyles.Count; iStyle++)
            {
                NamedStyle namedStyle = GARTEDORCtrl.NamedStyles[iStyle];
                dctStyleInfos.Add(namedStyle.Name, namedStyle);
            }

            Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCells = new Dictionary<string, Dictionary<int, List<EKDSelection>>>();
            for (int iSheet = 0; iSheet < Sheets.Count; iSheet++)
            {
                GARTEDORWorkSheet sheet = Sheets[iSheet];
                ISheetStyleModel styleModel = sheet.GARTEDORSheet.Models.Style;
                for (int iRow = 0; iRow < sheet.RowCount; iRow++)
                {
                    for (int iCol = 0; iCol < sheet.ColumnCount; iCol++)
                    {
                        // The cached parse info is cleared on every cell before its style is read.
                        sheet.GARTEDORSheet.Cells[iRow, iCol].ParseFormatInfo = null;
                        string strStyleName = sheet.GARTEDORSheet.Cells[iRow, iCol].StyleName;
                        // A cell that already names a known style is recorded under that name, and
                        // its direct format is not compared.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strStyleName) && dctStyleInfos.ContainsKey(strStyleName))
                        {
                            if (!dctNewStyleInfos.ContainsKey(strStyleName))
                            {
                                dctNewStyleInfos.Add(strStyleName, dctStyleInfos[strStyleName]);
                            }
                            GetStyleNameCells(dctStyleNameCells, iSheet, iRow, iCol, strStyleName);
                            continue;
                        }

                        // Cells with no direct format are skipped entirely.
                        StyleInfo directInfo = styleModel.GetDirectInfo(iRow, iCol, null);
                        if (directInfo == null)
                        {
                            continue;
                        }

                        string strMatchedStyleName = string.Empty;
                        bool isMatched = false;
                        // Matching stops at the first known style that IsSameStyle accepts.
                        foreach (string styleKey in dctStyleInfos.Keys)
                        {
                            if (IsSameStyle(dctStyleInfos[styleKey], directInfo))
                            {
                                strMatchedStyleName = styleKey;
                                isMatched = true;
                                break;
                            }
                        }

                        if (!isMatched)
                        {
                            // A new style is added to the known set, so later cells with the same
                            // format match it instead of creating another.
                            string strNewStyleName = GetNewStyleName(dctNewStyleInfos);
                            NamedStyle newStyle = new NamedStyle(strNewStyleName);
                            newStyle.Merge(directInfo, true);
                            dctStyleInfos.Add(newStyle.Name, newStyle);
                            dctNewStyleInfos.Add(newStyle.Name, newStyle);
                            // Empty styles are registered but their cells are not recorded, so no
                            // range is returned for them.
                            if (!newStyle.IsEmpty)
                            {
                                GetStyleNameCells(dctStyleNameCells, iSheet, iRow, iCol, strNewStyleName);
                            }
                        }
                        else
                        {
                            if (!dctStyleInfos[strMatchedStyleName].IsEmpty)
                            {
                                GetStyleNameCells(dctStyleNameCells, iSheet, iRow, iCol, strMatchedStyleName);
                            }
                            if (!dctNewStyleInfos.ContainsKey(strMatchedStyleName))
                            {
                                dctNewStyleInfos.Add(strMatchedStyleName, dctStyleInfos[strMatchedStyleName]);
                            }
                        }
                    }
                }
                // Direct formats are cleared after the sheet is scanned. Their information
                // survives only in the returned named styles.
                sheet.ClearFormat(0, 0, sheet.RowCount, sheet.ColumnCount);
            }
            return MergeCells(dctStyleNameCells);
        }

        /// <summary>
        /// 判断命名样式与单元格样式是否一致
        /// </summary>
        private bool IsSameStyle(StyleInfo namedInfo, StyleInfo directInfo)
        {
            // Border and font must be set on both or on neither, and equal when set.
            if (namedInfo.IsBorderSet() != directInfo.IsBorderSet())
                return false;
            if (namedInfo.IsBorderSet() && directInfo.IsBorderSet() && !namedInfo.Border.Equals(directInfo.Border))
                return false;
            if (namedInfo.IsFontSet() != directInfo.IsFontSet())
                return false;
            if (namedInfo.IsFontSet() && directInfo.IsFontSet() && !namedInfo.Font.Equals(directInfo.Font))
                return false;
            // Two hyperlink cell types never count as equal, so each hyperlink cell ends up with
            // its own style.
            if (namedInfo.CellType is HyperLinkCellType && directInfo.CellType is HyperLinkCellType)
                return false;
            if (!IsSameCellType(namedInfo, directInfo))
                return false;

            // Colors, lock state, alignments, focus and tab stop must all be equal as well.
            return namedInfo.ForeColor.Equals(directInfo.ForeColor)
                && namedInfo.BackColor.Equals(directInfo.BackColor)
                && namedInfo.Locked.Equals(directInfo.Locked)
                && namedInfo.HorizontalAlignment.Equals(directInfo.HorizontalAlignment)
                && namedInfo.VerticalAlignment.Equals(directInfo.VerticalAlignment)
                && namedInfo.CanFocus.Equals(directInfo.CanFocus)
                && namedInfo.TabStop.Equals(directInfo.TabStop);
        }

        /// <summary>
        /// 判断命名样式与单元格样式的单元格类型是否一致
        /// </summary>
        private bool IsSameCellType(StyleInfo namedInfo, StyleInfo directInfo)
        {
            // General cell types are compared by their serialized JSON, ignoring case, plus
            // subtype fields such as decimal places and currency symbol.
            ICellType namedCellType = namedInfo.CellType;
            ICellType cellType = directInfo.CellType;
            if (namedCellType is GeneralCellType && cellType is GeneralCellType)
            {
                if (!StringUtils.EqualsIgnoreCase(KDObjectConverter.SerializeObject(namedCellType), KDObjectConverter.SerializeObject(cellType)))
                    return false;
                if (cellType is KDChnCellType)
                {
                    KDChnCellType namedChnType = (KDChnCellType)namedCellType;
                    KDChnCellType chnType = (KDChnCellType)cellType;
                    return chnType.ToUpper == namedChnType.ToUpper && chnType.DecimalPlaces == namedChnType.DecimalPlaces;
                }
                if (cellType is KDScientCountCellType)
                {
                    return ((KDScientCountCellType)cellType).DecimalPlaces == ((KDScientCountCellType)namedCellType).DecimalPlaces;
                }
                if (cellType is KDAccountCellType)
                {
                    KDAccountCellType namedAccountType = (KDAccountCellType)namedCellType;
                    KDAccountCellType accountType = (KDAccountCellType)cellType;
                    return namedAccountType.DecimalPlaces == accountType.DecimalPlaces && namedAccountType.CurrencySymbol == accountType.CurrencySymbol;
                }
                return true;
            }

            // Other cell types must be set on both or neither. When set, their serialized form,
            // text orientation and number, currency or percent details must match.
            if (namedInfo.IsCellTypeSet() != directInfo.IsCellTypeSet())
                return false;

            if (namedInfo.IsCellTypeSet() && directInfo.IsCellTypeSet())
            {
                if (!StringUtils.EqualsIgnoreCase(KDObjectConverter.SerializeObject(namedCellType), KDObjectConverter.SerializeObject(cellType)))
                    return false;
                if (cellType is EditBaseCellType && ((EditBaseCellType)cellType).TextOrientation != ((EditBaseCellType)namedCellType).TextOrientation)
                    return false;
                if (cellType is NumberCellType)
                {
                    NumberCellType namedNumberType = (NumberCellType)namedCellType;
                    NumberCellType numberType = (NumberCellType)cellType;
                    return namedNumberType.ShowSeparator == numberType.ShowSeparator
                        && namedNumberType.DecimalPlaces == numberType.DecimalPlaces
                        && namedNumberType.NegativeRed == numberType.NegativeRed;
                }
                if (cellType is CurrencyCellType
                    && (((CurrencyCellType)cellType).DecimalPlaces != ((CurrencyCellType)namedCellType).DecimalPlaces
                        || ((CurrencyCellType)cellType).CurrencySymbol != ((CurrencyCellType)namedCellType).CurrencySymbol))
                    return false;
                if (cellType is PercentCellType && ((PercentCellType)cellType).DecimalPlaces != ((PercentCellType)namedCellType).DecimalPlaces)
                    return false;
                // A KDPercentCellType cell never matches a named PercentCellType.
                if (cellType is KDPercentCellType && namedCellType is PercentCellType)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 把相同样式的单元格合并为区域（先按行合并，再按列合并）
        /// </summary>
        private Dictionary<string, Dictionary<int, List<EKDSelection>>> MergeCells(Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCells)
        {
            // First stacks single cells downward into vertical strips, then joins strips with the
            // same rows sideways. For example cells (0,0),(1,0),(0,1),(1,1) give strips
            // (0,0)-(1,0) and (0,1)-(1,1), merged into (0,0)-(1,1).
            Dictionary<string, Dictionary<int, List<EKDSelection>>> dctMergedCells = new Dictionary<string, Dictionary<int, List<EKDSelection>>>();
            foreach (KeyValuePair<string, Dictionary<int, List<EKDSelection>>> styleItem in dctStyleNameCells)
            {
                Dictionary<int, List<EKDSelection>> dctSheetCells = new Dictionary<int, List<EKDSelection>>();
                foreach (KeyValuePair<int, List<EKDSelection>> sheetItem in styleItem.Value)
                {
                    List<EKDSelection> cells = sheetItem.Value;
                    Dictionary<string, EKDSelection> dctCells = cells.ToDictionary(p => GetSelectionKey(p));
                    List<EKDSelection> rowMergedCells = new List<EKDSelection>();
                    Dictionary<string, EKDSelection> dctVisited = new Dictionary<string, EKDSelection>();
                    int sheetIndex = sheetItem.Key;
                    GARTEDORWorkSheet sheet = Sheets[sheetIndex];

                    foreach (EKDSelection cell in cells)
                    {
                        if (dctVisited.ContainsKey(GetSelectionKey(cell)))
                        {
                            continue;
                        }
                        // Running past the last row ends the strip just as a missing cell does.
                        // Visited cells are skipped later so no strip is counted twice.
                        for (int iRow = cell.StartRow; iRow <= sheet.RowCount; iRow++)
                        {
                            EKDSelection rowCell = new EKDSelection(iRow, cell.StartColumn, iRow, cell.EndColumn);
                            if (iRow == sheet.RowCount || !dctCells.ContainsKey(GetSelectionKey(rowCell)))
                            {
                                rowMergedCells.Add(new EKDSelection(cell.StartRow, cell.StartColumn, iRow - 1, cell.EndColumn));
                                break;
                            }
                            dctVisited.Add(GetSelectionKey(rowCell), rowCell);
                        }
                    }

                    List<EKDSelection> mergedCells = new List<EKDSelection>();
                    Dictionary<string, EKDSelection> dctRowMergedCells = rowMergedCells.ToDictionary(p => GetSelectionKey(p));
                    dctVisited.Clear();
                    foreach (EKDSelection rowRange in rowMergedCells)
                    {
                        if (dctVisited.ContainsKey(GetSelectionKey(rowRange)))
                        {
                            continue;
                        }
                        for (int iCol = rowRange.StartColumn; iCol <= sheet.ColumnCount; iCol++)
                        {
                            EKDSelection colRange = new EKDSelection(rowRange.StartRow, iCol, rowRange.EndRow, iCol);
                            // A neighbour joins only when its strip has exactly the same start and
                            // end rows.
                            if (iCol == sheet.ColumnCount || !dctRowMergedCells.ContainsKey(GetSelectionKey(colRange)))
                            {
                                mergedCells.Add(new EKDSelection(rowRange.StartRow, rowRange.StartColumn, rowRange.EndRow, iCol - 1));
                                break;
                            }
                            dctVisited.Add(GetSelectionKey(colRange), colRange);
                        }
                    }
                    dctSheetCells.Add(sheetIndex, mergedCells);
                }
                dctMergedCells[styleItem.Key] = dctSheetCells;
            }
            return dctMergedCells;
        }

        private static string GetSelectionKey(EKDSelection selection)
        {
            // The key joins the four bounds with underscores, so equal bounds give equal keys
            // across both passes.
            return string.Format("{0}_{1}_{2}_{3}", selection.StartRow, selection.StartColumn, selection.EndRow, selection.EndColumn);
        }

        /// <summary>
        /// 按样式名称和工作表记录单元格
        /// </summary>
        private static void GetStyleNameCells(Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCells, int sheetIndex, int rowIndex, int columnIndex, string strCellStyleName)
        {
            // Records one single-cell range under style name, then sheet index. Missing dictionary
            // levels are created on first use, and blank names are ignored.
            if (string.IsNullOrWhiteSpace(strCellStyleName))
            {
                return;
            }
            Dictionary<int, List<EKDSelection>> dctSheetCells;
            if (!dctStyleNameCells.TryGetValue(strCellStyleName, out dctSheetCells))
            {
                dctSheetCells = new Dictionary<int, List<EKDSelection>>();
                dctStyleNameCells.Add(strCellStyleName, dctSheetCells);
            }
            List<EKDSelection> cells;
            if (!dctSheetCells.TryGetValue(sheetIndex, out cells))
            {
                cells = new List<EKDSelection>();
                dctSheetCells.Add(sheetIndex, cells);
            }
            cells.Add(new EKDSelection(rowIndex, columnIndex, rowIndex, columnIndex));
        }

        /// <summary>
        /// 生成不重复的样式名称
        /// </summary>
        private string GetNewStyleName(Dictionary<string, StyleInfo> dctStyleInfos)
        {
            // Draws "K" plus a random number until the name is not in the dictionary passed in.
            Random random = new Random();
            string strStyleName = "K" + random.Next().ToString();
            while (dctStyleInfos.ContainsKey(strStyleName))
            {
                strStyleName = "K" + random.Next().ToString();
            }
            return strStyleName;
        }
        #endregion

        #region 方法
        #region 内部方法
        private string GetAuditorByRptId(string rptId)
        {
            // Asks the server for the report's auditor and shows a localized "(empty)" when none
            // is set.
            GARTEDORRptServiceProxy svr = new GARTEDORRptServiceProxy();
            var auditor = svr.GetAuditorByRptId(this.GARTEDORContext, rptId);
            if (string.IsNullOrWhiteSpace(auditor))
            {
                auditor = ResManager.LoadKDString("（空）", "002417000004004", SubSystemType.BOS);
            }

            return auditor;
        }

        /// <summary>
        /// Hides or shows empty rows or columns on dynamic sheets of instance reports, following
        /// each sheet's fill direction. Unless called from the options form, it runs only when the
        /// hide-empty option is on.
        /// </summary>
        public void TryHideOrShowZeroRow(string sheetName = "", bool isCallByFrmReportOptions = false)
        {
            if (!isCallByFrmReportOptions)
            {
                if (!GARTEDOROptions.DynamicRptHideEmptyRow)
                    return;
            }

            // Each matched sheet's type is reset from its scheme list, including on sample reports
            // where nothing is hidden.
            foreach (GARTEDORWorkSheet sheet in Sheets)
            {
                if (string.IsNullOrWhiteSpace(sheetName) || sheet.Name == sheetName)
                {
                    if (sheet.DynamicRangeSchemeList.Count > 0)
                    {
                        sheet.FSheetType = enuSheetType.SubForm;
                    }
                    else
                    {
                        sheet.FSheetType = enuSheetType.Normal;
                    }
                    if (sheet.FSheetType == enuSheetType.SubForm && !FIsSample)
                    {
                        var totalRowCount = sheet.ValidRowCount;
                        var totalColCount = sheet.ValidColumnCount;

                        if (DynamicReportModel.DynamicSheetModels.IsExists(sheet.FSheetID))   //在此之前粘贴的取数无法知道属于哪个工作表FSheetType无法获取
                        {
                            DynamicSheetModel dynamicSheetModel = DynamicReportModel.DynamicSheetModels[sheet.FSheetID];
                            if (dynamicSheetModel.RangeList.Count > 0)
                            {
                                DynamicRangeModel rangeModel = dynamicSheetModel.GetActiveRangeModel();
                                if (rangeModel == null)
                                {
                                    //如果当前报表中的活动单元格不在动态区域内则默认按照公式区域第一个来取数方向
                                    rangeModel = dynamicSheetModel.RangeList[0];
                                }

                                object schemeId = null;
                                // Sheets whose range has no wizard scheme are skipped.
                                if (rangeModel.WizardSchemeIds == null || rangeModel.WizardSchemeIds.Count == 0)
                                {
                                    continue;       //报表采取加密取数但没有加密方案
                                }
                                schemeId = rangeModel.WizardSchemeIds[0];
                                var metadataServce = new MetadataServiceProxy();
                                var metaData = metadataServce.Load("CR_WizardScheme", true) as FormMetadata;
                                var svc = new BusinessDataServiceProxy();
                                DynamicObject schemeData =
                                    svc.Load(schemeId, metaData.BusinessInfo.GetDynamicObjectType());

                                if (schemeData != null)
                                {
                                    // Fill direction 0 means data runs down rows, so rows are
                                    // checked. Any other value checks columns.
                                    var fillDirection = Convert.ToInt32(schemeData["FillDirection"]);
                                    if (fillDirection == 0)
                                    {
                                        var showLines = GetShowRowList(sheet, totalRowCount, totalColCount);
                                        // With the option on, rows with data are shown and the
                                        // others hidden. With it off, only rows not in the show
                                        // list are unhidden.
                                        if (GARTEDOROptions.DynamicRptHideEmptyRow)
                                        {
                                            for (int i = 0; i < totalRowCount; i++)
                                            {
                                                if (showLines.Contains(i))
                                                    CancelRowHidden(sheet, i, i);
                                                else
                                                    HideRow(sheet, i, i);
                                            }
                                        }
                                        else
                                        {
                                            for (int i = 0; i < totalRowCount; i++)
                                            {
                                                if (!showLines.Contains(i))
                                                    CancelRowHidden(sheet, i, i);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        var showColumns = GetShowColList(sheet, totalRowCount, totalColCount);
                                        if (GARTEDOROptions.DynamicRptHideEmptyRow)
                                        {
                                            for (int i = 0; i < totalColCount; i++)
                                            {
                                                if (showColumns.Contains(i))
                                                    CancelHideColumn(sheet, i, i);
                                                else
                                                    HideColumn(sheet, i, i);
                                            }
                                        }
                                        else
                                        {
                                            for (int i = 0; i < totalColCount; i++)
                                            {
                                                if (!showColumns.Contains(i))
                                                    CancelHideColumn(sheet, i, i);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the indexes of rows that should stay visible under the report's recalc type. For
        /// recalc types other than the two handled here, no index is added.
        /// </summary>
        private List<int> GetShowRowList(GARTEDORWorkSheet sheet, int validRows, int validCol)
        {
            GARTEDORRecalcType gartedorRecalcType = CommonHelper.GetGARTEDORRecalcType(FRptType);

            var showLines = new List<int>();
            for (int iRow = 0; iRow < validRows; iRow++)
            {
                bool hasFormula = false;
                bool hasItemFormula = false;
                bool hasValue = false;
                for (int iCol = 0; iCol < validCol; iCol++)
                {
                    string formula = sheet.GetFormula(iRow, iCol);
                    string itemFormula = sheet.GetItemFormula(iRow, iCol);
                    object cellValue = sheet.GetValue(iRow, iCol);
                    if (!string.IsNullOrWhiteSpace(formula))
                    {
                        hasFormula = true;
                    }

                    if (!string.IsNullOrWhiteSpace(itemFormula))
                    {
                        hasItemFormula = true;
                    }

                    // Once a formula has been seen in the row, later cells are checked for values
                    // too. For example, a zero formula cell followed by a text cell "abc" makes
                    // the row count as having data.
                    if (hasFormula)
                    {
                        decimal rowValue = 0;
                        bool isNumber = false;
                        if (cellValue != null && decimal.TryParse(cellValue.ToString(), out rowValue))
                        {
                            isNumber = true;
                            if (rowValue != 0)
                            {
                                hasValue = true;
                                break;
                            }
                        }

                        if (!String.IsNullOrWhiteSpace((cellValue as string)) && !isNumber)
                        {
                            hasValue = true;
                            break;
                        }
                    }
                    // Item-formula cells count only with a non-zero number. Text does not count.
                    if (hasItemFormula)//暂时不处理未取数错误，未取数作取数失败处理
                    {
                        decimal rowValue = 0;
                        if (cellValue != null && decimal.TryParse(cellValue.ToString(), out rowValue))
                        {
                            if (rowValue != 0)
                            {
                                hasValue = true;
                                break;
                            }
                        }

                    }
                }

                // For ByGLAccountType, a row with no formula is always shown, and a formula row is
                // shown only when it has data.
                if (gartedorRecalcType == GARTEDORRecalcType.ByGLAccountType)
                {
                    if (!hasFormula)//如果没有公式
                    {
                        showLines.Add(iRow);
                    }
                    else if (hasValue)
                    {
                        showLines.Add(iRow);
                    }
                }

                // For OnlyByAcct, both formula kinds count when deciding whether a row needs data
                // to be shown.
                if (gartedorRecalcType == GARTEDORRecalcType.OnlyByAcct)
                {
                    if (!hasFormula && !hasItemFormula)//如果没有公式
                    {
                        showLines.Add(iRow);
                    }
                    else if (hasValue)
                    {
                        showLines.Add(iRow);
                    }
                }
            }

            return showLines;
        }

        /// <summary>
        /// Column version of GetShowRowList, with the same per-cell rules applied down each column.
        /// </summary>
        private List<int> GetShowColList(GARTEDORWorkSheet sheet, int validRows, int validCol)
        {
            var showColumns = new List<int>();
            GARTEDORRecalcType gartedorRecalcType = CommonHelper.GetGARTEDORRecalcType(FRptType);
            for (int iCol = 0; iCol < validCol; iCol++)
            {
                bool hasFormula = false;
                bool hasItemFormula = false;
                bool hasValue = false;
                for (int iRow = 0; iRow < validRows; iRow++)
                {
                    string formula = sheet.GetFormula(iRow, iCol);
                    string itemFormula = sheet.GetItemFormula(iRow, iCol);
                    object cellValue = sheet.GetValue(iRow, iCol);
                    if (!string.IsNullOrWhiteSpace(formula))
                    {
                        hasFormula = true;
                    }

                    if (!string.IsNullOrWhiteSpace(itemFormula))
                    {
                        hasItemFormula = true;
                    }

                    if (hasFormula)
                    {
                        decimal rowValue = 0;
                        bool isNumber = false;
                        if (cellValue != null && decimal.TryParse(cellValue.ToString(), out rowValue))
                        {
                            isNumber = true;
                            if (rowValue != 0)
                            {
                                hasValue = true;
                                break;
                            }
                        }

                        if (!String.IsNullOrWhiteSpace((cellValue as string)) && !isNumber)
                        {
                            hasValue = true;
                            break;
                        }
                    }
                    if (hasItemFormula)//暂时不处理未取数错误，未取数作取数失败处理
                    {
                        decimal rowValue = 0;
                        if (cellValue != null && decimal.TryParse(cellValue.ToString(), out rowValue))
                        {
                            if (rowValue != 0)
                            {
                                hasValue = true;
                                break;
                            }
                        }
                    }
                }

                if (gartedorRecalcType == GARTEDORRecalcType.ByGLAccountType)
                {
                    if (!hasFormula)
                    {
                        showColumns.Add(iCol);
                    }
                    else if (hasValue)
                    {
                        showColumns.Add(iCol);
                    }
                }

                if (gartedorRecalcType == GARTEDORRecalcType.OnlyByAcct)
                {
                    if (!hasFormula && !hasItemFormula)
                    {
                        showColumns.Add(iCol);
                    }
                    else if (hasValue)
                    {
                        showColumns.Add(iCol);
                    }
                }
            }

            return showColumns;
        }
        #endregion
        #region 虚拟方法
        /// <summary>
        /// Loads a stored report into this control. Header values come first, then the workbook
        /// blob, options, period values, style and sheets. Custom functions are registered and tabs
        /// recolored last.
        /// </summary>
        public virtual void InitFromEDalvaVia(Context ctx, EDalvaVia report)
        {
            // Calculation is set to manual before any properties or content are loaded, so nothing
            // recalculates partway through. GetEDalvaVia saves the mode in the ext property.
            CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            // Header values are written before the blob is opened.
            FRptID = report.FRptID;
            FName = report.FName;
            FNumber = report.FNumber;
            FCycleID = report.FCycleID;
            FDescription = report.FDescription;
            FKeyword = report.FKeyword;
            FRptType = report.FRptType;
            FCurrencyID = report.FCurrencyID;
            FCurrUnitID = report.FCurrUnitID;
            FSourceId = report.FSourceId;
            FSampleID = report.FSampleID;
            FIsSample = report.FIsSample;
            FDocumentStatus = report.FDocumentStatus;
            FForbidStatus = report.FForbidStatus;
            FAcctSystemId = report.FAcctSystemId;
            FOrgId = report.FOrgId;
            FProfitCenterId = report.FProfitCenterId;
            FVerifyStatus = report.VerifyStatus;

            FCreateStyle = report.FCreateStyle;
            FCreatorId = report.FCreatorId;
            // Consolidation values are copied only for CE_ConsolidationReportEx reports.
            if (report.FRptType == enuReportType.CE_ConsolidationReportEx)
            {
                FMultOrg = report.FMultOrg;
                FMultScope = report.FMultScope;
            }

            byte[] data = report.Blob;
            // An empty blob means a brand-new report, so it is marked as first-time and as fully
            // opened.
            if (data.Length > 0)
            {
                Open(data);
            }
            else
            {
                IsFirstTimeOpenReport = true;
                IsOpenCompleted = true;
            }

            // InitRptOptions runs here, before report.FVersion is written below, so it sees the
            // FVersion the opened workbook already holds.
            InitReportCtl();

            //基本属性
            FYear = report.FYear;
            FPeriod = report.FPeriod;
            FDay = report.FDay;
            FAcctPolicyId = report.FAcctPolicyId;
            FRptStyleType = report.FRptStyleType;
            InitGARTEDORStyle(report.FRptStyle);

            // The version is written after InitReportCtl has run.
            FVersion = report.FVersion;

            //报表内容
            InitWorkSheets(ctx, report.Sheets);

            // Functions are registered after the sheets load, on whichever sheet is then active.
            RegistGARTEDORFunctionInfo();

            RefreshSheetTabBackColor();
        }
        public virtual EDalvaVia GetEDalvaVia()
        {
            // The calculation mode is written into the ext property before GetBlob runs.
            GARTEDORCtrlExtProperty.CalculationMode = CalculationMode;

            // Subclasses can supply their own EDalvaVia type through this factory.
            EDalvaVia edalvaVia = CreateNewEDalvaViaInstance();

            edalvaVia.FRptID = FRptID;
            edalvaVia.FName = FName;
            edalvaVia.FNumber = FNumber;
            edalvaVia.FDescription = FDescription;
            edalvaVia.FKeyword = FKeyword;
            edalvaVia.FCycleID = FCycleID;
            edalvaVia.FAcctSystemId = FAcctSystemId;
            edalvaVia.FOrgId = FOrgId;
            edalvaVia.FProfitCenterId = FProfitCenterId;
            edalvaVia.FAcctPolicyId = FAcctPolicyId;
            edalvaVia.FCurrencyID = FCurrencyID;
            edalvaVia.FCurrUnitID = FCurrUnitID;
            edalvaVia.FIsSample = FIsSample;
            edalvaVia.FSampleID = FSampleID;
            edalvaVia.FSourceId = FSourceId;
            edalvaVia.VerifyStatus = FVerifyStatus;
            // A blank document status is saved as "A".
            edalvaVia.FDocumentStatus = string.IsNullOrWhiteSpace(FDocumentStatus) ? "A" : FDocumentStatus;
            edalvaVia.FYear = FYear;
            edalvaVia.FPeriod = FPeriod;
            edalvaVia.FDay = FDay;
            edalvaVia.FRptType = FRptType;
            edalvaVia.FCreateStyle = FCreateStyle;
            edalvaVia.FRptStyleType = FRptStyleType;     //样式类型
            edalvaVia.FVersion = FVersion;
            if (edalvaVia.FRptType == enuReportType.CE_ConsolidationReportEx)
            {
                edalvaVia.FMultOrg = FMultOrg;
                edalvaVia.FMultScope = FMultScope;
            }
            edalvaVia.Blob = GetBlob();
            // Each sheet entry gets the report's period and currency values. Entries are matched
            // by name to live sheets, and entries with no live match keep their other fields.
            foreach (EKDSheet sheet in edalvaVia.Sheets)
            {
                sheet.FSampleID = this.FSampleID;
                sheet.FCycleID = this.FCycleID;
                sheet.FDay = this.FDay;
                sheet.FYear = this.FYear;
                sheet.FPeriod = this.FPeriod;
                sheet.FCurrencyID = this.FCurrencyID;
                sheet.FCurrUnit = this.FCurrUnitID;
                GARTEDORWorkSheet curSheet = Sheets[sheet.FName];
                if (curSheet != null)
                {
                    sheet.FSheetID = curSheet.FSheetID;
                    sheet.FSampleSheetID = curSheet.FSampleSheetID;
                    sheet.FSheetType = curSheet.FSheetType;
                    sheet.FIsVisible = curSheet.Visible;
                    // These four report types are always saved unlocked, whatever the live sheet
                    // says.
                    if (edalvaVia.FRptType == enuReportType.GARTEDORItemFormulaDefine ||
                        edalvaVia.FRptType == enuReportType.CE_ConsolidationReport ||
                        edalvaVia.FRptType == enuReportType.BaseData ||
                        edalvaVia.FRptType == enuReportType.Combination)
                    {
                        sheet.FIsLocked = false;
                    }
                    else
                    {
                        sheet.FIsLocked = curSheet.IsLocked;
                    }
                    sheet.SheetFormulaDefaultParams = curSheet.SheetFormulaDefaultParams;
                }
            }
            return edalvaVia;
        }

        /// <summary>
        /// 取得EDalvaVia后的处理,默认报表标题为空
        /// </summary>
        /// <returns></returns>
        public virtual string GetReportCaption()
        {
            // Used as ReportCaption in the print context. Subclasses override it to print a title.
            return "";
        }
        public virtual EDalvaVia CreateNewEDalvaViaInstance()
        {
            // Default instance for GetEDalvaVia; subclasses override it to return a derived type.
            return new EDalvaVia();
        }
        #endregion 虚拟方法
        #endregion 方法

        #region 组件设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed here, and only when disposing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: 6x12 font scaling and a 10x10 starting size, applied while layout is
        /// suspended.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.Name = "ReportCtl";
            this.Size = new Size(10, 10);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
