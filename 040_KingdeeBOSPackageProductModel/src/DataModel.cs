/*
 * Defines the serializable model of a data package: a DataModel holds common, start and stop SQL
 * scripts, install plug-ins, linked business objects and resource objects, along with the script
 * containers they sit in. GetAllComponentItem walks these groups in a fixed order (common scripts,
 * start-phase scripts and plug-ins, stop scripts, links, resource objects) and sets each item's
 * SccComponentPath from the package's ConfigPath just before yielding it. SaveAndReloadBiz writes
 * the model with an empty BusinessObjects list and then rebuilds that list from the linked objects
 * through LoadLinkBusinessObjects and AddBusinessObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [XmlRoot("DataModel")]
    [Serializable]
    public class DataModel : BasePackage
    {
        /// <summary>
        /// Creates the script holders and lists up front so a new model can be filled without null
        /// checks; TopClassID, BasedBOSPackageId and the private resource item list are left null.
        /// </summary>
        public DataModel()
        {
            StartScript = new StartScript();
            StopScript = new StopScript();           
            CommonScript = new CommonScript();
            // BusinessObjects must stay non-null, because SaveAndReloadBiz and AddBusinessObjects
            // use it without checking.
            BusinessObjects = new List<BusinessObject>();
            LinkBusinessObjects = new List<DynamicLinkBusinessObject>();
            ResourceObject = new List<ResourceObject>();
        }
        /// <summary>
        /// 基于某一套鹰潭，初始数据表也是基于该套数据结构
        /// </summary>
        public string BasedBOSPackageId { get; set; }

        public CommonScript CommonScript { get; set; }
        /// <summary>
        /// 动态链接，正式数据结构
        /// </summary>
        public List<DynamicLinkBusinessObject> LinkBusinessObjects { get; set; }
        public List<BusinessObject> BusinessObjects { get; set; }
        /// <summary>
        /// 资源包
        /// </summary>
        public List<ResourceObject> ResourceObject { get; set; }

        public StartScript StartScript { get; set; }
        /// <summary>
        /// 首次安装是否自动创建表
        /// </summary>
        public bool AutoUpdateTable { get; set; }
        public StopScript StopScript { get; set; }

        /// <summary>
        /// 记录添加顶级菜单时，顶级菜单对应的CLASSID。用于选项包内用于自动创建无参考点的菜单类型（Folder,Form,Model,Groud注意，代表节点的
        /// 内置参考类型不允许使用，如至少要有一个动态菜单）,和导入导出中判断顶级菜单是否为可导出菜单
        /// </summary>
        public string TopClassID { get; set; }
        /// <summary>
        /// 资源包
        /// </summary>
        List<ResourceItem> ResourceItems { get; set; }
        /// <summary>
        /// Creates the list on the first add; later adds append in order and do not skip
        /// duplicates.
        /// </summary>
        public void AddResourceItem(ResourceItem item)
        {
            if (ResourceItems == null)
            {
                ResourceItems = new List<ResourceItem>();
            }
            ResourceItems.Add(item);
        }

        /// <summary>
        /// BusinessObjects is emptied before saving, so the file is written with no business
        /// objects; the list is then rebuilt from LinkBusinessObjects, leaving the in-memory model
        /// populated again after the save.
        /// </summary>
        public void SaveAndReloadBiz(string xmlfile)
        {
            BusinessObjects.Clear();
            Serializer.SaveObjectToXml(xmlfile, this);
            LoadLinkBusinessObjects();
        }
        /// <summary>
        /// Yields nothing until AddResourceItem has been called at least once.
        /// </summary>
        public override IEnumerable<ResourceItem> GetAllResourceItems()
        {
            //业务包的资源
            if(ResourceItems != null)
            foreach (var item in ResourceItems)
            {
                yield return item;
            }
        }
        /// <summary>
        /// With no links this returns and leaves BusinessObjects as it is; with links it only
        /// appends, so a prior Clear (as in SaveAndReloadBiz) is what keeps repeated calls from
        /// growing the list with stale entries.
        /// </summary>
        public void LoadLinkBusinessObjects()
        {
            if (LinkBusinessObjects == null)
            {
                return;
            }
            foreach (var item in LinkBusinessObjects)
            {
                AddBusinessObjects(item.GetComponentItems());
            }
        }
        /// <summary>
        /// Deduplicates with List.Contains, which compares through BusinessObject's Equals; for
        /// example, if two links both return the same object, it is added once.
        /// </summary>
        public void AddBusinessObjects(IEnumerable<BusinessObject> items)
        {
            foreach (var item in items)
            {
                if (!BusinessObjects.Contains(item))
                    BusinessObjects.Add(item);
            }
        }
        /// <summary>
        /// The iterator is deferred: each item's SccComponentPath is set only when the caller
        /// reaches that item, and enumerating again replaces the path list with a new one.
        /// </summary>
        public override IEnumerable<IComponentItem> GetAllComponentItem()
        {
            if (CommonScript != null && CommonScript.CommonScripts != null && CommonScript.CommonScripts.Scripts != null)
            {
                foreach (var item in CommonScript.CommonScripts.Scripts)
                {
                    FormateSccPath(item);
                    yield return item;
                }
            }
            if (StartScript != null)
            {
                if (StartScript.SchemaScript != null && StartScript.SchemaScript.Scripts != null)
                {
                    foreach (var item in StartScript.SchemaScript.Scripts)
                    {
                        FormateSccPath(item);
                        yield return item;
                    }
                }
                if (StartScript.ConsoleMenuScript != null && StartScript.ConsoleMenuScript.Scripts != null)
                {
                    
                    foreach (var item in StartScript.ConsoleMenuScript.Scripts)
                    {
                        FormateSccPath(item);
                        yield return item;
                    }
                }
                if (StartScript.SchemaScript != null && StartScript.SchemaScript.Scripts != null)
                {
                    foreach (var item in StartScript.SchemaScript.Scripts)
                    {
                        FormateSccPath(item);
                        yield return item;
                    }
                }
                if (StartScript.SimpleDataScript != null && StartScript.SimpleDataScript.Scripts != null)
                {
                    foreach (var item in StartScript.SimpleDataScript.Scripts)
                    {
                        FormateSccPath(item);
                        yield return item;
                    }
                }
                if (StartScript.DependentDataScript != null && StartScript.DependentDataScript.Scripts != null)
                {
                    foreach (var item in StartScript.DependentDataScript.Scripts)
                    {
                        FormateSccPath(item);
                        yield return item;
                    }
                }
                // InstallPlugIns is not created by the StartScript constructor, so this null check
                // covers a start script whose plug-in list was never assigned.
                if (StartScript.InstallPlugIns != null)
                {
                    foreach (var item in StartScript.InstallPlugIns)
                    {
                        // A plug-in with a Component is reported through that component; only a
                        // plug-in without one is reported as the item itself.
                        if (item.Component != null)
                        {
                            FormateSccPath(item.Component);
                            yield return item.Component;
                        }
                        else
                        {
                            FormateSccPath(item);
                            yield return item;
                        }
                    }
                }
            }
            if (StopScript!=null && StopScript.StopScripts != null && StopScript.StopScripts.Scripts != null)
            {
                foreach (var item in StopScript.StopScripts.Scripts)
                {
                    FormateSccPath(item);
                    yield return item;
                }
            }
            if (LinkBusinessObjects != null)
                foreach (var item in LinkBusinessObjects)
                {
                    // The link is passed as both arguments, so its own SccComponentPath lists the
                    // full paths of the components it points to, not a path built from ConfigPath.
                    FormateSccPath(item, item);
                    yield return item;
                }
            if (ResourceObject != null)
            {
                foreach (var item in ResourceObject)
                {
                    FormateSccPath(item);
                    yield return item;
                }
            }
        }
        /// <summary>
        /// With no ConfigPath the item's existing SccComponentPath is left untouched. Otherwise it
        /// becomes a one-entry list: ConfigPath C:\pkg\model.xml with ComponentPath scripts\a.sql
        /// gives C:\pkg\scripts\a.sql; an absolute ComponentPath is kept as is, because
        /// Path.Combine drops the first part in that case.
        /// </summary>
        private void FormateSccPath(IComponentItem item)
        {
            if (this.ConfigPath == null||this.ConfigPath.Length==0)
            {
                return;
            }
            item.SccComponentPath = new List<string>();
            string sccFullPath = Path.Combine(Path.GetDirectoryName(this.ConfigPath), item.ComponentPath);
            item.SccComponentPath.Add(sccFullPath);
        }
        /// <summary>
        /// Replaces the target's SccComponentPath with the FullPath of every component the link
        /// returns, in the link's order; an empty link yields an empty list.
        /// </summary>
        private void FormateSccPath(DynamicLinkBusinessObject lk, IComponentItem item)
        {
            if (this.ConfigPath == null || this.ConfigPath.Length == 0)
            {
                return;
            }
            item.SccComponentPath = new List<string>();
            foreach (var a in lk.GetComponentItems())
            {
                string sccFullPath = a.FullPath;
                item.SccComponentPath.Add(sccFullPath);
            }
        }
    }
    [Serializable]
    public class StopScript
    {
        public DbScript StopScripts { get;set;}
    }
    /// <summary>
    /// 安装过程中的几个数据库的脚本放在一起
    /// </summary>
    [Serializable]
    public class StartScript
    {
        /// <summary>
        /// Every script group and PrepareDatas start empty but non-null; InstallPlugIns stays null
        /// until assigned.
        /// </summary>
        public StartScript()
        {
            SchemaScript = new DbScript();
            ConsoleMenuScript = new ConsleMenuDbScript();
            SimpleDataScript = new DbScript();
            DependentDataScript = new DbScript();
            PrepareDatas = new List<BusinessObject>();
        }
        /// <summary>
        /// 表结构变更(DDL)
        /// </summary>
        public DbScript SchemaScript { get; set; }
        /// <summary>
        /// 菜单注册(DML)
        /// </summary>
        public ConsleMenuDbScript ConsoleMenuScript { get; set; }

        /// <summary>
        /// 安装过程的C#插件(DML)
        /// </summary>
        public List<InstallScriptPlugIn> InstallPlugIns { get; set; }
        /// <summary>
        /// 创建数据并不依赖与菜单数据，分离出来为了提高整个start执行过程速度(DML）
        /// </summary>
        public DbScript SimpleDataScript { get; set; }
        /// <summary>
        /// 表包中脚本其他表注入数据（数据表A,B用于解析C，C依赖于A.B)
        /// </summary>
        public DbScript DependentDataScript { get; set; }
        /// <summary>
        ///代表了一个业务包的真正数据，不必纳入start过程，但在菜单的创建之前执行。选项包中所有前置数据层的数据，都与具体业务数据无关
        /// 具体业务数据必须抽出为业务包，否则这个业务包的方案设计，以及其版本升级的方案设计就无从谈起。事实上小于5.0跨大版本的方案设计，基本上
        /// 就进不去菜单，更是无从谈起，所以这里只替换基类已经存在的。
        /// </summary>
        public List<BusinessObject> PrepareDatas { get; set; }
    }

    [Serializable]
    public class DbScript
    {
        public DbScript()
        {
            Scripts = new List<SqlScript>();
        }
        /// <summary>
        /// Copies the given scripts into a new list, so later changes to the source collection
        /// don't reach this script; a null collection makes the List constructor throw.
        /// </summary>
        public DbScript(IEnumerable<SqlScript> collection)
        {
            Scripts = new List<SqlScript>(collection);
        }
        public List<SqlScript> Scripts { get;set;}
        

        /// <summary>
        /// Written as an XML attribute rather than a child element.
        /// </summary>
        [XmlAttribute()]
        public int Seq { get; set; }
    }
    public class DDLScript : DbScript
    {
        public DDLScript()
        {

        }
    }
    public class DMLScript : DbScript
    {
        public DMLScript()
        {

        }
        public DMLScript(IEnumerable<SqlScript> collection)
            :base(collection)
        {

        }
        /// <summary>
        /// Holds the persisted rows this DML script carries; ConsleMenuDbScript uses it to store
        /// its top-level menu classes.
        /// </summary>
        public PersistenceObjectCollection<PersistenceObject> Datas { get; set; }
    }

    /// <summary>
    /// The XmlInclude and KnownType attributes register the derived persistence types that may
    /// appear in Datas, so both XmlSerializer and DataContractSerializer can write and read them.
    /// </summary>
    [XmlInclude(typeof(KDTopClass))]
    [XmlInclude(typeof(KDSubSystem_L))]
    [KnownType(typeof(KDTopClass))]
    [KnownType(typeof(KDSubSystem_L))]
    [KnownType(typeof(KDSubSystem))]
    [KnownType(typeof(PersistenceObject_L))]
    [XmlInclude(typeof(KDSubSystem))]
    [XmlInclude(typeof(PersistenceObject_L))]
    public class ConsleMenuDbScript : DMLScript
    {
        public ConsleMenuDbScript()
        {

        }
        public ConsleMenuDbScript(IEnumerable<SqlScript> collection)
            : base(collection)
        {

        }

        /// <summary>
        /// Not serialized itself; it is a typed view over Datas.PersistenceObjects, which is what
        /// gets saved.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<KDTopClass> TopClass
        {
            // Returns a lazy projection, so it reflects later changes to the list; entries that
            // are not KDTopClass come out as null through the as cast. It returns null, not an
            // empty sequence, when Datas or its list is missing.
            get
            {
                if (Datas != null && Datas.PersistenceObjects != null)
                {
                    return from p in Datas.PersistenceObjects
                                select p as KDTopClass;
                }
                else
                {
                    return null;
                }
                
            }
            // Creates Datas on demand and replaces its whole object list with a copy of the
            // assigned sequence.
            set
            {
                if (Datas == null)
                {
                    Datas = new PersistenceObjectCollection<PersistenceObject>();
                }
                Datas.PersistenceObjects = value.ToList<PersistenceObject>();
            }
        }
    }

    public static class DbScriptEx
    {
        /// <summary>
        /// Never returns null for a null script, only a new empty list; otherwise it returns the
        /// script's own Scripts list, so adding to the result changes the script.
        /// </summary>
        public static List<SqlScript> ToList(this DbScript script)
        {
            if (script==null)
            {
                return new List<SqlScript>();
            }
            return script.Scripts;
        }
    }
}
