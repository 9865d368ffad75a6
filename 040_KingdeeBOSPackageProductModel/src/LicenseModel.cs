/*
 * Model for a license package built from up to three files: a license template, a license data map
 * and a product-model data map, plus MOP source data that is not serialized. As a container,
 * GetAllComponentItem yields the model itself followed by each file part that is present.
 * GetAllResourceItems turns each present part into a LicenseModel resource bound for the same
 * setup folder. The model adds no resource item of its own.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 许可文件(*.Lic)模板
    /// </summary>
    [Serializable]
    public class LicenseModel : IComponentItem, IResourceItemable, IResourceEnumerable, IComponentContainer
    {
        /// <summary>
        ///比例包名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// New models default to CompileAndPackage and get an empty MOPSourceObject, so MopSource
        /// is non-null even after deserialization, which never fills it.
        /// </summary>
        public LicenseModel()
        {
            this.Target = ItemTarget.CompileAndPackage;
            this.MopSource = new MOPSourceObject();
        }

        /// <summary>
        /// lic文件模板
        /// </summary>
        public LicTemplateFile TemplateFile { get; set; }
        /// <summary>
        /// LIC数据文件
        /// </summary>
        public LicMapFile MapFile { get; set; }


        /// <summary>
        /// ProductModel数据文件
        /// </summary>
        public ProductModelMapFile ProductModelMapFile { get; set; }
        /// <summary>
        /// MOP源数据，不序列化
        /// </summary>
        [XmlIgnore]
        public MOPSourceObject MopSource { get; set; }
        /// <summary>
        /// 生成打包方式
        /// </summary>
        public ItemTarget Target { get; set; }

        /// <summary>
        /// Returns null; the model's resources come from its file parts through
        /// GetAllResourceItems.
        /// </summary>
        public ResourceItem ToResourceItem()
        {
            return null;
        }
        /// <summary>
        /// 组件路径（不可见）
        /// </summary>
        public string ComponentPath { get; set; }

        public PreSaveResult PreSave()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        public List<string> SccComponentPath { get; set; }


        /// <summary>
        /// Checks the parts in a fixed order (template, data map, product-model map) and skips any
        /// that is null, so each enumeration lazily yields zero to three items.
        /// </summary>
        public IEnumerable<ResourceItem> GetAllResourceItems()
        {
            if (this.TemplateFile != null)
            {
                yield return this.TemplateFile.ToResourceItem();
            }
            if (this.MapFile != null)
            {
                yield return this.MapFile.ToResourceItem();
            }
            if (this.ProductModelMapFile != null)
            {
                yield return this.ProductModelMapFile.ToResourceItem();
            }
        }

        public IEnumerable<IComponentItem> GetAllComponentItem()
        {
            // The model comes first, so the result always has at least one entry, followed by each
            // non-null part in the same order as GetAllResourceItems.
            yield return this;
            if (this.TemplateFile != null)
            {
                yield return this.TemplateFile;
            }
            if (this.MapFile != null)
            {
                yield return this.MapFile;
            }
            if (this.ProductModelMapFile != null)
            {
                yield return this.ProductModelMapFile;
            }
        }
        #region IComponentContainer 成员


        IEnumerable<PreSaveResult> IComponentContainer.PreSave()
        {
            throw new NotImplementedException();
        }

        #endregion
    }


    /// <summary>
    /// 许可文件模板
    /// </summary>
    public class LicTemplateFile : IComponentItem, IResourceItemable
    {

        #region IComponentItem 成员

        /// <summary>
        /// 名称（不可见）
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 生成打包方式
        /// </summary>
        public ItemTarget Target { get; set; }
        /// <summary>
        /// 组件路径（不可见）
        /// </summary>
        public string ComponentPath { get; set; }

        /// <summary>
        /// Builds a LicenseModel resource from ComponentPath and points it at the single setup
        /// folder App_Data\DataBase\ProductModel; the other two file classes build identical items.
        /// </summary>
        public ResourceItem ToResourceItem()
        {
            var res = new ResourceItem(ResourceType.LicenseModel, this.ComponentPath);
            res.SetupDirectory = new List<string>() { "App_Data\\DataBase\\ProductModel" };
            return res;
        }

        public PreSaveResult PreSave()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }
        #endregion
    }
    /// <summary>
    /// lic数据
    /// </summary>
    public class LicMapFile : IComponentItem, IResourceItemable
    {

        #region IComponentItem 成员

        /// <summary>
        /// 名称（不可见）
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 生成打包方式
        /// </summary>
        public ItemTarget Target { get; set; }
        /// <summary>
        /// 组件路径（不可见）
        /// </summary>
        public string ComponentPath { get; set; }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }

        public PreSaveResult PreSave()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same resource type and setup folder as the template file, so all license files install
        /// side by side.
        /// </summary>
        public ResourceItem ToResourceItem()
        {
            var res = new ResourceItem(ResourceType.LicenseModel, this.ComponentPath);
            res.SetupDirectory = new List<string>() { "App_Data\\DataBase\\ProductModel" };
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Component part for the product-model data file; apart from its type it behaves like
    /// LicMapFile, including the setup folder.
    /// </summary>
    public class ProductModelMapFile : IComponentItem, IResourceItemable
    {

        #region IComponentItem 成员

        /// <summary>
        /// 名称（不可见）
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 生成打包方式
        /// </summary>
        public ItemTarget Target { get; set; }
        /// <summary>
        /// 组件路径（不可见）
        /// </summary>
        public string ComponentPath { get; set; }


        public PreSaveResult PreSave()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }

        public ResourceItem ToResourceItem()
        {
            var res = new ResourceItem(ResourceType.LicenseModel, this.ComponentPath);
            res.SetupDirectory = new List<string>() { "App_Data\\DataBase\\ProductModel" };
            return res;
        }
        #endregion
    }
}
