/*
 * Opens a modal dimension-selection form for a dynamic range and writes the chosen dimension data
 * back into it, in one of three modes: fill, insert at a row, or edit from a start row. Each
 * public method stores the range, the completion callback and any row index in fields. It sends
 * the report control's account system, organization and the range's scheme settings to the form,
 * and registers a matching handler. When the form returns OK with a value, the handler parses a
 * JSON array of arrays into dimension data groups, applies them through the range and then runs
 * the stored callback. The handlers read the fields set by the most recent open call, and each
 * open call overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 会计公报动态维度内插向导（选择维度数据单据）
    /// </summary>
    public class CRFillDynamicDimensionWizard
    {
        /// <summary>
        /// The access-formula flag is fixed per instance and only the fill path uses it. The report
        /// control supplies the account system, organization and, for CR controls, the scope sent
        /// to every form.
        /// </summary>
        public CRFillDynamicDimensionWizard(bool bFillAccessFormula, ReportCtl reportCtl)
        {
            _bFillAccessFormula = bFillAccessFormula;
            _reportCtl = reportCtl;
        }

        bool _bFillAccessFormula;
        /// <summary>
        /// Callback shared by all three modes; each open call replaces it, and a handler invokes it
        /// only after it has applied returned data.
        /// </summary>
        Action _afterFillAction;
        ReportCtl _reportCtl;
        private DynamicRangeModel _activeRange;
        /// <summary>
        /// Row handed to InsertDimensionData when the insert dialog returns; it is kept in a field
        /// because the handler receives only the dialog result.
        /// </summary>
        private Int32 _insertRowIndex = 0;
        /// <summary>
        /// Start row handed to UpdateDimensionData when the edit dialog returns.
        /// </summary>
        private int _editStartRow = 0;

        /// <summary>
        /// 打开向导窗体
        /// </summary>
        public void FiilReportDimension(Context ctx, DynamicRangeModel activeRange, Action afterInsertAction = null)
        {
            _activeRange = activeRange;
            _afterFillAction = afterInsertAction;

            XPFClientAppProxy client = new XPFClientAppProxy(ctx);

            JSONObject parameters = new JSONObject();
            parameters.Add("AcctSystemId", _reportCtl.FAcctSystemId);
            parameters.Add("AcctOrgId", _reportCtl.FOrgId);
            // Duplicate scheme ids are removed before sending, e.g. ids 5, 5, 7 go out as 5, 7.
            parameters.Add("WizardSchemeIds", activeRange.WizardSchemeIds.Distinct());
            parameters.Add("IsMustBaseData", activeRange.IsMustBaseData);
            parameters.Add("DimensionItemGroup", activeRange.DimensionItemGroup);
            // Scope type and scope are added only when the report control is a CRReportCtl; other
            // controls send the form no scope keys.
            CRReportCtl crCtrl = _reportCtl as CRReportCtl;
            if (crCtrl != null)
            {
                parameters.Add("ScopeTypeId", crCtrl.FScopeTypeId);
                parameters.Add("ScopeId", crCtrl.FScopeId);
            }

            // The result arrives in FiilReportDimensionReturnHandler, which relies on the fields
            // set above.
            client.ShowClientDynamicForm("GARTEDOR_FillReportDimension", FiilReportDimensionReturnHandler, parameters, ShowFormType.Modal, "");
        }

        /// <summary>
        /// 响应内插动态维度，维度信息填充后的事件
        /// </summary>
        private void FiilReportDimensionReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            // Cancel or a null return value leaves the range untouched and skips the callback.
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                var dataGroups = new List<KDDynamicDimensionDataGroup>();

                JSONArray jsonArray;
                // A parse failure is reported as the dimension-count limit message and ends the
                // handler without filling or calling back.
                try
                {
                    jsonArray = StringUtils.ToJSONArray(dialogReturnArgs.ReturnValue.ToString());
                }
                catch (Exception)
                {
                    var msg = ResManager.LoadKDString("维度数量超过了最大值限制，建议拆分到不同页签填充。",
                        "002417000006477", SubSystemType.FIN);
                    ShowMsgHelper.ShowErrMessage(msg);
                    return;
                }

                // Each top-level element becomes one group, and foreach casts it to object[], so
                // an element of another type throws. For example [[a,b],[c]] yields two groups
                // holding two and one items.
                foreach (object[] obj in jsonArray)
                {
                    var dataGroup = new KDDynamicDimensionDataGroup();
                    foreach (var o in obj)
                    {
                        // Each item is serialized back to JSON and deserialized as
                        // KDDynamicDimensionData, converting the loosely typed parsed value into
                        // the model type.
                        var data = KDObjectConverter.DeserializeObject<KDDynamicDimensionData>(
                            Kingdee.BOS.Util.JsonUtil.Serialize(o));
                        dataGroup.Add(data);
                    }

                    dataGroups.Add(dataGroup);
                }

                // Fill passes the instance's access-formula flag; the insert and edit handlers
                // call other range methods without it.
                _activeRange.FillDimensionData(dataGroups, _reportCtl, _bFillAccessFormula);
                _afterFillAction?.Invoke();
            }
        }

        public void InsertReportDimension(Context ctx, DynamicRangeModel activeRange, int row,
            Action afterFillAction)
        {
            _activeRange = activeRange;
            _afterFillAction = afterFillAction;
            _insertRowIndex = row;
            XPFClientAppProxy client = new XPFClientAppProxy(ctx);

            JSONObject parameters = new JSONObject();
            // Operation and Row are sent only in insert and edit mode; the fill call sends
            // neither.
            parameters.Add("Operation", "Insert");
            parameters.Add("Row", row);
            parameters.Add("AcctSystemId", _reportCtl.FAcctSystemId);
            parameters.Add("AcctOrgId", _reportCtl.FOrgId);
            parameters.Add("WizardSchemeIds", activeRange.WizardSchemeIds.Distinct());
            parameters.Add("IsMustBaseData", activeRange.IsMustBaseData);
            parameters.Add("DimensionItemGroup", activeRange.DimensionItemGroup);
            CRReportCtl crCtrl = _reportCtl as CRReportCtl;
            if (crCtrl != null)
            {
                parameters.Add("ScopeTypeId", crCtrl.FScopeTypeId);
                parameters.Add("ScopeId", crCtrl.FScopeId);
            }

            client.ShowClientDynamicForm("GARTEDOR_FillReportDimension", InsertReportDimensionReturnHandler, parameters,
                ShowFormType.Modal, "");
        }

        private void InsertReportDimensionReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                var dataGroups = new List<KDDynamicDimensionDataGroup>();
                // Here parsing has no try/catch, so a parse exception propagates out of the
                // handler instead of showing the limit message.
                var jsonArray = StringUtils.ToJSONArray(dialogReturnArgs.ReturnValue.ToString());
                foreach (object[] obj in jsonArray)
                {
                    var dataGroup = new KDDynamicDimensionDataGroup();
                    foreach (var o in obj)
                    {
                        var data = KDObjectConverter.DeserializeObject<KDDynamicDimensionData>(
                            Kingdee.BOS.Util.JsonUtil.Serialize(o));
                        dataGroup.Add(data);
                    }

                    dataGroups.Add(dataGroup);
                }

                // Inserts the groups at the row stored by InsertReportDimension.
                _activeRange.InsertDimensionData(dataGroups, _reportCtl, _insertRowIndex);
                _afterFillAction?.Invoke();
            }
        }


        public void EditReportDimension(Context ctx, DynamicRangeModel activeRange, int startRow,
            List<KDDynamicDimensionDataGroup> dataGroups,
            Action afterEditAction = null)
        {
            _activeRange = activeRange;
            _afterFillAction = afterEditAction;
            _editStartRow = startRow;
            XPFClientAppProxy client = new XPFClientAppProxy(ctx);
            JSONObject parameters = new JSONObject();
            parameters.Add("Operation", "Edit");
            parameters.Add("Row", startRow);
            parameters.Add("AcctSystemId", _reportCtl.FAcctSystemId);
            parameters.Add("AcctOrgId", _reportCtl.FOrgId);
            parameters.Add("WizardSchemeIds", activeRange.WizardSchemeIds.Distinct());
            parameters.Add("IsMustBaseData", activeRange.IsMustBaseData);
            parameters.Add("DimensionItemGroup", activeRange.DimensionItemGroup);
            // Edit additionally sends the caller's current groups as DimensionDataGroup; the other
            // modes do not.
            parameters.Add("DimensionDataGroup", dataGroups);
            CRReportCtl crCtrl = _reportCtl as CRReportCtl;
            if (crCtrl != null)
            {
                parameters.Add("ScopeTypeId", crCtrl.FScopeTypeId);
                parameters.Add("ScopeId", crCtrl.FScopeId);
            }

            client.ShowClientDynamicForm("GARTEDOR_FillReportDimension", EditReportDimensionReturnHandler,
                parameters,
                ShowFormType.Modal, "");
        }

        private void EditReportDimensionReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                var dataGroups = new List<KDDynamicDimensionDataGroup>();
                var jsonArray = StringUtils.ToJSONArray(dialogReturnArgs.ReturnValue.ToString());
                foreach (object[] obj in jsonArray)
                {
                    var dataGroup = new KDDynamicDimensionDataGroup();
                    foreach (var o in obj)
                    {
                        var data = KDObjectConverter.DeserializeObject<KDDynamicDimensionData>(
                            Kingdee.BOS.Util.JsonUtil.Serialize(o));
                        dataGroup.Add(data);
                    }

                    dataGroups.Add(dataGroup);
                }

                // Replaces data starting at the row stored by EditReportDimension, then runs the
                // callback.
                _activeRange.UpdateDimensionData(dataGroups, _reportCtl, _editStartRow);
                _afterFillAction?.Invoke();
            }
        }
    }
}
