/*
 * Edits one connection line of a process: its name, description, hide and default flags, and its
 * transition condition. OnInitialize embeds a condition expression form in "FExpressionPanel" and
 * keeps its page id in _conditionPageId, which BarItemClick and GetValue use to reach that form.
 * SetValue copies the line into the model and GetValue copies it back, taking the condition from
 * the embedded form unless the line is marked default. The condition tab is hidden while the line
 * is default, both after binding and whenever FIsDefault changes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 设计器-连接线设置
    /// </summary>
    [Description("设计器_连接线设置"), HotUpdate]
    public class ProcDesignLineInfo : ProcDesignBaseEdit<LineExtend>
    {
        /// <summary>
        /// Page id of the embedded condition form; set once in ShowConditionalExpressionForm and
        /// later used with View.GetView and ExpressionUtils.GetRuleExpression.
        /// </summary>
        private string _conditionPageId;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // 显示自定义条件表达式的界面
            ShowConditionalExpressionForm();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 线路选择为缺省后不显示转出条件
            View.GetControl("FTab_TranCondition").Visible = !_wfElement.Line.IsDefault;
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The checks before saving run only for the TBSAVE item; every other item goes
            // straight to the base handler.
            if (e.BarItemKey.ToUpper() == "TBSAVE")
            {
                var filterForm = View.GetView(_conditionPageId);
                if (filterForm != null)
                {
                    var filterCount = Convert.ToInt32(filterForm.OpenParameter.GetCustomParameter("FilterCount"));
                    var filterSql = filterForm.Model.GetValue("FFilterSQL") as string;
                    // A filter that has rows but produced no SQL stops the save; the error text
                    // stored in the filter form's session is used when present, otherwise a fixed
                    // message saying the comparison value is empty.
                    if (filterCount > 0 && string.IsNullOrWhiteSpace(filterSql))
                    {
                        if (filterForm.Session.ContainsKey("FILTERSQL_ERRORMSG") && filterForm.Session["FILTERSQL_ERRORMSG"] != null)
                        {
                            throw new KDBusinessException("过滤器保存失败", filterForm.Session["FILTERSQL_ERRORMSG"].ToString());
                        }
                        throw new KDBusinessException("过滤器保存失败", ResManager.LoadKDString("比较值不能为空", "002406000005843"));
                    }
                }

                if (Kingdee.BOS.Util.ObjectUtils.Object2Bool(Model.GetValue("FIsDefault"), false))
                {
                    var expression = PlugIns.Expression.ExpressionUtils.GetRuleExpression(View, _conditionPageId);
                    // When the line is default and the condition form still holds a compiled
                    // expression, the user must confirm, because GetValue will replace the
                    // condition with an empty one.
                    if (expression != null && !string.IsNullOrWhiteSpace(expression.CompiledExpression))
                    { // 启用缺省路线
                        var txt = ResManager.LoadKDString("启用缺省路线后，该路线的流转条件会自动失效，是否继续保存？","002406030048648");
                        View.ShowMessage(txt, MessageBoxOptions.YesNo, (result) =>
                        {
                            if(result == MessageBoxResult.Yes)
                            {
                                // Saving continues only on Yes; the return below keeps the base
                                // handler from running before the user answers.
                                CallBaseBarItemClick(e);
                            }
                        });
                        return;
                    }
                }
            }
            base.BarItemClick(e);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FIsDefault"))
            {
                // 默认线路不显示转出条件
                View.GetControl("FTab_TranCondition").Visible = !Kingdee.BOS.Util.ObjectUtils.Object2Bool(Model.GetValue("FIsDefault"), false);
            }
        }

        private void ShowConditionalExpressionForm()
        {
            var fmParam = new DynamicFormShowParameter();
            fmParam.FormId = WFDynamicFormConst.ConditionalExpression;
            // A fresh GUID gives the embedded form a page id unique to this view.
            fmParam.PageId = Guid.NewGuid().ToString();
            this._conditionPageId = fmParam.PageId;
            fmParam.OpenStyle.ShowType = ShowType.InContainer;
            fmParam.OpenStyle.TagetKey = "FExpressionPanel";
            // The tree data and form id let the condition form offer fields; an existing condition
            // is loaded into it only when one is set.
            fmParam.CustomParams.Add("TreeDataSource", JsonConvert.SerializeObject(this.ConditionContextData));
            fmParam.CustomParams.Add("FFormId", _wfElement.FormId);
            fmParam.CustomParams.Add("ShowCustomizeCondition", "true"); //显示自定义

            if (_wfElement.Line.TransitionCondition != null)
            {
                ExpressionUtils.SetExpressionParameter(_wfElement.Line.TransitionCondition, fmParam);
            }
            View.ShowForm(fmParam);
        }

        protected override void SetValue()
        {
            View.Model.SetValue("FDisplayName", _wfElement.Line.DisplayName);
            View.Model.SetValue("FDescription", _wfElement.Line.Description);
            View.Model.SetValue("FCanHide", _wfElement.Line.CanHide);
            View.Model.SetValue("FIsDefault", _wfElement.Line.IsDefault);
            View.Model.SetValue("FLineId", _wfElement.Line.LineId);
        }

        protected override void GetValue()
        {
            _wfElement.Line.DisplayName = Model.GetValue("FDisplayName") as LocaleValue;
            _wfElement.Line.Description = Model.GetValue("FDescription") as LocaleValue;
            _wfElement.Line.CanHide = Kingdee.BOS.Util.ObjectUtils.Object2Bool(Model.GetValue("FCanHide"), false);
            _wfElement.Line.IsDefault = Kingdee.BOS.Util.ObjectUtils.Object2Bool(Model.GetValue("FIsDefault"), false);

            //自定义的流转条件
            if (_wfElement.Line.IsDefault)
            {
                // A default line gets an empty RuleExpression, so any condition entered in the
                // embedded form is discarded.
                _wfElement.Line.TransitionCondition = new RuleExpression();
            }
            else
            {
                _wfElement.Line.TransitionCondition = ExpressionUtils.GetRuleExpression(View, _conditionPageId);
            }
        }

        /// <summary>
        /// Lets the confirmation callback run the base save handler.
        /// </summary>
        private void CallBaseBarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
        }
    }
}
