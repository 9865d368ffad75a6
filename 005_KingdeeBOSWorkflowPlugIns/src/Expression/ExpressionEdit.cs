/*
 * Runs the workflow condition editor form. OnInitialize reads the variable list, saved filter
 * setting, saved expression and form id from the open parameters. AfterCreateNewData writes these
 * into the model and builds the variable tree. AfterBindData then fills the filter grid from the
 * target form's metadata. After that, each ExpressionChanged event translates the typed expression
 * into readable text in FExpressionDesc, and each filter-grid change turns the grid setting into
 * SQL in FFilterSQL. The fields set at initialization are read by the tree, the filter grid, the
 * translator and the test form, so these handlers rely on that event order.
 */
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Condition;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Model.ListFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    /// 流转条件编辑界面插件
    /// </summary>
    [HotUpdate]
    public class ExpressionEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 自定义条件类型中设置的单据类型的属性
        /// </summary>
        private const string KEY_ConditionTypeBillType = "ObjectTypeId";
        /// <summary>
        /// 树形流程变量
        /// </summary>
        private JSONArray _treeDataSource;
        /// <summary>
        /// 流转条件设置的FormId,参照FormId
        /// </summary>
        private string _formId;
        /// <summary>
        /// 流程表达式树形框
        /// </summary>
        private TreeView _treeview;
        /// <summary>
        /// 启动条件和流转条件的原始表达式
        /// </summary>
        private string _filterExpression = string.Empty;

        /// <summary>
        /// 流程条件表达式
        /// </summary>
        private string _conditionExpression = string.Empty;
        /// <summary>
        /// 所有流程表达式节点
        /// </summary>
        private List<string> _allExpressionItem = new List<string>();
        /// <summary>
        /// 默认展开的节点
        /// </summary>
        private List<string> _expendNodeIds = new List<string>();
        /// <summary>
        /// 函数和变量描述
        /// </summary>
        private Dictionary<string, string> _dctFuncDesc = new Dictionary<string, string>();
        /// <summary>
        /// 过滤模型
        /// </summary>
        private ListFilterModel _listFilterModel;
        /// <summary>
        /// 表达式翻译上下文
        /// </summary>
        private ExpTransContext _expTransContext;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Emptied here so that descriptions come only from this form's tree, which
            // GetExpressionTreeData fills before the translation context first reads the map.
            this._dctFuncDesc.Clear();
            this._treeview = this.View.GetControl<TreeView>("FSourceTree");
            // All four values come from the opening form as custom parameters, and any may be
            // missing. A missing value leaves its field at its default: empty string for the two
            // expressions, null for the tree source and the form id.
            object expVariables = e.Paramter.GetCustomParameter("TreeDataSource");
            object filterExpression = e.Paramter.GetCustomParameter("FilterExpression");
            object conditionExpression = e.Paramter.GetCustomParameter("ConditionExpression");
            object formId = e.Paramter.GetCustomParameter("FFormId");
            //A_保存树节点设置的变量：流程变量和系统变量
            if (expVariables != null)
            {
                // The parameter is JSON text for an array of arrays. Later loops read each entry
                // by position: index 1 is the id, 2 the display text and 3 the variable type.
                this._treeDataSource = JsonConvert.DeserializeObject<JSONArray>(expVariables.ToString());
            }
            //B_上个界面设置的启动、流转条件
            if (filterExpression != null)
            {
                // The setting is trimmed before it is stored in FFilterExpression and later parsed
                // as a JSON array by GetExceptFieldName.
                this._filterExpression = filterExpression.ToString().Trim();
            }
            //C_在表达式界面使用过一次，保存在界面上的
            if (conditionExpression != null)
            {
                this._conditionExpression = conditionExpression.ToString();
            }
            //D_本表FormId
            if (formId != null)
            {
                // _formId drives the bill field tree, the filter model, the translation context
                // and the test form. If it is missing, FillFilterGridData returns early and no
                // fields are offered in the grid.
                this._formId = formId.ToString();
            }
        }
        /// <summary>
        /// 创建新数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(System.EventArgs e)
        {
            base.AfterCreateNewData(e);
            //将自定义条件设置显示在界面上
            this.SetCustomizeConditions();
            this.Model.SetValue("FFilterExpression", _filterExpression);
            //C_C中判断流程条件表达式时，用到了，它保存在界面上。
            this.Model.SetValue("FExpression", _conditionExpression);
            // GetExpressionTreeData must run before the expand loop and the item scan below,
            // because it fills _expendNodeIds and _allExpressionItem as a side effect.
            this._treeview.SetRootNode(this.GetExpressionTreeData());
            // The returned root is an unnamed container, so hiding it leaves the group nodes at
            // the top level.
            this._treeview.SetRootVisible(false);
            //A_2_按照条件设置子节点是否展开
            this._expendNodeIds.ForEach(n => this._treeview.InvokeControlMethod("ExpandNode", n));
            //C_表达式中已使用的变量，通知前端添加表达式项
            List<string> itemIdList = new List<string>();
            // This is a plain substring test against the saved expression. For example, with ids
            // FQty and FPrice and expression 'FQty>10', only FQty is sent to the client.
            foreach (string item in this._allExpressionItem)
            {
                if (this._conditionExpression.Contains(item))
                {
                    itemIdList.Add(item);
                }
            }
            if (itemIdList.Count != 0)
            {
                // The action is sent only when at least one id matched, so the client never
                // receives an empty list.
                this.View.AddAction("AddExpressionItem", itemIdList);
            }
        }
        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(System.EventArgs e)
        {
            // The order matters here. The filter metadata must be loaded before the grid gets its
            // compare types, and before CreateListFilterModel copies it into the filter object.
            this.InitialFilterMetaData();
            this.InitialFilterGrid();
            this.FillFilterGridData(this._formId);
            // The custom tab is hidden last, after the grid is ready, based only on the
            // ShowCustomizeCondition open parameter.
            this.ShowCustomizeCondition();
        }
        /// <summary>
        /// 自定义事件 （编辑时才会触发）
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            string key = e.EventName;
            // The client raises ExpressionChanged with the current expression text in EventArgs.
            if (key == "ExpressionChanged")
            {
                // exp starts as the text exactly as typed; it is reassigned below after the case
                // changes.
                string exp = e.EventArgs;
                //保存之前编辑的原始表达式
                this.View.Model.SetValue("FExpresssionBak", exp);
                // The translation context is built lazily on the first change and then reused for
                // every later change. By then _dctFuncDesc holds the variable and function
                // descriptions added in GetExpressionTreeData.
                if (this._expTransContext == null)
                {
                    this._expTransContext = ExpTransHelper.CreateContext(this.Context, this._formId, this._dctFuncDesc);
                }
                // Lowercase max, min and sum become uppercase before translation. For example,
                // 'sum(C)==100' is translated as 'SUM(C)==100'.
                exp = this.ChangeConditionsSpecial(exp);
                LocaleValue displayExp = ExpTransHelper.TranslateFormula(this.Context, this._expTransContext, exp, null);
                // Only the readable description is written here; FExpression itself is not changed
                // by this handler.
                this.View.Model.SetValue("FExpressionDesc", displayExp.ToString());
            }
        }
        /// <summary>
        /// 操作前校验表达式
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Only the DoNothing operation goes through the condition check. Every other operation
            // passes through with the base result unchanged.
            if (string.Equals(e.Operation.FormOperation.Operation, "DoNothing", StringComparison.OrdinalIgnoreCase) && !this.CheckConditions(""))
            {
                e.Result.IsSuccess = false;
            }
        }
        /// <summary>
        /// 过滤表格变化时，生成过滤SQL
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // This runs while the filter grid value is about to change. The new setting text is
            // turned into SQL, and both the setting and the SQL are stored in the model.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFilterGrid"))
            {
                string filterSetting = e.Value != null ? e.Value.ToString() : "";
                string filterSql;
                // A business exception from building the SQL is not raised to the user here. Its
                // message is stored in the view session under FILTERSQL_ERRORMSG and the SQL
                // becomes empty. A successful build clears any earlier message.
                try
                {
                    filterSql = this.GetFilterSQL(filterSetting);
                    this.View.Session["FILTERSQL_ERRORMSG"] = null;
                }
                catch (KDBusinessException ex)
                {
                    filterSql = "";
                    this.View.Session["FILTERSQL_ERRORMSG"] = ex.Message;
                }
                // FFilterExpression and FFilterSQL are always written together, so the stored
                // setting and its SQL stay paired. When the build fails, the setting is still kept
                // and the SQL is empty.
                this.Model.BeginIniti();
                this.Model.SetValue("FFilterExpression", filterSetting);
                this.Model.SetValue("FFilterSQL", filterSql);
                this.Model.EndIniti();
            }
        }
        /// <summary>
        /// 过滤表格F7选择前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            // Lookups opened from a filter grid cell use the same ListFilterModel that was built
            // for the grid itself.
            e.CommonFilterModel = this._listFilterModel;
            ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
            // Only list lookups qualify, and only when the editor was opened from a parent form
            // that has business info; otherwise the lookup keeps its defaults.
            if (listShowParameter != null && this.View.ParentFormView != null && this.View.ParentFormView.BillBusinessInfo != null)
            {
                // Two parent cases qualify. Either the parent form is WF_D_Line, or the parent is
                // WF_T_StartCondition and its own parent is WF_D_ParticipantWithScheme.
                bool isLine = StringUtils.EqualsIgnoreCase(this.View.ParentFormView.BillBusinessInfo.GetForm().Id, "WF_D_Line");
                bool isParticipantStart = StringUtils.EqualsIgnoreCase(this.View.ParentFormView.BillBusinessInfo.GetForm().Id, "WF_T_StartCondition")
                    && this.View.ParentFormView.ParentFormView != null
                    && this.View.ParentFormView.ParentFormView.BillBusinessInfo != null
                    && StringUtils.EqualsIgnoreCase(this.View.ParentFormView.ParentFormView.BillBusinessInfo.GetForm().Id, "WF_D_ParticipantWithScheme");
                if (isLine || isParticipantStart)
                {
                    //表达式取消组织隔离
                    bool cancelIsolationOrg = ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "WF_SystemParameter", "ExpCancelIsolationOrg", 0L) ?? false, false);
                    if (cancelIsolationOrg)
                    {
                        listShowParameter.IsIsolationOrg = false;
                    }
                }
            }
        }
        /// <summary>
        /// 点击树节点，显示函数说明
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            string nodeId = e.NodeId;
            // The hidden root node has no description to show.
            if (nodeId == "root")
            {
                return;
            }
            // The node id is matched ignoring case. Only the five function nodes set a remark; any
            // other node leaves the label text as it was, although the label is still refreshed
            // below.
            switch (nodeId.ToUpper())
            {
                case "MAX":
                    this.View.GetControl("FLabelRemarks").SetValue(ResManager.LoadKDString("最大值函数(max): \r\n max(单据体字段）例如：\tmax(A)>10", "002406000001610", SubSystemType.WF, new object[0]));
                    break;
                case "MIN":
                    this.View.GetControl("FLabelRemarks").SetValue(ResManager.LoadKDString("最小值函数(min)：\r\nmin(单据体字段）例如：\tmin(B)<10 or min(B)>50", "002406000001611", SubSystemType.WF, new object[0]));
                    break;
                case "SUM":
                    this.View.GetControl("FLabelRemarks").SetValue(ResManager.LoadKDString("汇总函数(sum)：\r\nsum(单据体字段）例如：\tsum(C)==100", "002406000001612", SubSystemType.WF, new object[0]));
                    break;
                case "AVG":
                    this.View.GetControl("FLabelRemarks").SetValue(ResManager.LoadKDString("平均值函数(AVG)：\r\nAVG(单据体字段）例如：\tAVG(D)<>80", "002406000001613", SubSystemType.WF, new object[0]));
                    break;
                case "EXIST":
                    this.View.GetControl("FLabelRemarks").SetValue(ResManager.LoadKDString("存在符合条件的行(EXIST)：\r\nEXIST(符合语法的条件）例如：\tEXIST（E >10)=1", "002406000001614", SubSystemType.WF, new object[0]));
                    break;
            }
            // Without this refresh, the label text set above would not reach the client.
            this.View.UpdateView("FLabelRemarks");
        }
        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // FTestExpression is the only button handled here; every other click goes to the base
            // handler alone.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTestExpression"))
            {
                this.ShowTestExpressionForm();
            }
        }
        /// <summary>
        /// 打开表达式测试界面
        /// </summary>
        private void ShowTestExpressionForm()
        {
            // Opens WF_PythonTest as a modal form with the current expression, the form id and the
            // raw variable array, so the test form works from the same variables as the tree.
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.FormId = "WF_PythonTest";
            showParameter.Width = 1200;
            showParameter.Height = 680;
            // A null FExpression is sent as an empty string, so the parameter is always a string.
            showParameter.CustomParams.Add("PythonExpression", (this.Model.GetValue("FExpression") ?? "").ToString());
            showParameter.CustomParams.Add("FormId", this._formId);
            showParameter.CustomComplexParams.Add("WFVariables", this._treeDataSource);
            this.View.ShowForm(showParameter);
        }
        /// <summary>
        /// 预校验表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private bool CheckConditions(string expression)
        {
            return true;
        }
        /// <summary>
        /// 表达式转换
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private string ChangeConditionsSpecial(string expression)
        {
            // Null, empty and whitespace-only input is returned unchanged.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(expression))
            {
                //将原有小写的max替换成大写MAX
                if (expression.IndexOf("max") != -1)
                {
                    // Replace is case-sensitive, so only lowercase occurrences change. Mixed case
                    // such as 'Max' is left as it is.
                    expression = expression.Replace("max", "MAX");
                }
                //将原有小写的min替换成大写MIN
                if (expression.IndexOf("min") != -1)
                {
                    expression = expression.Replace("min", "MIN");
                }
                //将原有小写的sum替换成大写SUM
                if (expression.IndexOf("sum") != -1)
                {
                    expression = expression.Replace("sum", "SUM");
                }
            }
            return expression;
        }
        /// <summary>
        /// 检查流程变量是否重复（单据字段，单据头）
        /// </summary>
        /// <param name="variableName">流程名称</param>
        /// <returns></returns>
        private bool CheckVariableName(string variableName)
        {
            // Only the display text at index 2 is compared, with exact case. The first match
            // returns true.
            foreach (JSONArray item in this._treeDataSource)
            {
                string billNumber = item[1].ToString(), dispName = item[2].ToString();
                if (variableName == dispName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 生成树形目录形式的变量列表
        /// </summary>
        /// <returns></returns>
        private TreeNode GetExpressionTreeData()
        {
            List<TreeNode> listTreeNode = new List<TreeNode>();
            // 定义变量节点
            var systemVariableNode = new TreeNode { id = "const", text = ResManager.LoadKDString("系统变量", "002406030017401", SubSystemType.WF, new object[0]) };
            var flowVariableNode = new TreeNode { id = "procVariables", text = ResManager.LoadKDString("流程变量", "002406030017347", SubSystemType.WF, new object[0]) };
            var billFieldNode = new TreeNode { id = "billField", text = ResManager.LoadKDString("单据字段", "002406030017404", SubSystemType.WF, new object[0]) };
            var procInfoNode = new TreeNode { id = "procInfo", text = ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WF, new object[0]) };

            // 是否参与人流转条件
            bool isPartIcipantCondition = false;
            // The parent's ParticipantCondition parameter is compared as text to "True", ignoring
            // case. Any other value, or no parent form, keeps the flow variables in the tree.
            if (this.View.ParentFormView != null && StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(this.View.ParentFormView.OpenParameter.GetCustomParameter("ParticipantCondition")), "True"))
            {
                isPartIcipantCondition = true;
            }

            // 处理流程变量数据源
            foreach (JArray variable in this._treeDataSource)
            {
                // Each entry is read by position: [1] id, [2] text, [3] type. Index 0 is not used
                // here.
                string id = variable[1].ToString();
                string text = variable[2].ToString();
                string type = variable[3].ToString();
                var treeNode = new TreeNode { id = id, text = text };
                // Every id is recorded for the expression scan in AfterCreateNewData. This
                // includes ids whose type falls through the switch, and flow variables skipped for
                // participant conditions.
                this._allExpressionItem.Add(id);

                // An entry of any other type adds no tree node and no description.
                switch (type)
                {
                    case "SystemVariables":
                        systemVariableNode.children.Add(treeNode);
                        this._dctFuncDesc[id] = text;
                        break;
                    case "Variable":
                        // For participant conditions, flow variables get neither a node nor a
                        // description, so the translator does not name them either.
                        if (isPartIcipantCondition) break; // 跳过参与人条件
                        flowVariableNode.children.Add(treeNode);
                        this._dctFuncDesc[id] = text;
                        break;
                    case "ProcInfo":
                        procInfoNode.children.Add(treeNode);
                        this._dctFuncDesc[id] = text;
                        break;
                }
            }

            // 获取表单字段列表
            GetBaseFieldList(this.Context, billFieldNode, this._formId);

            // 构建树节点结构
            var controlTreeNode = new TreeNode();

            // Empty groups are left out of the tree and are not expanded. Kept groups always
            // appear in the order system variables, flow variables, bill fields, process info.
            if (systemVariableNode.children.Count > 0)
            {
                this._expendNodeIds.Add(systemVariableNode.id);
                controlTreeNode.children.Add(systemVariableNode);
            }

            if (flowVariableNode.children.Count > 0)
            {
                this._expendNodeIds.Add(flowVariableNode.id);
                controlTreeNode.children.Add(flowVariableNode);
            }

            if (billFieldNode.children.Count > 0)
            {
                this._expendNodeIds.Add(billFieldNode.id);
                controlTreeNode.children.Add(billFieldNode);
            }

            if (procInfoNode.children.Count > 0)
            {
                this._expendNodeIds.Add(procInfoNode.id);
                controlTreeNode.children.Add(procInfoNode);
            }

            // 注册内置函数说明
            this._dctFuncDesc["WF.GetPostData"] = ResManager.LoadKDString("按岗位编码获取岗位数据包", "002406000009699", SubSystemType.WF, new object[0]);
            // These built-in post-data functions get descriptions for translation only and never
            // appear as tree nodes. The dotted and underscored keys share the same two texts.
            this._dctFuncDesc["WF.GetPostDataById"] = ResManager.LoadKDString("按岗位ID获取岗位数据包", "002406000028721", SubSystemType.WF, new object[0]);
            this._dctFuncDesc["WF_PostData"] = ResManager.LoadKDString("按岗位编码获取岗位数据包", "002406000009699", SubSystemType.WF, new object[0]);
            this._dctFuncDesc["WF_GetPostDataById"] = ResManager.LoadKDString("按岗位ID获取岗位数据包", "002406000028721", SubSystemType.WF, new object[0]);

            // The caller sets this node as the tree root and then hides it.
            return controlTreeNode;
        }

        /// <summary>
        /// Fills billFieldNode from the entities of formId's metadata whose EntityType is 0. Each
        /// kept field becomes a node whose id is the field key. A base-data field also gets child
        /// nodes for its name, number and referenced properties, with ids formed as
        /// 'FieldKey.PropertyKey'.
        /// </summary>
        private void GetBaseFieldList(Context ctx, TreeNode billFieldNode, string formId)
        {
            FormMetadata targetMetadata = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            List<Entity> entrys = targetMetadata.BusinessInfo.Entrys;
            // In the standard edition, org fields are hidden, both as fields and as referenced
            // properties of base-data fields.
            bool boolean = ctx.IsStandardEdition();
            for (int i = 0; i < entrys.Count; i++)
            {
                Entity entity = entrys[i];
                if (entity.EntityType == 0)
                {
                    var fieldList = entity.Fields;
                    foreach (Field field in fieldList)
                    {
                        // Proxy fields, image fields and fields with an empty FieldName never
                        // reach the tree.
                        if ((boolean && field is OrgField) || field is ProxyField || field is ImageField || string.IsNullOrEmpty(field.FieldName))
                        {
                            continue;
                        }
                        // Captions use the field name in the user's locale.
                        var fieldTreeNode = new TreeNode { id = field.Key, text = field.Name[ctx.UserLocale.LCID] };

                        if (field is BaseDataField)
                        {   // 基础资料属性单独处理
                            BaseDataField baseDateField = field as BaseDataField;
                            // A base-data field whose lookup form cannot be resolved is dropped
                            // entirely, rather than shown as a plain node.
                            FormMetadata baseLink = GetBaseDataFieldLinkInfo(baseDateField);
                            if (baseLink == null)
                            {
                                continue;
                            }
                            List<Field> lstBaseFields = baseLink.BusinessInfo.GetFieldList();
                            List<RefPropertyElement> _baseProperty = baseDateField.RefPropertyKeys;

                            //单独处理BaseDataField中的界面上显示的名称
                            string nameFieldKey = baseDateField.SrcDisplayFieldName;
                            // The name child uses the field's display field and falls back to the
                            // lookup form's name field. For example, field FCustId with key FName
                            // gives child id 'FCustId.FName' captioned with the localized name
                            // label.
                            if (StringUtils.IsEmpty((string)nameFieldKey))
                            {
                                nameFieldKey = baseLink.BusinessInfo.GetForm().NameFieldKey;
                            }
                            if (!StringUtils.IsEmpty((string)nameFieldKey))
                            {
                                var nameTreeNode = new TreeNode { id = baseDateField.Key + "." + nameFieldKey, text = ResManager.LoadKDString("名称", "002406030017410", SubSystemType.WF, new object[0]) };
                                fieldTreeNode.children.Add(nameTreeNode);
                                this._allExpressionItem.Add(baseDateField.Key + "." + nameFieldKey);
                            }

                            // The number child follows the same rule: the field's find field
                            // first, then the lookup form's number field.
                            string numberFieldKey = baseDateField.SrcFindFieldName;
                            if (StringUtils.IsEmpty((string)numberFieldKey))
                            {
                                numberFieldKey = baseLink.BusinessInfo.GetForm().NumberFieldKey;
                            }
                            if (!StringUtils.IsEmpty((string)numberFieldKey))
                            {
                                var numberTreeNode = new TreeNode { id = baseDateField.Key + "." + numberFieldKey, text = ResManager.LoadKDString("编码", "002406030017413", SubSystemType.WF, new object[0]) };
                                fieldTreeNode.children.Add(numberTreeNode);
                                this._allExpressionItem.Add(baseDateField.Key + "." + numberFieldKey);
                            }

                            // Referenced properties are matched by key against the lookup form's
                            // fields, and unknown keys are ignored. Keys equal to the name or
                            // number key are skipped, so those properties are not listed twice.
                            foreach (RefPropertyElement refPropertyKey in _baseProperty)
                            {
                                Field extendField = lstBaseFields.FirstOrDefault(n => n.Key == refPropertyKey.Key);
                                if (extendField != null)
                                {
                                    if (boolean && extendField is OrgField)
                                    {
                                        continue;
                                    }
                                    if (extendField.Key == nameFieldKey || extendField.Key == numberFieldKey)
                                    {
                                        continue;
                                    }
                                    var extendTreeNode = new TreeNode { id = baseDateField.Key + "." + extendField.Key, text = extendField.Name[ctx.UserLocale.LCID] };
                                    fieldTreeNode.children.Add(extendTreeNode);
                                    this._allExpressionItem.Add(baseDateField.Key + "." + extendField.Key);
                                }
                            }
                        }
                        // The field node is added even when it has no children, so a base-data
                        // field with no name, number or properties still appears as a leaf.
                        billFieldNode.children.Add(fieldTreeNode);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the field has no lookup object or its FormId is the empty string.
        /// Otherwise it returns the lookup form's metadata.
        /// </summary>
        private FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
        {
            if (baseDataField.LookUpObject == null)
            {
                return null;
            }
            if (baseDataField.LookUpObject.FormId == "")
            {
                return null;
            }
            return (FormMetadata)MetaDataServiceHelper.Load(this.Context, baseDataField.LookUpObject.FormId, true);
        }

        private void InitialFilterMetaData()
        {
            // The metadata is loaded only once per form instance. Later calls reuse it along with
            // the two JSON values taken from it.
            if (this._filterMetaData == null)
            {
                this._filterMetaData = CommonFilterServiceHelper.GetFilterMetaData(this.Context, "");
                JSONObject jsonobj = this._filterMetaData.ToJSONObject();
                // TryGetValue leaves a target null if its key is missing from the metadata JSON.
                jsonobj.TryGetValue(CommonFilterConst.JSONKey_CompareTypes, out this._compareTypes);
                jsonobj.TryGetValue(CommonFilterConst.JSONKey_Logics, out this._logicData);
            }
        }

        /// <summary>
        /// This metadata is set by InitialFilterMetaData and shared with the ListFilterModel built
        /// in CreateListFilterModel, so it must be loaded before FillFilterGridData runs.
        /// </summary>
        private FilterMetaData _filterMetaData;

        /// <summary>
        /// Compare types are held as the raw value from the metadata JSON. InitialFilterGrid casts
        /// this to a JSONArray of JSONObject and filters it by Name.
        /// </summary>
        private object _compareTypes;

        /// <summary>
        /// Logic options from the same JSON, passed to the filter grid unchanged.
        /// </summary>
        private object _logicData;

        private void InitialFilterGrid()
        {
            FilterGrid filterGrid = this.View.GetControl<FilterGrid>(CommonFilterConst.ControlKey_FilterGrid);

            // This is the allow list of compare types, matched by display name. Most entries are
            // localized captions, so matching happens in the current language; IN and NOT IN are
            // literal names.
            string[] canUseCompareTypes = new string[]
            {
                ResManager.LoadKDString("等于", "002406030017416", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("不等于", "002406030017419", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("大于", "002406030017422", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("小于", "002406030017425", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("大于等于", "002406030017428", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("小于等于", "002406030017431", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("包含", "002406000005305", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("不包含", "002406000005306", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("左包含", "002406030042582", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("右包含", "002406030042583", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("为空", "002406030048861", SubSystemType.WF, new object[0]),
                ResManager.LoadKDString("不为空", "002406030048862", SubSystemType.WF, new object[0]),
                "IN",
                "NOT IN"
            };
            // For this locale the list is widened with both the 于 and 於 spellings. A caption
            // written with either character then matches the metadata name, whichever character
            // the metadata uses.
            if (this.Context.UserLocale.LCID == 3076)
            {
                canUseCompareTypes = canUseCompareTypes.Union(canUseCompareTypes.Select(r => r.Replace("于", "於"))).Union(canUseCompareTypes.Select(r => r.Replace("於", "于"))).Distinct().ToArray();
            }

            // Only compare types whose Name appears in the allow list are offered in the grid.
            var compareTypes = ((JSONArray)this._compareTypes).Where(t => canUseCompareTypes.Contains(((JSONObject)t)["Name"].ToString()));
            filterGrid.SetCompareTypes(compareTypes);
            filterGrid.SetLogicData(this._logicData);
            // AllowAutoList is a custom property passed to the grid unchanged; nothing else in
            // this class reads it.
            filterGrid.SetCustomPropertyValue("AllowAutoList", true);
        }

        /// <summary>
        /// 根据formid构造ListFilterModel，并初始化过滤表格
        /// </summary>
        /// <param name="formid"></param>
        private void FillFilterGridData(string formid)
        {
            // With no form id, the grid keeps only the compare types and logic set earlier.
            // _listFilterModel stays null, so GetFilterSQL later returns an empty string.
            if (StringUtils.IsEmpty(formid))
            {
                return;
            }
            // The model is built once and then reused by GetFilterSQL and by filter-grid lookups.
            if (this._listFilterModel == null)
            {
                this._listFilterModel = this.CreateListFilterModel(this.Context, formid);
            }
            this.InitialFilterGrid(this._listFilterModel);
        }

        /// <summary>
        /// 返回ListFilterModel ，这个对象初始化了表头和单据体表格里的可选择字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private ListFilterModel CreateListFilterModel(Context ctx, string formId)
        {
            ListFilterModel listFilterModel = new ListFilterModel();
            // The form's business info supplies both the filter object's fields and the model
            // context.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(ctx, formId);
            listFilterModel.FilterObject.BusinessInfo = meta.BusinessInfo;
            // This relies on InitialFilterMetaData having already run; otherwise the filter object
            // gets a null metadata.
            listFilterModel.FilterObject.FilterMetaData = this._filterMetaData;
            listFilterModel.SetContext(ctx, meta.BusinessInfo, meta.BusinessInfo.GetForm().GetForgaldeRoProvider(false));
            listFilterModel.InitFieldList(meta, null);
            listFilterModel.FilterObject.ExpressionBuildType = FilterExpressionBuildType.GDTabText;
            return listFilterModel;
        }

        /// <summary>
        /// 用ListFilterModel初始化过滤表格的可选字段和过滤行
        /// </summary>
        /// <param name="listFilterModel"></param>
        private void InitialFilterGrid(ListFilterModel listFilterModel)
        {
            // The list starts with the header fields, then adds the fields of every SubHeadEntity.
            // Other entity kinds contribute no filter fields.
            JSONArray fields = listFilterModel.FilterObject.GetFilterFieldListByEntityKey("FBILLHEAD");
            //获取选择条件中的实体key（如FBillHead,FEntity）
            string selectEntitySetting = ",FBillHead,SystemVariables,Variable,ProcInfo,";
            // The select-entity list is delimited by commas at both ends, so each key sits between
            // commas. For example, with one sub-head entity FSubHead it becomes
            // ',FBillHead,SystemVariables,Variable,ProcInfo,FSubHead,'.
            List<Entity> entryEntitys = listFilterModel.BusinessInfo.Entrys.Where(o => o is SubHeadEntity).ToList();
            foreach (var entity in entryEntitys)
            {
                fields.AddRange(listFilterModel.FilterObject.GetFilterFieldListByEntityKey(entity.Key));
                selectEntitySetting += entity.Key + ",";
            }

            JSONArray validFields = new JSONArray();
            bool isStandardVer = this.Context.IsStandardEdition();
            // SupportField removes check box fields, multi-select combo fields, and org fields in
            // the standard edition.
            List<object> lstFields = fields.Where(t => SupportField(listFilterModel, t, isStandardVer)).ToList();
            validFields.AddRange(lstFields);
            // Fields named in the saved setting but missing from the selectable list become
            // placeholder fields. They are added to the filter object before its Setting is
            // assigned below, and to the grid's field list.
            List<FilterField> exceptFieldName = this.GetExceptFieldName(validFields, listFilterModel.FilterObject.AllFilterFieldList.FirstOrDefault());
            exceptFieldName.ForEach(m => this._listFilterModel.FilterObject.AddField(m));

            validFields.AddRange(exceptFieldName.ConvertAll(m => m.GetJSONObject()));
            this._listFilterModel.FilterObject.SetSelectEntity(selectEntitySetting);

            FilterGrid filterGrid = this.View.GetControl<FilterGrid>(CommonFilterConst.ControlKey_FilterGrid);
            filterGrid.SetFilterFields(validFields);
            filterGrid.SetSelectEntities(selectEntitySetting);

            // Saved rows are loaded into the grid only when a setting exists. Otherwise the grid
            // opens with its fields but no rows.
            if (!string.IsNullOrWhiteSpace(this._filterExpression))
            {
                listFilterModel.FilterObject.Setting = this._filterExpression;
                filterGrid.SetFilterRows(listFilterModel.FilterObject.GetFilterRows());
            }
        }

        /// <summary>
        ///  收集过滤条件中已不存在于可选字段里的字段
        /// </summary>
        /// <param name="validFields"></param>
        /// <param name="filterField"></param>
        /// <returns></returns>
        private List<FilterField> GetExceptFieldName(JSONArray validFields, FilterField filterField)
        {
            List<FilterField> retFields = new List<FilterField>();
            // There is nothing to compare without a saved setting, or without a first filter field
            // to copy the editor and compare settings from.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._filterExpression) || filterField == null)
            {
                return retFields;
            }

            // The saved setting is parsed as a JSON array whose items are dictionaries with a
            // FieldName key.
            JSONArray filterArray = JSONArray.Parse(this._filterExpression);
            if (ListUtils.IsEmpty(filterArray))
            {
                return retFields;
            }
            List<string> filterFields = filterArray
                .Select(m => ObjectUtils.Object2String((m as Dictionary<string, object>)["FieldName"]))
                .ToList();
            List<string> validfilterFields = validFields
                .Select(m => ObjectUtils.Object2String(((JSONObject)m)["FieldName"]))
                .ToList();
            // Names are compared ignoring case, and Except also removes duplicates. For example,
            // saved fields FQty and FOldField against a selectable FQTY give only FOldField.
            var isInvalidfilterFieldNames = filterFields
                .Except(validfilterFields, StringComparer.OrdinalIgnoreCase)
                .ToList();


            // Each placeholder's caption is the field name followed by this localized suffix. The
            // placeholder is placed under FBILLHEAD and borrows its editor, compare group, default
            // compare, field type and element type from the first filter field.
            string name = ResManager.LoadKDString("(字段不存在)", "002406030033560", SubSystemType.WF, new object[0]);
            foreach (string item in isInvalidfilterFieldNames)
            {
                var result_ = new FilterField
                {
                    Key = item,
                    FieldName = item,
                    Caption = new LocaleValue(item + name),
                    EntityKey = "FBILLHEAD",
                    Editor = filterField.Editor,
                    CompareGroupID = filterField.CompareGroupID,
                    DefaultCompareID = filterField.DefaultCompareID,
                    FieldType = filterField.FieldType,
                    ElementTypeID = filterField.ElementTypeID
                };
                retFields.Add(result_);
            }
            return retFields;
        }

        /// <summary>
        /// 判断字段是否可用于过滤
        /// </summary>
        private static bool SupportField(ListFilterModel listFilterModel, object t, bool isStandardVer)
        {
            string fieldName = ((JSONObject)t)["FieldName"].ToString();

            // If GetField returns null for a name, none of the type tests below match, so that
            // name is kept.
            Field field = listFilterModel.BillBusinessInfo.GetField(fieldName);
            if (field is CheckBoxField)
            {
                return false;
            }
            if (field is MulComboField)
            {
                return false;
            }
            if (isStandardVer && field is OrgField)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 加载流程变量
        /// </summary>
        /// <param name="filterFields"></param>
        private void AddFlowVariable(JSONArray filterFields)
        {
            // Builds a text filter field for each variable entry, with the id as FieldName and the
            // type as EntityKey, which matches the variable entity names in the select-entity
            // list.
            foreach (JArray item in this._treeDataSource)
            {
                string billNumber = item[1].ToString(), dispName = item[2].ToString(), type = item[3].ToString();
                FilterField fitler = new FilterField();
                fitler.FieldName = billNumber;
                fitler.Caption = new LocaleValue(dispName, 2052);
                fitler.FieldType = SqlStorageType.Sqlnvarchar;
                fitler.EntityKey = type;
                fitler.CompareGroupID = "0";
                fitler.Editor = new JSONObject();
                fitler.Editor.Put("xtype", "textfield");
                fitler.Editor.Put("showEditButton", false);
                fitler.Editor.Put("editable", true);
                fitler.Editor.Put("maxLength", 100);  //该参数设置了前端的长度
                fitler.Editor.Put("minLength", 0);

                switch (type)
                {
                    case "SystemVariables":
                        fitler.EntityCaption = new LocaleValue(ResManager.LoadKDString("系统变量", "002406030017401", SubSystemType.WF, new object[0]), 2052);
                        filterFields.Add(fitler.GetJSONObject());
                        break;
                    case "Variable":
                        fitler.EntityCaption = new LocaleValue(ResManager.LoadKDString("流程变量", "002406030017347", SubSystemType.WF, new object[0]), 2052);
                        filterFields.Add(fitler.GetJSONObject());
                        break;
                    case "ProcInfo":
                        fitler.EntityCaption = new LocaleValue(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WF, new object[0]), 2052);
                        filterFields.Add(fitler.GetJSONObject());
                        break;
                    // An entry of any other type is skipped without adding a field.
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// 组装Filter参数
        /// </summary>
        /// <param name="strFilterSetting"></param>
        /// <returns></returns>
        private string GetFilterSQL(string strFilterSetting)
        {
            // Returns an empty string when there is no setting, no filter model (no form id) or no
            // field list.
            if (StringUtils.IsEmpty((string)strFilterSetting) || this._listFilterModel == null || this._listFilterModel.FilterObject.AllFilterFieldList == null)
            {
                return string.Empty;
            }
            this._listFilterModel.FilterObject.Setting = strFilterSetting;
            List<FilterRow> originalGridFilterRows = this._listFilterModel.FilterObject.FilterRows;
            // Rows using 'in' with a blank value are dropped for the SQL build only. For example,
            // rows [FQty > 5, FStatus in ''] produce SQL for FQty alone and a FilterCount of 1.
            // The full row list is restored afterwards, so the filter object keeps every row.
            this._listFilterModel.FilterObject.FilterRows = (from row in originalGridFilterRows
                                                             where !StringUtils.EqualsIgnoreCase(row.CompareType.Operate, "in") || !string.IsNullOrWhiteSpace(row.Value)
                                                      select row).ToList<FilterRow>();


            // FilterCount on the open parameter reports how many rows went into the SQL, not how
            // many the grid shows.
            this.View.OpenParameter.SetCustomParameter("FilterCount", this._listFilterModel.FilterObject.FilterRows.Count);

            // The current system time from TimeServiceHelper is passed in as the time for building
            // the SQL string.
            string result = this._listFilterModel.FilterObject.GetFilterSQLString(this.Context, TimeServiceHelper.GetSystemDateTime(this.Context));
            this._listFilterModel.FilterObject.FilterRows = originalGridFilterRows;
            return result;
        }

        /// <summary>
        /// 如果没有自定义条件则不显示自定义条件输入页
        /// </summary>
        private void ShowCustomizeCondition()
        {
            // A null or empty parameter hides the custom tab; any other value leaves it visible.
            object obj = this.View.OpenParameter.GetCustomParameter("ShowCustomizeCondition");
            if (ObjectUtils.IsNullOrEmpty(obj))
            {
                this.View.GetControl("FTab_Customize").Visible = false;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Only FConditionName gets its own lookup. Every other field goes through the base
            // handling.
            if (StringUtils.EqualsIgnoreCase("FConditionName", e.FieldKey))
            {
                this.ShowConditionKeyF7(e);
            }
            else
            {
                base.BeforeF7Select(e);
            }
        }

        /// <summary>
        /// 自定义条件
        /// </summary>
        /// <param name="e"></param>
        private void ShowConditionKeyF7(BeforeF7SelectEventArgs e)
        {
            string formId = string.Empty;
            // The row's condition type must be chosen first. Its ObjectTypeId reference supplies
            // the Id used as the form id of the list to open.
            DynamicObject conditionType = this.Model.GetValue("FConditionType", e.Row) as DynamicObject;
            if (conditionType != null)
            {
                if (DynamicObjectUtils.Contains(conditionType, "ObjectTypeId"))
                {
                    DynamicObject billType = conditionType["ObjectTypeId"] as DynamicObject;
                    if (billType != null && DynamicObjectUtils.Contains(billType, "Id"))
                    {
                        formId = Convert.ToString(billType["Id"]);
                    }
                }
            }
            else
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("自定义条件类型为空，请先选择条件类型", "002406000005685", SubSystemType.WF, new object[0]), "");
                return;
            }

            // An empty form id shows an error message instead of opening the list.
            if (!string.IsNullOrWhiteSpace(formId))
            {
                ListShowParameter showParameter = new ListShowParameter();
                showParameter.IsLookUp = true;
                showParameter.MultiSelect = false;
                showParameter.FormId = formId;
                // The list only shows records with document status C and forbid status A.
                showParameter.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
                // Single selection only; the chosen row comes back through SetConditionKeyReturn.
                this.View.ShowForm(showParameter, new Action<FormResult>(this.SetConditionKeyReturn));
            }
            else
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("自定义条件类型对应的条件FormID为空", "002406000005424", SubSystemType.WF, new object[0]), "");
            }
        }

        /// <summary>
        /// 自定义条件
        /// </summary>
        /// <param name="result"></param>
        private void SetConditionKeyReturn(FormResult result)
        {
            // A cancelled lookup or an empty selection changes nothing.
            ListSelectedRowCollection rows = result.ReturnData as ListSelectedRowCollection;
            if (rows != null && rows.Count > 0)
            {
                string fieldId = Convert.ToString(rows[0].PrimaryKeyValue);
                string fieldName = Convert.ToString(rows[0].Name);
                if (!string.IsNullOrWhiteSpace(fieldId) && !string.IsNullOrEmpty(fieldName))
                {
                    // The key and name are written to the current row of FEntityCustCondition.
                    // Both are required, so a selection without a name is ignored.
                    int rowIndex = this.Model.GetEntryCurrentRowIndex("FEntityCustCondition");
                    this.Model.SetValue("FConditionKey", (object)fieldId, rowIndex);
                    this.Model.SetValue("FConditionName", (object)fieldName, rowIndex);
                }
            }
        }

        /// <summary>
        /// 自定义条件
        /// </summary>
        private void SetCustomizeConditions()
        {
            IDynamicFormModel model = this.View.Model;
            // Existing rows are removed first, so calling this again does not duplicate
            // conditions.
            model.DeleteEntryData("FEntityCustCondition");
            string customizeExpression = Convert.ToString(this.View.OpenParameter.GetCustomParameter("CustomizeExpression"));
            if (!string.IsNullOrWhiteSpace(customizeExpression))
            {
                // The parameter is a Base64-serialized list of CustomizeConditionRow. Each item
                // becomes one entry row, in list order.
                List<CustomizeConditionRow> conditions = SerializationHelper.DeserializeFromBase64<List<CustomizeConditionRow>>(customizeExpression);
                if (conditions != null)
                {
                    foreach (CustomizeConditionRow item in conditions)
                    {
                        // The row count taken before creating the row is the new row's index. For
                        // example, with 2 existing rows the new row is index 2.
                        int rowIndex = model.GetEntryRowCount("FEntityCustCondition");
                        model.CreateNewEntryRow("FEntityCustCondition");
                        model.SetValue("FConditionType", item.ConditionType, rowIndex);
                        model.SetValue("FLeftBracket", item.LeftBracket, rowIndex);
                        model.SetValue("FConditionKey", item.ConditionKey, rowIndex);
                        model.SetValue("FConditionName", item.ConditionName, rowIndex);
                        model.SetValue("FRightBracket", item.RightBracket, rowIndex);
                        // Logic is stored as the integer value of its enum.
                        model.SetValue("FLogic", (int)item.Logic, rowIndex);
                    }
                }
            }
        }
    }
}
