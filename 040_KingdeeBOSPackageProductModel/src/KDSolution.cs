/*
 * Represents a development solution stored as two files. The main XML, written by the shared
 * Serializer, holds Id, VersionDealType, CompositePackageDef and DCInfo; the XmlIgnore per-user
 * settings go to a sibling file named path + ".config". ReadFrom reads the main file, overlays the
 * config file when it exists, and can load the composite package tree. Save writes both files and
 * then the composite package. CreateTemplate builds a new solution whose composite holds an
 * assembly package and a metadata package.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class KDSolution : IComponentContainer
    {
        /// <summary>
        /// Defaults used when no config file is read; LoadUserFile also falls back to true, true
        /// and "-1" when an element is missing.
        /// </summary>
        private bool isAutoCheckIn = true;
        private bool isStartScc = true;
        private string lastExpandPackageNodeID = "-1";

        /// <summary>
        /// New solutions get empty config strings and an empty TopClassIds list. PkgOutput stays
        /// null, which SaveUserFile handles by omitting its element.
        /// </summary>
        public KDSolution()
        {
            this.DevView = DevViewType.Standard;
            this.OutTargetBaseDir = "";
            this.TopClassIds = new List<string>();
            this.ProjectRefPath = "";
            this.VersionDealType = "";
        }

        /// <summary>
        /// With recur false, the default, only the solution and its config are read. With true, the
        /// composite file at CompositePackageDef.ComponentPath, relative to the solution's folder,
        /// is loaded with its children, which needs CompositePackageDef to be present in the XML.
        /// </summary>
        public static KDSolution ReadFrom(string path,bool recur = false)
        {
            KDSolution sln = Kingdee.BOS.Package.ProductModel.Serializer.ReadXmlToObject<KDSolution>(path);
            if (System.IO.File.Exists(path + ".config"))
            {
                LoadUserFile(path + ".config", sln);
            }
            if (recur)
            {
                string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), sln.CompositePackageDef.ComponentPath);
                sln.CompositePackageDef.Package = CompositePackage.ReadFrom<CompositePackage>(file,recur);
            }
            return sln;
        }

        private static void LoadUserFile(string path, KDSolution sln)
        {
            XmlDocument xd = new XmlDocument();
            // A null resolver keeps XmlDocument from fetching any external resource, such as a
            // DTD, that the config file references.
            xd.XmlResolver = null;
            xd.Load(path);
            // Each setting is taken from the first element with that tag anywhere under the root;
            // later duplicates are ignored.
            XmlNodeList nodes = xd.DocumentElement.GetElementsByTagName("DevView");
            if (nodes.Count > 0)
            {
                // Enum.Parse is case-sensitive and throws on an unknown name, so a bad DevView
                // value stops the whole load.
                sln.DevView = (DevViewType)Enum.Parse(typeof(DevViewType), nodes[0].InnerText);
            }
            nodes = xd.DocumentElement.GetElementsByTagName("OutTargetBaseDir");
            if (nodes.Count > 0)
            {
                sln.OutTargetBaseDir = nodes[0].InnerText;
            }
            else
            {
                // 兼容老的解决方案
                sln.OutTargetBaseDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "PublishPath");
            }
            nodes = xd.DocumentElement.GetElementsByTagName("PkgOutput");
            if (nodes.Count > 0)
            {
                sln.PkgOutput = nodes[0].InnerText;
            }
            else
            {
                // 兼容老的解决方案
                sln.PkgOutput = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "Output");
            }
            nodes = xd.DocumentElement.GetElementsByTagName("ProjectRefPath");
            if (nodes.Count > 0)
            {
                sln.ProjectRefPath = nodes[0].InnerText;
            }
            nodes = xd.DocumentElement.GetElementsByTagName("TopClass");
            // The list is rebuilt with exactly one entry, the first TopClass text or an empty
            // string, so TopClassIds[0] is readable after every load.
            sln.TopClassIds = new List<string>();
            if (nodes.Count > 0)
            {
                sln.TopClassIds.Add(nodes[0].InnerText);
            }
            else
            {
                sln.TopClassIds.Add("");
            }
            nodes = xd.DocumentElement.GetElementsByTagName("IsStartScc");
            if (nodes.Count > 0)
            {
                // Only the trimmed text "1" means true; "0", "true" or any other text means false,
                // while a missing element means true.
                if (nodes[0].InnerText.Trim() == "1")
                {
                    sln.IsStartScc = true;
                }
                else
                {
                    sln.IsStartScc = false;
                }
            }
            else
            {
                sln.IsStartScc = true;
            }
            #region 版本控制代码
            nodes = xd.DocumentElement.GetElementsByTagName("SCCCfg");
            if (nodes.Count > 0)
            {
                // An SCCCfg object is created only for non-blank text, and the untrimmed text is
                // stored; otherwise SCCCfg is left unset here.
                if(nodes[0].InnerText.Trim().Length>0)
                {
                    sln.SCCCfg = new SCCCfg();
                    sln.SCCCfg.Configure = nodes[0].InnerText;
                }
            }
            #endregion

            nodes = xd.DocumentElement.GetElementsByTagName("IsAutoCheckIn");
            if (nodes.Count > 0)
            {
                if (nodes[0].InnerText.Trim() == "1")
                {
                    sln.IsAutoCheckIn = true;
                }
                else
                {
                    sln.IsAutoCheckIn = false;
                }
            }
            else
            {
                sln.IsAutoCheckIn = true;
            }
            nodes = xd.DocumentElement.GetElementsByTagName("LastExpandPackageNodeID");
            if (nodes.Count > 0)
            {
                // A trimmed "-1" becomes exactly "-1"; any other text is kept untrimmed.
                if (nodes[0].InnerText.Trim() == "-1")
                {
                    sln.LastExpandPackageNodeID = "-1";
                }
                else
                {
                    sln.LastExpandPackageNodeID = nodes[0].InnerText;
                }
            }
            else
            {
                sln.LastExpandPackageNodeID = "-1";
            }
        }

        /// <summary>
        /// Builds the config XML as text with the tag names LoadUserFile reads, escaping text
        /// values with SecurityElement.Escape. LoadXml parses it first, so malformed output throws
        /// before the file is opened; the document is then written as UTF-8, creating or truncating
        /// the file. Most values come from this instance, but the SCC configuration comes from the
        /// sln argument.
        /// </summary>
        public void SaveUserFile(string path, KDSolution sln)
        {
            XmlDocument xd = new XmlDocument();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.AppendLine("<KDSolution "+ "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " + string.Format("Id=\"{0}\" >", this.Id));
            sb.AppendLine(string.Format("<DevView>{0}</DevView>", this.DevView.ToString()));
            sb.AppendLine(string.Format("<OutTargetBaseDir>{0}</OutTargetBaseDir>", System.Security.SecurityElement.Escape(OutTargetBaseDir)));
            // Omitting it makes a later load fall back to the Output folder beside the config
            // file.
            if (this.PkgOutput != null)
            {
                sb.AppendLine(string.Format("<PkgOutput>{0}</PkgOutput>", System.Security.SecurityElement.Escape(this.PkgOutput)));
            }
            // Only the first top class is saved, matching LoadUserFile, which reads back one.
            sb.AppendLine(string.Format("<TopClass>{0}</TopClass>", System.Security.SecurityElement.Escape(TopClassIds.Count>0?TopClassIds[0]:"")));
            sb.AppendLine(string.Format("<ProjectRefPath>{0}</ProjectRefPath>", System.Security.SecurityElement.Escape(this.ProjectRefPath)));
            // Flags are written as 1 or 0 because LoadUserFile treats only "1" as true.
            sb.AppendLine(string.Format("<IsAutoCheckIn>{0}</IsAutoCheckIn>", this.IsAutoCheckIn ? "1" : "0"));
            sb.AppendLine(string.Format("<IsStartScc>{0}</IsStartScc>",this.IsStartScc?"1":"0"));
            sb.AppendLine(string.Format("<LastExpandPackageNodeID>{0}</LastExpandPackageNodeID>", this.LastExpandPackageNodeID != null ? this.LastExpandPackageNodeID.ToString() : "-1"));
            string PKIT = "";
            if(sln.SCCCfg!=null && sln.SCCCfg.Configure!=null)
            {
                PKIT = sln.SCCCfg.Configure;
            }
            sb.AppendLine(string.Format("<SCCCfg>{0}</SCCCfg>",System.Security.SecurityElement.Escape(PKIT)));
            sb.AppendLine("</KDSolution>");

            xd.LoadXml(sb.ToString());
            // FileShare.ReadWrite lets other handles read or write the file while it is being
            // written.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(System.IO.File.Open(path,FileMode.Create,FileAccess.Write,FileShare.ReadWrite),encoding:Encoding.UTF8))
            {
                xd.Save(sw);
                sw.Flush();
            }
        }

        /// <summary>
        /// Builds an unsaved solution with a fresh Guid id. Its composite package at
        /// KD-Composite-Package.pkgdef has two children, each with its own Guid: an assembly
        /// package at Code\app.pkgdef with output folder AM, and a metadata package at
        /// DataModel\meta.pkgdef with output folder DM. Save with recur set to true is needed to
        /// write the child files.
        /// </summary>
        public static KDSolution CreateTemplate()
        {
            KDSolution sln = new KDSolution();

            sln.IsAutoCheckIn = true;


            sln.Id = Guid.NewGuid().ToString();
            sln.CompositePackageDef = new ChildExtPkgItem();
            sln.CompositePackageDef.ComponentPath = "KD-Composite-Package.pkgdef";
            sln.CompositePackageDef.Package = new CompositePackage();
            sln.CompositePackageDef.Package.Id = System.Guid.NewGuid().ToString();
            sln.CompositePackageDef.Package.Name = "KD Composite(New)";
            sln.CompositePackageDef.Package.MasterId = "AlleTra";
            sln.CompositePackageDef.Package.Developer = new ISV() { Id = "kingdee", Name = "Kingdee" };
            sln.CompositePackageDef.Package.IsReplace = true;

            ChildExtPkgItem assemblyPkg = new ChildExtPkgItem()
            {
                Name = "Assembly Package",
                ComponentPath = "Code\\app.pkgdef",
                Type = typeof(AssemblyModel).FullName,
                OutDir = "AM",
                Package = new AssemblyModel()
                {
                    Id = System.Guid.NewGuid().ToString(),
                    Name = Kingdee.BOS.Resource.ResManager.LoadKDString("程序集包", "002561030028634", Kingdee.BOS.Resource.SubSystemType.BOS),
                    MasterId = "AlleTra",
                    Developer = new ISV() { Id = "kingdee", Name = "Kingdee" },
                    IsReplace = true
                }
            };
            (sln.CompositePackageDef.Package as CompositePackage).ChildPkgDefs.Add(assemblyPkg);
            ChildExtPkgItem dmPackage = new ChildExtPkgItem()
            {
                Name = "MetaData Package",
                ComponentPath = "DataModel\\meta.pkgdef",
                Type = typeof(DataModel).FullName,
                OutDir = "DM",
                Package = new DataModel()
                {
                    Id = System.Guid.NewGuid().ToString(),
                    Name = Kingdee.BOS.Resource.ResManager.LoadKDString("元数据包", "002561030028635", Kingdee.BOS.Resource.SubSystemType.BOS),
                    MasterId = "AlleTra",
                    Developer = new ISV() { Id = "kingdee", Name = "Kingdee" },
                    IsReplace = true,
                    BasedBOSPackageId = "AlleTraV1.0_MuPan3_BOS_DM",
                    StartScript = new StartScript(),
                    AutoUpdateTable = true
                }
            };
            (sln.CompositePackageDef.Package as CompositePackage).ChildPkgDefs.Add(dmPackage);
            return sln;
        }

        /// <summary>
        /// Writes the main XML, then the config file beside it, then the composite package relative
        /// to the solution's folder, creating that folder when the path has one. Child package
        /// files are written only when recur is true. When CompositePackageDef is set, its Package
        /// must be a loaded CompositePackage.
        /// </summary>
        public void Save(string path, bool recur = false)
        {
            Kingdee.BOS.Package.ProductModel.Serializer.SaveObjectToXml(path, this);
            SaveUserFile(path + ".config",this);
            if (CompositePackageDef != null)
            {
                CompositePackage cp = CompositePackageDef.Package as CompositePackage;
                string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), CompositePackageDef.ComponentPath);
                string fileDir = System.IO.Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(fileDir) && !System.IO.Directory.Exists(fileDir))
                {
                    System.IO.Directory.CreateDirectory(fileDir);
                }
                cp.Save(file,recur:recur);
            }
        }

        /// <summary>
        /// Rewrites only the per-user config file, leaving the solution XML and packages untouched.
        /// </summary>
        public void SaveConfig(string path)
        {
            SaveUserFile(path + ".config", this);
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Id { get; set; }
        public string VersionDealType { get; set; }

        [XmlIgnore]
		public List<string> TopClassIds { get; set; }
        [XmlIgnore]
        public DevViewType DevView { get; set; }
        [XmlIgnore]
        public string OutTargetBaseDir { get; set; }
        [XmlIgnore]
        public string PkgOutput { get; set; }
        [XmlIgnore]
        public string ProjectRefPath { get; set; }
        [XmlIgnore]
        public bool IsAutoCheckIn
        {
            get { return this.isAutoCheckIn; }
            set { this.isAutoCheckIn = value; }
        }
        [XmlIgnore]
        public bool IsStartScc
        {
            get { return this.isStartScc; }
            set { this.isStartScc = value; }
        }
        [XmlIgnore]
        public string LastExpandPackageNodeID
        {
            get { return this.lastExpandPackageNodeID; }
            set { this.lastExpandPackageNodeID = value; }
        }
        public ChildExtPkgItem CompositePackageDef { get; set; }

        /// <summary>
        /// Returns null when the definition is missing or its package is not a CompositePackage.
        /// </summary>
        [XmlIgnore]
        public CompositePackage CPDef
        {
            get
            {
                if (CompositePackageDef != null)
                {
                    return CompositePackageDef.Package as CompositePackage;
                }
                return null;
            }
        }

        public DCInfo DCInfo { get; set; }

        [XmlIgnore]
        public SCCCfg SCCCfg { get; set; }

        /// <summary>
        /// Delegates to the composite package, so CompositePackageDef and its Package must be set,
        /// as ReadFrom with recur or CreateTemplate does.
        /// </summary>
        public IEnumerable<IComponentItem> GetAllComponentItem()
        {
            foreach (IComponentItem item in this.CompositePackageDef.Package.GetAllComponentItem())
            {
                yield return item;
            }
        }

        /// <summary>
        /// Reports only the composite definition as an update and does not descend into child
        /// definitions, unlike CompositePackage.PreSave.
        /// </summary>
        public IEnumerable<PreSaveResult> PreSave()
        {
            List<PreSaveResult> results = new List<PreSaveResult>();
            results.Add(new PreSaveResult(CompositePackageDef, PreSaveType.Update));
            return results;
        }
    }
}
