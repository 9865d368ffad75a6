/*
 * Reads App_Data\PkgVerConfig.xml once, when constructed, and reports which service packs and
 * patches are older than a given major version for one account type. The constructor keeps the
 * first Items element. GetExcludePkgItems asks GetPkgVerItemList for that account type's SPs and
 * Patchs lists and keeps the entries whose version starts with a smaller major number.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DeployService.Contract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Web.Hosting;

namespace Kingdee.BOS.DeployService
{
    public class PkgVerConfigHelper
    {
        private XElement PkgVerItems;

        /// <summary>
        /// Same folder rule as the package directory: outside ASP.NET, the parent of the calling
        /// assembly's folder; otherwise the application base directory.
        /// </summary>
        private string AppDataDir {
            get 
            {
                string dir = null;
                if (!HostingEnvironment.IsHosted)
                {
                    System.Reflection.Assembly asm = System.Reflection.Assembly.GetCallingAssembly();
                    Uri asmFileUri = new Uri(Path.GetDirectoryName(asm.CodeBase));
                    DirectoryInfo dirInfo = new DirectoryInfo(asmFileUri.LocalPath);
                    dir = Path.Combine(dirInfo.Parent.FullName, @"App_Data");
                }
                else
                {
                    dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"App_Data");
                }
                return dir;
            }
        }

        public PkgVerConfigHelper()
        {
            LoadPkgVerConfig();
        }

        private void LoadPkgVerConfig() {
            string configPath = System.IO.Path.Combine(AppDataDir, "PkgVerConfig.xml");
            // XElement.Load throws if the file is missing, so construction fails without this
            // config.
            XElement xx = XElement.Load(configPath);
            PkgVerItems = xx.Descendants("Items").FirstOrDefault();
        }


        /// <summary>
        /// Example: with verMajor 8, an entry with Ver 7.5.2 is included and one with 8.0.1 is not.
        /// A package id present in both SPs and Patchs makes Add throw ArgumentException.
        /// </summary>
        public Dictionary<string,string> GetExcludePkgItems(
            string strAcctType, int verMajor) {
            
            Dictionary<string, string> sp = GetPkgVerItemList(strAcctType, "SPs");
            Dictionary<string, string> patch = GetPkgVerItemList(strAcctType, "Patchs");

            Dictionary<string, string> rt = new Dictionary<string, string>();

            foreach (var item in sp)
            {
                if (Convert.ToInt32(item.Value.Split('.')[0]) < verMajor)
                {
                    rt.Add(item.Key, item.Value);
                }
            }

            foreach (var item in patch)
            {
                if (Convert.ToInt32(item.Value.Split('.')[0]) < verMajor)
                {
                    rt.Add(item.Key, item.Value);
                }
            }
            return rt;
        }

        /// <summary>
        /// Uses the first PkgVerItem whose AcctType equals strAcctType and the first element named
        /// strItemName below it, mapping each PkgVerItemDetail's PkgId to its Ver. A missing match,
        /// section or attribute ends in NullReferenceException, and a repeated PkgId ends in
        /// ArgumentException.
        /// </summary>
        private Dictionary<string,string> GetPkgVerItemList(string strAcctType, string strItemName) {
            var items = PkgVerItems.Descendants("PkgVerItem")
                .Where(item => (string)item.Attribute("AcctType") == strAcctType);

            XElement xx = items.FirstOrDefault();
            var pkgItmes = xx.Descendants(strItemName).FirstOrDefault()
                     .Descendants("PkgVerItemDetail")
                     .Select(item => { return item; });

            IEnumerator<XElement> etor = pkgItmes.GetEnumerator();
            Dictionary<string, string> pkgItemList = new Dictionary<string, string>();
            while (etor.MoveNext())
            {
                pkgItemList.Add(etor.Current.Attribute("PkgId").Value, etor.Current.Attribute("Ver").Value);
            }
            return pkgItemList;
        }

    }
}
