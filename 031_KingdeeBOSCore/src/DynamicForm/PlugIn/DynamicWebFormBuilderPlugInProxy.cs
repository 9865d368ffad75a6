/*
 * Forwards web form build events to a list of builder plug-ins and calls them in the order they
 * were registered. Plug-ins join only through RegisterPlugIns, so they must be registered before
 * any Fire method is called. FireCreateControl passes one shared argument object through every
 * plug-in and returns its final Control, so each plug-in sees the changes made before it.
 * FireCreateMainMenu lets plug-ins change the bar before the bar builds its web control.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    public class DynamicWebFormBuilderPlugInProxy
    {
        /// <summary>
        /// Created empty in the constructor and only appended to, so the loops below never meet a
        /// null list.
        /// </summary>
        private List<AbstractDynamicWebFormBuilderPlugIn> plugIns;

        protected List<AbstractDynamicWebFormBuilderPlugIn> PlugIns
        {
            get
            {
                return this.plugIns;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public DynamicWebFormBuilderPlugInProxy()
        {
            this.plugIns = new List<AbstractDynamicWebFormBuilderPlugIn>();
        }

        /// <summary>
        /// AddRange does not check for duplicates, so a plug-in registered twice is called twice
        /// per event. A null list throws ArgumentNullException.
        /// </summary>
        public void RegisterPlugIns(List<AbstractDynamicWebFormBuilderPlugIn> list)
        {
            this.plugIns.AddRange(list);
        }

        public JSONObject FireCreateControl(ControlAppearance controlAppearance, JSONObject control)
        {
            // With no plug-ins the input control is returned unchanged and no argument object is
            // built.
            if (plugIns.Count == 0)
            {
                return control;
            }

            // 以下触发策略用于说明为什么会返回JSOnObject，这是由架构需要决定
            CreateControlEventArgs e = new CreateControlEventArgs(controlAppearance, control);
            foreach (IDynamicWebFormBuilderPlugIn item in this.PlugIns)
            {
                item.CreateControl(e);
            }

            // For example, if the first plug-in sets Control to A and the second sets it to B, the
            // method returns B.
            return e.Control;
        }

        /// <summary>
        /// 触发创建主菜单
        /// </summary>
        /// <param name="bar"></param>
        /// <returns></returns>
        public JSONObject FireCreateMainMenu(BarDataManager bar)
        {
            if (plugIns == null || plugIns.Count <= 0)
            {
                // Both paths end in bar.CreateWebControl(); the only difference is whether
                // plug-ins can modify the bar first.
                return bar.CreateWebControl();
            }

            foreach (IDynamicWebFormBuilderPlugIn item in this.PlugIns)
            {
                item.CreateMainMenu(bar);
            }
            return bar.CreateWebControl();
        }

        /// <summary>
        /// 配置信息初始化事件触发
        /// </summary>
        public void FireOnInitializeLayoutInfo(OnInitializeLayoutInfoEventArgs e)
        {
            foreach (IDynamicWebFormBuilderPlugIn item in this.PlugIns)
            {
                item.OnInitializeLayoutInfo(e);
            }
        }

        /// <summary>
        /// 控件创建前触发处理
        /// </summary>
        public void FireBeforeCreateControls(BeforeCreateControlsEventArgs e)
        {
            foreach (IDynamicWebFormBuilderPlugIn item in this.PlugIns)
            {
                item.BeforeCreateControls(e);
            }
        }

        /// <summary>
        /// 控件创建后触发处理
        /// </summary>
        public void FireAfterCreateControls(ExtUIBuilder uiBuilder)
        {
            // The argument is built here from uiBuilder, and every plug-in receives the same
            // instance.
            AfterCreateControlsEventArgs e = new AfterCreateControlsEventArgs(uiBuilder);
            foreach (IDynamicWebFormBuilderPlugIn item in this.PlugIns)
            {
                item.AfterCreateControls(e);
            }
        }

        /// <summary>
        /// Unlike FireAfterCreateControls, this method takes an argument object that the caller has
        /// already built.
        /// </summary>
        public void FireAfterCreateMainMenu(CreateControlEventArgs e)
        {
            foreach (IDynamicWebFormBuilderPlugIn item in this.PlugIns)
            {
                item.AfterCreateMainMenu(e);
            }
        }
    }
}
