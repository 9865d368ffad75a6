/*
 * Describes a panel that pages the columns of a grid. CtrlEntityKey names the grid and PageCols
 * sets how many columns show per page. CreateControl takes the panel JSON from PanelAppearance and
 * turns it into a kdcolpager, so the title, border and background settings of the panel are sent
 * with it.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 列分页容器
    /// </summary>
    [Serializable]
    public class ColPagerAppearance : PanelAppearance
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public ColPagerAppearance()
            : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ColPagerAppearance(string key)
            : base(key)
        {
            // Runs after the PanelAppearance constructor and overwrites the 1012 it sets, matching
            // the DefaultValue on ElementType.
            this.ElementType = 82475;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(82475)]
        [SimpleProperty]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 关联表格Key
        /// </summary> 
        [SimpleProperty()]
        public string CtrlEntityKey { get; set; }

        /// <summary>
        /// 每页展现列数
        /// </summary>
        [SimpleProperty()]
        public int PageCols { get; set; }

        #region 生成客户端数据

        /// <summary>
        /// 创建控件，成功返回控件json模型，否则返回null
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            // The xtype put here replaces "panel" from the base. gridkey is sent as stored, even
            // when null, and an unset PageCols is sent as 0.
            JSONObject control = base.CreateControl();
            control.Put("xtype", "kdcolpager");
            control.Put("gridkey", this.CtrlEntityKey);
            control.Put("pagecols", this.PageCols);
            return control;
        }

        #endregion
    }
}
