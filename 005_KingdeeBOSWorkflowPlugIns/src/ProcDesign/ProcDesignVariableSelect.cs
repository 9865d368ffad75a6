/*
 * Runs as the variable picker dialog. The caller serializes a list of VariableView into the
 * "inputData" custom parameter, and OnInitialize deserializes it. AfterCreateNewData writes one
 * entry row per variable, using the same index in the entity and in _varList. On OK the
 * VariableView at the current row index is returned to the parent. Cancel, or OK with no valid row
 * selected, closes without return data.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    public class ProcDesignVariableSelect : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 分录标识
        /// </summary>
        public const string ENTITY_FVariables = "FVariables";
        /// <summary>
        /// 名称
        /// </summary>
        public const string KEY_FVarName = "FVarName";
        /// <summary>
        /// 显示名称
        /// </summary>
        public const string KEY_FDisplayName = "FDisplayName";
        /// <summary>
        /// 变量类型
        /// </summary>
        public const string KEY_FVarType = "FVarType";
        /// <summary>
        /// 值
        /// </summary>
        public const string KEY_FVarDefValue = "FVarDefValue";
        /// <summary>
        /// 级别
        /// </summary>
        public const string KEY_FVarLevel = "FVarLevel";
        /// <summary>
        /// 描述
        /// </summary>
        public const string KEY_FDescription = "FDescription";
        /// <summary>
        /// 参数变量
        /// </summary>
        private List<VariableView> _varList;

        #region 重写

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            //接收参数变量
            var customParam = e.Paramter.GetCustomParameter("inputData").ToString();
            // The deserialized list is kept because FBTNOK returns items from this list, not data
            // rebuilt from the grid.
            _varList = JsonConvert.DeserializeObject<List<VariableView>>(customParam);
        }

        /// <summary>
        /// 新建数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            #region 绑定变量
            // A null or empty list creates no rows.
            if (_varList != null && _varList.Count > 0)
            {
                for (var i = 0; i < _varList.Count; i++)
                {
                    var item = _varList[i];

                    //新增一行
                    View.Model.CreateNewEntryRow(ENTITY_FVariables);

                    View.Model.SetValue(KEY_FVarName, item.VarName, i);
                    View.Model.SetValue(KEY_FDisplayName, item.DisplayName, i);
                    View.Model.SetValue(KEY_FVarType, item.VarType, i);
                    View.Model.SetValue(KEY_FVarDefValue, item.VarDefValue, i);
                    // The level column shows the variable's ScopeName.
                    View.Model.SetValue(KEY_FVarLevel, item.ScopeName, i);
                    View.Model.SetValue(KEY_FDescription, item.Description, i);
                }
            }
            #endregion
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpper())
            {
                case "FBTNOK":
                    // When no row is current the index is -1, so the range check skips the return
                    // and the parent's callback receives null data.
                    var rowIndex = View.Model.GetEntryCurrentRowIndex(ENTITY_FVariables);
                    if (rowIndex >= 0 && rowIndex < _varList.Count)
                    {
                        var varItem = _varList[rowIndex];
                        // The selected VariableView object itself is handed back. The
                        // message-action plugin casts it and stores it.
                        View.ReturnToParentWindow(varItem);
                    }
                    // The dialog closes whether or not a variable was returned.
                    View.Close();
                    break;
                case "FBTNCANCEL":
                    View.Close();
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
