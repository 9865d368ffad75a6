/*
 * Extends Form with a list of system parameter service plug-in descriptors and turns descriptors
 * into plug-in instances. CreateWebFormBuilderPlugIns builds a new list on every call, while
 * CreateSystemParameterServicePlugIns builds its list once per object and returns that cached list
 * afterwards. In both, descriptors whose instance comes back null are left out of the result.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.SystemParameter.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
	/// <summary>
	/// 系统参数动态表单元数据对象
	/// </summary>
	[Serializable]
	public class SystemParameterForm : Form
	{
		/// <summary>
		/// 系统参数服务控件插件
		/// </summary>
		[CollectionProperty]
		public List<PlugIn> SystemParameterServicePlugins { get; set; }

		#region 构造函数

		/// <summary>
		/// 构造系统参数动态表单模型对象。
		/// </summary>
		public SystemParameterForm() : this("") { }

		/// <summary>
		/// 构造系统参数动态表单模型对象。
		/// </summary>
		/// <param name="key">表单实例编码。</param>
		public SystemParameterForm(string key) : base(key)
		{
			// Starting with an empty list lets CreateSystemParameterServicePlugIns enumerate it
			// without a null check.
			this.SystemParameterServicePlugins = new List<PlugIn>();
		}
		#endregion

        /// <summary>
        /// 生成网表控件插件集合
        /// </summary>
        /// <returns></returns>
        public override List<AbstractDynamicWebFormBuilderPlugIn> CreateWebFormBuilderPlugIns()
        {
            List<AbstractDynamicWebFormBuilderPlugIn> plugInList = new List<AbstractDynamicWebFormBuilderPlugIn>();
            // Unlike the system parameter list, nothing is cached here, so each call yields a new
            // list.
            foreach (var plugIn in WebFormBuilderPlugins)
            {
                var newPlugIn = CreateWebFormBuilderPlugIn(plugIn);
                if (newPlugIn != null) plugInList.Add(newPlugIn);
            }
            return plugInList;
        }

        /// <summary>
        /// NonSerialized, so a deserialized form starts with null here and rebuilds the list on its
        /// first call.
        /// </summary>
        [NonSerialized]
        private List<AbstractSystemParameterServicePlugIn> SystemParameterServicePlugInList = null;

        /// <summary>
        /// 生成系统参数插件集合
        /// </summary>
        /// <returns></returns>
        public List<AbstractSystemParameterServicePlugIn> CreateSystemParameterServicePlugIns(Context ctx)
        {
            // Built only on the first call; descriptors added to SystemParameterServicePlugins
            // afterwards are not picked up, and every caller gets the same list instance.
            if (SystemParameterServicePlugInList == null)
            {
                SystemParameterServicePlugInList = new List<AbstractSystemParameterServicePlugIn>();

                foreach (var plugIn in SystemParameterServicePlugins)
                {
                    var newPlugIn = CreateSystemParameterServicePlugIn(plugIn, ctx);
                    if (newPlugIn != null) SystemParameterServicePlugInList.Add(newPlugIn);
                }
            }
            return SystemParameterServicePlugInList;
        }

        /// <summary>
        /// 创建系统参数服务控件插件
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        private AbstractSystemParameterServicePlugIn CreateSystemParameterServicePlugIn(PlugIn plugin, Context ctx)
        {
            try
            {
                // Any failure in resolving the class name, creating the instance (such as a
                // missing public parameterless constructor) or casting it is caught and turns into
                // null, which the caller skips.
                var type = TypesContainer.GetOrRegister(plugin.ClassName);
                var plugInObj = (AbstractSystemParameterServicePlugIn)Activator.CreateInstance(type);

                return plugInObj;
            }
            catch
            {
                //的确有时候会报错 ，导致取不到页面加载插件，从而显示后台插件报错，无法定位原因
                //为了解决这个问题，先捕获进行防护
                return null;

            }
        }
	}
}
