/*
 * Describes a user-supplied control that the client loads from an assembly, and writes the JSON
 * the client uses to locate and load it. The metadata names the assembly, namespace and class, and
 * CreateControl passes them through the private getters. It also derives the assembly's path under
 * the client folder, stamps the version string, copies layout values and decides whether updates
 * may be pushed back. A configuration switch can force that last flag on for every control of this
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using System.Configuration;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 客户化自定义控件
    /// </summary>
    [Serializable]
    public class CustomControlAppearance : PanelAppearance
    {
        public CustomControlAppearance() : this("") { }

        /// <summary>
        /// 版本信息，当版本修改了才会重新生成新的元数据
        /// </summary>
        private string version = "2015-05-28 12:00:00";


        /// <summary>
        /// 客户化控件外观构造方法
        /// </summary>
        public CustomControlAppearance(string key) : base(key)
        {
            this.ElementType = 81269;
            // Each newly constructed control replaces the field's initial value with the current
            // local time in the same format. New instances therefore carry their creation time as
            // version until the setter assigns another.
            version = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 标签类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(81269)]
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
        /// 程序集文件名
        /// </summary>
        [SimpleProperty]
        public string Assembly { get; set; }

        /// <summary>
        /// 自定义控件的类名 
        /// </summary>
        [SimpleProperty]
        public string ClassName { get; set; }


        /// <summary>
        /// 更新时不需要重新回传
        /// </summary>
        [SimpleProperty]
        public bool ForbitUpdate { get; set; }


        /// <summary>
        /// 命名空间部分
        /// </summary>
        [SimpleProperty]
        public string NameSpace { get; set; }


        /// <summary>
        /// 自定义控件版本信息
        /// </summary>
        [SimpleProperty]
        [DefaultValue("2015-05-28 12:00:00")]
        public string Version
        {
            get { return version; }
            set { version = value;}
        }

        /// <summary>
        /// 客户化控件集合
        /// </summary>        
        [CollectionProperty]
        public List<CustomReference> CustomReferences { get; set; }


        /// <summary>
        /// 获取程序集名字
        /// </summary>
        /// <returns></returns>
        private string GetAssembly()
        {
            return this.Assembly;
        }

        /// <summary>
        /// 获取类名
        /// </summary>
        /// <returns></returns>
        private string GetClassName()
        {
            return this.ClassName;
        }

        /// <summary>
        /// 获取命名空间
        /// </summary>
        /// <returns></returns>
        private string GetNameSpace()
        {
            return this.NameSpace;

        }

        /// <summary>
        /// 获取回传的源文件
        /// </summary>
        /// <returns></returns>
        private string GetSourcePath()
        {
            // Example: Assembly "MyCtrl" gives "\ClientBin\CustomControl\WPF\MyCtrl.dll", while
            // "MyCtrl.DLL" is kept as is because the suffix test ignores case. A null Assembly
            // leaves the path ending at the folder separator.
            string assembly = this.Assembly;
            //客户端暂时只支持dll类型的自定义控件
            if (assembly != null && !assembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                assembly += ".dll";
            }
            string assemblyFullName = @"\ClientBin\CustomControl\WPF\" + assembly;
            return assemblyFullName;
        }

        /// <summary>
        /// 生成客户端动态绑定的控件
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            control.Put("xtype", "kdcustomcontroldef");

            control.Put("Assembly", this.GetAssembly());
            control.Put("ClassName", this.GetClassName());
            // DeployPath is always sent empty, and IsExtended and showTitle below are always true
            // regardless of the metadata.
            control.Put("DeployPath", "");            
            control.Put("NameSpace", this.GetNameSpace());
            // The version sent is whatever Version holds: the construction time for a new control,
            // or a value assigned later through the setter.
            control.Put("VersionInfo", Version);

            control.Put("IsExtended", true);
            control.Put("SourcePath", this.GetSourcePath());
            
            control.Put("height", (int)Height);
            control.Put("width", (int)Width);
            control.Put("dock", Dock);
            control.Put("style", Style);
            control.Put("tabIndex", Tabindex);
            control.Put("showTitle", true);
            // An app setting of exactly "1" forces the flag true for every such control. Any other
            // value, or no setting at all, falls back to this control's own ForbitUpdate.
            string option = ConfigurationManager.AppSettings["IsForbitUpdate"];
            if (!string.IsNullOrEmpty(option) && option == "1")
            {
                control.Put("isForbitUpdate", true);
            }
            else
            {
                control.Put("isForbitUpdate", this.ForbitUpdate);
            }

            return control;
        }
    }
}
