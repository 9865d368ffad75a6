/*
 * Abstract base for everything a package can contain, holding the shared build and deploy
 * settings. GetAllResourceItems is a fixed entry point that forwards to each subclass's
 * GetAllResourceItemsInternal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public abstract class KDComponent : IResourceEnumerable, IComponentItem
    {
        /// <summary>
        /// New components default to being compiled and packaged, and to add-or-update on deploy.
        /// XmlSerializer runs this constructor too, so elements missing from the XML keep these
        /// values.
        /// </summary>
        public KDComponent()
        {
            Target = ItemTarget.CompileAndPackage;
            OpeType = ActionType.AddOrUpdate;
        }

        /// <summary>
        /// 升级目标
        /// </summary>
        public ItemTarget Target { get; set; }

        /// <summary>
        /// 组件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 组件的路径
        /// </summary>
        public string ComponentPath { get; set; }
        /// <summary>
        /// SCC同步的路径,非序列化
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public ResourceType Type { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public ActionType OpeType { get; set; }

        /// <summary>
        /// 打包后是否需要签名
        /// </summary>
        public bool IsSign { get; set; }

        /// <summary>
        /// 该项目的编译输出文件名
        /// </summary>
        public string CompilerOutput { get; set; }

        /// <summary>
        /// 组件所依赖的编译常量
        /// </summary>
        public string CompilerDefineCondition { get; set; }

        /// <summary>
        /// 编译失败时时候忽略该错误继续升级
        /// </summary>
        public bool IsIgnoreError { get; set; }
        /// <summary>
        /// 应用该项目的条件(已过时请使用Condition属性)
        /// </summary>
        public string ConditionComponentPath { get; set; }
        /// <summary>
        /// 编译的生成目录
        /// </summary>
        private string outputPath;
        /// <summary>
        /// 编译的生成目录
        /// </summary>
        public string OutputPath
        {
            get
            {
                // Null and empty both read back as an empty string, so callers can pass OutputPath
                // to Path.Combine without a null check. The field itself may still hold null.
                if (string.IsNullOrEmpty(outputPath))
                {
                    return string.Empty;
                }
                return outputPath;
            }
            set
            {
                outputPath = value;
            }
        }

        /// <summary>
        /// 复制到其他的路径
        /// </summary>
        public List<string> CopyToPaths { get; set; }

        /// <summary>
        /// DotNetProjectComponent returns true and ContentProjectComponent returns false.
        /// AssemblyModel uses this flag to choose which components to cast to
        /// DotNetProjectComponent and build.
        /// </summary>
        internal virtual bool IsProject { get { return false; } }

        public string Condition { get; set; }

        protected abstract IEnumerable<ResourceItem> GetAllResourceItemsInternal();

        /// <summary>
        /// 预处理：按更新处理
        /// </summary>
        public virtual PreSaveResult PreSave()
        {
            // Marks the component itself for update, and subclasses may override this to report
            // another PreSaveType.
            return new PreSaveResult(this, PreSaveType.Update);
        }

        #region IResourceEnumerable 成员

        /// <summary>
        /// This method is not virtual, so subclasses change the result only through
        /// GetAllResourceItemsInternal. It returns whatever that method returns, often a lazy
        /// iterator.
        /// </summary>
        public IEnumerable<ResourceItem> GetAllResourceItems()
        {
            return GetAllResourceItemsInternal();
        }

        #endregion
    }
}
