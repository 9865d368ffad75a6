/*
 * Serves data for console and HTML5 card pages: it picks a saved card layout for the current user,
 * builds a searchable menu of console detail functions, and lists data-view cards, form entries
 * and warning schemes. Most methods query tables directly through DBUtils and then load or clone
 * metadata objects through the view service. The search menu is the longest path: each console
 * detail row is filtered by subsystem, by a user-type action filter, by an optional per-site allow
 * list, by object authorisation and by a visibility bit mask. The site allow list comes from the
 * database or from an XML file under App_Data. Those lists and the deploy solution id are kept in
 * the SitePermission cache, keyed by site id and database id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core.MainConsole;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds no fields, so each method works only from its Context argument, the database and the
    /// shared cache; the instance itself is used only as a lock object when reading the site
    /// permission file.
    /// </summary>
    public class SCMConsoleService : ISCMConsoleService
    {
        /// <summary>
        /// Returns the constant 3 for every context; the argument is not read.
        /// </summary>
        public int GetHtml5CardLayoutDataID(Context ctx)
        {
            return 3;
        }

        /// <summary>
        /// Loads the full layout record chosen by CurrentUserIsUseDefaultH5CardLayout and returns a
        /// clone of it. isDefault is true when that record is a shared layout (FLAYOUTTYPE 1) and
        /// false when it is the user's own. When no layout row exists, the result is null and
        /// isDefault is true, because the helper starts from true.
        /// </summary>
        public DynamicObject GetHtml5CardLayoutData(Context ctx, string mainType, out bool isDefault, bool isClearFPkId = false)
        {
            DynamicObject dynamicObj = null;
            // Assigned up front because it is an out parameter; the helper's return value on the
            // next statement replaces it.
            isDefault = false;

            DynamicObjectCollection dyObj;
            isDefault = CurrentUserIsUseDefaultH5CardLayout(ctx, mainType, out dyObj);
            if (dyObj!=null && dyObj.Count > 0)
            {
                // The query row only supplies FID; the record is loaded again through the
                // SCM_H5UserLayout form metadata so that it comes back as a full business object
                // rather than a flat row.
                FormMetadata tempFormMeta = ServiceHelper.GetService<IMetaDataService>().Load(ctx, "SCM_H5UserLayout", true) as FormMetadata;
                IViewService viewService = Kingdee.BOS.App.ServiceHelper.GetService<IViewService>();
                // The loaded object is cloned rather than returned directly, and isClearFPkId is
                // passed straight through as Clone's third argument, so the caller decides that
                // setting.
                dynamicObj = OrmUtils.Clone(viewService.LoadSingle(ctx, dyObj[0]["FID"], tempFormMeta.BusinessInfo),false,isClearFPkId) as DynamicObject; 
            }

            return dynamicObj;
        }

        /// <summary>
        /// Picks at most one layout row for mainType: either the current user's own layout
        /// (FLAYOUTTYPE 0) or a shared one (FLAYOUTTYPE 1). Sorting FLAYOUTTYPE ascending puts the
        /// user's own row first when both exist, and FID descending takes the highest id within
        /// that type. Returns false only when the user's own row was chosen; a shared row or no row
        /// gives true. dyObj carries the query result in every case.
        /// </summary>
        public bool CurrentUserIsUseDefaultH5CardLayout(Context ctx, string mainType, out DynamicObjectCollection dyObj)
        {
            bool isDefalut = true;

            StringBuilder tempStr =new StringBuilder();
            tempStr.Clear();
            tempStr.Append(
                $"SELECT TOP 1 * FROM T_SCM_H5USERLAYOUT \r\nWHERE FMAINTYPE=@FMAINTYPE AND ((FUSERID={ctx.UserId} AND FLAYOUTTYPE=0) OR (FLAYOUTTYPE=1)) ORDER BY FLAYOUTTYPE ASC,FID DESC "
            );
           
            // mainType is bound as a parameter, with null turned into an empty string; only the
            // integer user id from the context is formatted into the SQL text.
            dyObj = DBUtils.ExecuteDynamicObject(ctx, tempStr.ToString(), null, null, CommandType.Text, new SqlParam("@FMAINTYPE", KDDbType.String, mainType ?? string.Empty));
            if (dyObj != null && dyObj.Count > 0)
            {
                // Compared as text, so the check does not depend on the numeric type the column is
                // read as.
                if ((dyObj[0]["FLAYOUTTYPE"]).ToString() == "1")
                {
                    isDefalut = true;
                }
                else
                {
                    isDefalut = false;
                }
            }
            return isDefalut;
        }

        /// <summary>
        /// Returns the detail function's id and its name in the user's locale. The join is inner
        /// and FirstOrDefault is applied, so the result is null when the id is unknown or has no
        /// name row for that locale.
        /// </summary>
        public DynamicObject GetDetailFuncInfo(Context ctx, string funcId)
        {
            var sql = string.Format(@"SELECT T1.FDETAILFUNCID,T2.FNAME
FROM T_META_CONSOLEDETAIL T1
JOIN T_META_CONSOLEDETAIL_L T2 ON T1.FDETAILFUNCID = T2.FDETAILFUNCID AND FLOCALEID = {0}
WHERE T1.FDETAILFUNCID = @FDETAILFUNCID", ctx.UserLocale.LCID);
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@FDETAILFUNCID", KDDbType.String, funcId ?? string.Empty)).FirstOrDefault();
        }
        /// <summary>
        /// Builds the search menu as one JSON array per console detail function the user may open,
        /// holding id, number, name and the label "subfunction number - subfunction name". Only
        /// rows with fstatus '1' are read, and they are ordered by detail number. The two out sets
        /// gather the subsystem ids and object type ids of the rows actually added.
        /// </summary>
        public JSONArray GetSearchMenuData(Context ctx, string mainType, string siteId, out HashSet<string> subSystem, out HashSet<string> allHasPermissionObjectTypes)
        {
            // Empty, so the {1} slot in the query adds no condition.
            var whereCond = "";
            var sqlSt = string.Format(@"select a.FVisible,a.fDetailfuncid as fid, a.fsubfuncid as fnodeparent, 2 as fnodeLevel, 
                b.fname, a.Fnumber as fnumber ,
                c.fnumber as fsubfuncnumber, d.fname  as fsubfuncname ,a.fpermissionitemid,a.FAuthPMObjectTypeid,
                c.FSubSystemId,a.fobjectid
                from t_meta_consoleDetail a 
                inner join t_meta_objectType h on h.fid=a.fobjectid
                inner join t_meta_consoleDetail_L b on a.FDetailFuncID = b.FDetailfuncid and b.FLOCALEID={0}
                inner join t_meta_consoleSubFunc c on a.fsubfuncid = c.fsubfuncid
                inner join t_meta_consoleSubFunc_L d on c.FSubFuncID = d.Fsubfuncid  and d.FLOCALEID={0}
                INNER JOIN T_META_SUBSYSTEM S ON c.FSUBSYSTEMID=S.FID 
                where a.fstatus ='1' {1}  order by a.Fnumber", ctx.UserLocale.LCID.ToString(),whereCond);
            // checkAllow is true only when a site id was given and an allow list was found. When
            // it is false, both sets may stay null, and they are never read, because the Contains
            // check below is guarded by checkAllow.
            HashSet<string> allowDetailFuncIds = null, allowSubFuncIds = null;
            var checkAllow = GetAllowDetailFunc(ctx, siteId, out allowDetailFuncIds, out allowSubFuncIds);
            
            // userType 1 and 2 send every row through the DictFuncListActions filter below; only
            // userType 1 also sees rows of the org-management subsystem.
            var menu = new SystemMenuProxy(ctx);
            var IsPersonal = menu.userType == 1 || menu.userType == 2;
            var searchMenu = new JSONArray();
            subSystem = new HashSet<string>();
            allHasPermissionObjectTypes = new HashSet<string>();
            List<ObjectPermissionAction> authActions = null;
            using (var reader = DBUtils.ExecuteReader(ctx, sqlSt))
            {
                while (reader.Read())
                {
                    var strSubSystemId = reader.GetValue<string>("FSubSystemId");
                    // Rows of the FormConst.SubSystem_OrgManange subsystem are skipped unless
                    // userType is 1.
                    if(strSubSystemId== FormConst.SubSystem_OrgManange)
                    {
                        if (menu.userType != 1)
                        {
                            continue;
                        }
                    }
                    
                    // Rows of the log-management subsystem are dropped when the context has no log
                    // database context.
                    if (strSubSystemId==FormConst.SubSystem_LogManage)
                    {
                        if (ctx.LogDBContext ==null)
                        {
                            continue;
                        }
                    }
                    // Object type ids that the proxy reads from the current reader row; the same
                    // ids feed both the user-type filter and IsAuthorisedObjectItem.
                    var objIds = menu.GetAuthPMObjectTypeId(reader);
                    if (IsPersonal)
                    {
                        // A new list is built for each row: every object id becomes an action
                        // tagged with this row's subsystem. The list goes through the function
                        // registered for the user type, and the row is kept only if some returned
                        // action still has that subsystem. For example, if the filter returns no
                        // actions, or only actions of another subsystem, the row is skipped.
                        authActions = new List<ObjectPermissionAction>();
                        foreach (var oid in objIds)
                        {
                            authActions.Add(new ObjectPermissionAction() { Id = oid, SubSystemId = strSubSystemId });
                        }

                        authActions = menu.DictFuncListActions[(Int32)menu.userType](authActions);
                        var tmp = authActions.Where(p => p.SubSystemId == strSubSystemId);
                        if (tmp.IsEmpty())
                        {
                            continue;
                        }
                    }

                    // Site allow-list filter: when checkAllow is true, a row whose fid is not in
                    // allowDetailFuncIds is skipped. The subfunction set built alongside it is not
                    // consulted here.
                    if (checkAllow && !allowDetailFuncIds.Contains(reader["fid"].ToString()))
                    {
                        continue;
                    }
                    // Rows that fail authorisation for their permission item are left out without
                    // any notice; visibility is tested only for rows that pass.
                    if (menu.IsAuthorisedObjectItem(objIds, reader.GetValue<string>("fpermissionitemid"), "", false))
                    {
                        // 根据当前应用过滤 
                        if (!ConsoleDetailVisible(ctx, reader["FVisible"]))
                        {
                            continue;
                        }
                        // Element 0 is the id, then come number, name and the combined subfunction
                        // label; these positions are the shape of each menu entry.
                        var subItem = new JSONArray();

                        subItem.Add(reader["fid"]);  //0 id
                        subItem.Add(reader["fnumber"]);
                        subItem.Add(reader["fname"]);
                        subItem.Add(reader.GetValue<string>("fsubfuncnumber")+" - "+ reader.GetValue<string>("fsubfuncname"));
                        searchMenu.Add(subItem);
                        // Subsystem and object type are recorded only for rows that were added, so
                        // the out sets match the returned menu.
                        subSystem.Add(strSubSystemId);
                        allHasPermissionObjectTypes.Add(reader.GetValue<string>("fobjectid"));
                    }
                }
                reader.Close();
            }

            return searchMenu;
        }

        /// <summary>
        /// Decides whether the menu must be limited to a per-site allow list, and fills both sets
        /// when it is. Returns false when siteId is blank, when database mode lacks the site
        /// permission table or finds no solution for the site, or when file mode has neither a
        /// cache entry nor the XML file. The SitePermissionBy setting picks the source: missing or
        /// "DB" (any case) reads the database, and any other value reads
        /// App_Data\SitePermission.xml.
        /// </summary>
        private bool GetAllowDetailFunc(Context ctx, string siteId, out HashSet<string> allowDetailFuncIds, out HashSet<string> allowSubFuncIds)
        {
            allowSubFuncIds = null;
            allowDetailFuncIds = null;
            if (string.IsNullOrWhiteSpace(siteId))
                return false;
            string deploySln = null;
            // Joins site and database, so for example site "web01" on database "db7" gives
            // "web01_db7"; the same site on another database keeps a separate list.
            string cacheKey = string.Format("{0}_{1}", siteId, ctx.DBId);
            var sitePermissionBy = KDConfiguration.Current.GetAppSettingItemValue("SitePermissionBy");
            if (sitePermissionBy == null || sitePermissionBy.Equals("DB", StringComparison.CurrentCultureIgnoreCase))
            {
                var dbService = ServiceHelper.GetService<IDBService>();
                // Without the T_SEC_SITEPERMISSION table, no site restriction applies.
                if (!DBUtils.IsExistTable(ctx, "T_SEC_SITEPERMISSION"))
                    return false;

                // An empty string means no enabled solution matches the site, so no restriction
                // applies and no sets are cached.
                deploySln = GetDeploySlnKey(ctx, siteId, dbService);
                if (!string.IsNullOrWhiteSpace(deploySln))
                {
                    allowSubFuncIds = CacheUtil.GetCache("SitePermission", "allowSubFuncIds", cacheKey) as HashSet<string>;
                    allowDetailFuncIds = CacheUtil.GetCache("SitePermission", "allowDetailFuncIds", cacheKey) as HashSet<string>;
                    // Both sets must be in the cache to be reused; if either is missing, both are
                    // rebuilt from the database and written back.
                    if (allowDetailFuncIds != null && allowSubFuncIds != null)
                    {
                        return true;
                    }
                    allowSubFuncIds = new HashSet<string>();
                    allowDetailFuncIds = new HashSet<string>();
                    // 没有缓存
                    LoadDetailFunc(ctx, allowDetailFuncIds, allowSubFuncIds, deploySln, dbService);
                    CacheUtil.SetCache("SitePermission", "allowSubFuncIds", cacheKey, allowSubFuncIds);
                    CacheUtil.SetCache("SitePermission", "allowDetailFuncIds", cacheKey, allowDetailFuncIds);
                    return true;
                }

                return false;
            }

            // 有缓存
            allowSubFuncIds = CacheUtil.GetCache("SitePermission", "allowSubFuncIds", cacheKey) as HashSet<string>;
            allowDetailFuncIds = CacheUtil.GetCache("SitePermission", "allowDetailFuncIds", cacheKey) as HashSet<string>;
            if (allowDetailFuncIds != null && allowSubFuncIds != null)
            {
                return true;
            }

            // 没有缓存
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"App_Data\SitePermission.xml");
            // A missing file means no restriction. The file is read and both sets are cached while
            // the lock on this instance is held, so calls on the same instance do not load the
            // file at the same time.
            if (File.Exists(file))
            {
                lock (this)
                {
                    allowSubFuncIds = new HashSet<string>();
                    allowDetailFuncIds = new HashSet<string>();
                    LoadDetailFunc(file, allowDetailFuncIds, allowSubFuncIds);
                    CacheUtil.SetCache("SitePermission", "allowSubFuncIds", cacheKey, allowSubFuncIds);
                    CacheUtil.SetCache("SitePermission", "allowDetailFuncIds", cacheKey, allowDetailFuncIds);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the deploy solution id for a site and caches it. The empty string is cached as
        /// well, so a site without a solution is not queried again. Only enabled rows
        /// (FFORBIDSTATUS 'A') for this site or for the wildcard '*' count, and the highest
        /// FPERMISSIONSTATUS is taken first.
        /// </summary>
        private string GetDeploySlnKey(Context ctx, string siteId, IDBService dbService)
        {
            string deploySln = null;
            string cacheKey = string.Format("{0}_{1}", siteId, ctx.DBId);
            var deploySlnInCache = CacheUtil.GetCache("SitePermission", "deploySln", cacheKey) as string;
            if (deploySlnInCache == null)
            {
                var sql = "select top 1 FID,FPERMISSIONSTATUS from T_SEC_SITEPERMISSION Where FFORBIDSTATUS='A' And (FSITEID='*' OR FSITEID=@FSITEID) Order By FPERMISSIONSTATUS DESC";
                using (IDataReader reader = dbService.ExecuteReader(ctx, sql, new List<SqlParam>(new SqlParam[] { new SqlParam("@FSITEID", KDDbType.AnsiString, siteId) })))
                {
                    // TOP 1 returns at most one row, so this loop assigns at most once.
                    while (reader.Read())
                    {
                        deploySln = reader["FID"].ToString();
                    }
                }
                // Turned into an empty string, so a cache lookup returning null means "not cached"
                // while "" means "cached, no solution".
                if (deploySln == null)
                {
                    deploySln = "";
                }
                CacheUtil.SetCache("SitePermission", "deploySln", cacheKey, deploySln);
            }
            else
            {
                deploySln = deploySlnInCache;
            }
            return deploySln;
        }

        /// <summary>
        /// Reads the allow list from XML. Each /SitePermission/Entry comes in one of two shapes.
        /// With two or more attributes, its DetailFuncId and SubFuncId attributes are taken.
        /// Otherwise its child elements named SubFuncId or DetailFuncId are taken, matched without
        /// regard to case, and other children are ignored.
        /// </summary>
        private void LoadDetailFunc(string file, HashSet<string> allowDetailFuncIds, HashSet<string> allowSubFuncIds)
        {
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver keeps Load from resolving external resources such as DTDs
            // referenced by the file.
            doc.XmlResolver = null;
            doc.Load(file);
            foreach (XmlNode microConfig in doc.SelectNodes("/SitePermission/Entry"))
            {
                if (microConfig.Attributes.Count >= 2)
                {
                    //兼容C#老结构
                    allowDetailFuncIds.Add(microConfig.Attributes["DetailFuncId"].Value);
                    if (!allowSubFuncIds.Contains(microConfig.Attributes["SubFuncId"].Value))
                    {
                        allowSubFuncIds.Add(microConfig.Attributes["SubFuncId"].Value);
                    }
                }
                else
                {
                    foreach (XmlNode node in microConfig.ChildNodes)
                    {
                        if (node.Name.Equals("SubFuncId", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (!allowSubFuncIds.Contains(node.InnerText))
                            {
                                allowSubFuncIds.Add(node.InnerText);
                            }
                        }
                        else if (node.Name.Equals("DetailFuncId", StringComparison.CurrentCultureIgnoreCase))
                        {
                            allowDetailFuncIds.Add(node.InnerText);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Fills both sets from the permission details of solution deploySln. Each detail row
        /// grants by scope: FTYPE 1 covers every detail function in its top class, 2 one subsystem,
        /// 3 one subfunction and 4 one detail function. For example, a type 2 row for a subsystem
        /// yields every detail function of every subfunction in that subsystem, as long as the
        /// subsystem shares the row's top class.
        /// </summary>
        private void LoadDetailFunc(Context ctx, HashSet<string> allowDetailFuncIds, HashSet<string> allowSubFuncIds, string deploySln, IDBService dbService)
        {
            // The four table names are fixed strings formatted into the text; only the solution id
            // is passed as a parameter.
            string sql = string.Format(@"select distinct subSys.FTOPCLASSID,subSys.FID as FSubSystemID,a.FSUBFUNCID,b.FDETAILFUNCID
                 from {0} a 
				 inner join {1} b on a.FSUBFUNCID=b.FSUBFUNCID
                 inner join {2} subSys on subSys.FID=a.FSUBSYSTEMID 
                 left  join {3} d on d.FTOPCLASSID=subSys.FTOPCLASSID
                 where d.FID=@SLNID  and (d.FTYPE=1 OR (d.FSUBSYSTEMID=subSys.FID And d.FTYPE=2) 
                 OR (d.FSUBFUNCID=b.FSUBFUNCID And d.FTYPE=3) OR (d.FDETAILFUNCID=b.FDETAILFUNCID And d.FTYPE=4) )
                 ", "T_META_CONSOLESUBFUNC", "T_META_CONSOLEDETAIL", "T_META_SUBSYSTEM", "T_SEC_SITEPERMISSIONDETAIL");
            using (IDataReader reader = dbService.ExecuteReader(ctx, sql, new List<SqlParam>(new SqlParam[] { new SqlParam("@SLNID", KDDbType.AnsiString, deploySln) })))
            {
                while (reader.Read())
                {
                    allowDetailFuncIds.Add(reader["FDETAILFUNCID"].ToString());
                    if (!allowSubFuncIds.Contains(reader["FSUBFUNCID"].ToString()))
                    {
                        allowSubFuncIds.Add(reader["FSUBFUNCID"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Decides visibility from a bit mask stored on the detail row. A null or non-integer value
        /// means visible. Otherwise the context adds two flags: one for org mode (multi or single)
        /// and one for deployment (cloud, standalone or standard). The row is visible only if every
        /// bit of each flag is set in the mask. For example, with flags 1 and 4, a mask of 5 passes
        /// and a mask of 1 fails.
        /// </summary>
        private bool ConsoleDetailVisible(Context ctx, object visible)
        {
            int intVisible = -1;
            if (visible == null)
            {
                return true;
            }
            if (!int.TryParse(visible.ToString(), out intVisible))
            {
                return true;
            }
            HashSet<int> userVisible = new HashSet<int>();
            // 组织模式
            if (ctx.IsMultiOrg)
            {
                userVisible.Add(Convert.ToInt32(BOSEnums.Enum_ConsoleVisible.MultiOrg));
            }
            else
            {
                userVisible.Add(Convert.ToInt32(BOSEnums.Enum_ConsoleVisible.SingleOrg));
            }
            // 部署方式
            if (ctx.DatabaseCategory == Context.DataBaseCategory.CloudBased)
            {
                userVisible.Add(Convert.ToInt32(BOSEnums.Enum_ConsoleVisible.Cloud));
            }
            else if (ctx.DatabaseCategory == Context.DataBaseCategory.Standalone)
            {
                userVisible.Add(Convert.ToInt32(BOSEnums.Enum_ConsoleVisible.StandAlone));
            }
            else
            {
                userVisible.Add(Convert.ToInt32(BOSEnums.Enum_ConsoleVisible.Standard));
            }
            if (userVisible.IsEmpty())
            {
                return true;
            }

            foreach (var value in userVisible)
            {
                // Tests that all bits of value are present in the mask; having only some of them
                // is not enough.
                if ((value & intVisible) != value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lists HTML5 data-view cards from quick view schemes flagged FISH5DATACARD=1 that are
        /// shared (FUSERID -1) or owned by the current user, ordered by FSEQ. Each scheme becomes a
        /// clone of its form's object type record, with Id set to SCM_H5DataViewCard, Name to the
        /// scheme name, DevType to the scheme id and BaseObjectId_Id to the form id. The array has
        /// one slot per scheme row, in query order.
        /// </summary>
        public DynamicObject[] GetHtml5BaseCardList(Context ctx, string mainType)
        {
            var viewService = ServiceFactory.GetViewService(ctx);
            var filterInfo = new OQLFilter();
            string whereStr = "";
            
            string sql = string.Format(@"SELECT DISTINCT T1.FID,T1.FUSERID,T1.FSEQ,T1.FISH5DATACARD,
	T1.FFORMID,T2.FLOCALEID,T2.FNAME 
FROM T_BAS_QuickViewScheme T1
INNER JOIN T_META_OBJECTTYPE TT ON T1.FFORMID = TT.FID
INNER JOIN T_BAS_QuickViewScheme_L T2 ON T1.FID=T2.FID  AND T2.FLOCALEID={0}
WHERE (T1.FUSERID=-1 OR T1.FUSERID={1})  AND T1.FISH5DATACARD=1 {2}
ORDER BY T1.FSEQ", ctx.UserLocale.LCID, ctx.UserId,whereStr);
           
            // A DataSet is used instead of a reader because the rows are read twice: once to build
            // the form filter and once to build the cards.
            var ds = DBUtils.ExecuteDataSet(ctx, sql);
            var table = ds.Tables[0];
            var list = new DynamicObject[table.Rows.Count];

            if (table.Rows.Count > 0)
            {
                // Builds a single OR filter over the form ids. For example, forms A and B give "(
                // FID='A' OR  FID='B' )", so all object types load in one call instead of one call
                // per row.
                string formIdsStr = "(";
                for (int i =0;i <table.Rows.Count;i++)
                {
                    if (i == table.Rows.Count - 1)
                    {
                        formIdsStr += string.Format(" FID='{0}' ", ds.Tables[0].Rows[i]["FFORMID"]);
                    }
                    else
                    {
                        formIdsStr += string.Format(" FID='{0}' OR ", ds.Tables[0].Rows[i]["FFORMID"]);
                    }
                }
                formIdsStr +=")";
                filterInfo = new OQLFilter();
                filterInfo.Add(new OQLFilterHeadEntityItem { FilterString = formIdsStr });

                // The loaded records are not matched to rows by position; each row looks up its
                // form by id through GetFormObjByFormId.
                var formInfos = viewService.Load(ctx, "BOS_ObjectType", null, filterInfo);
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    DynamicObject formInfo = GetFormObjByFormId(formInfos, Convert.ToString(table.Rows[i]["FFORMID"]));
                    // The form's object type record serves as a template; its identity fields are
                    // then replaced with the card form id and the scheme's values.
                    var dataViewCard = (OrmUtils.Clone(formInfo, false,true)) as DynamicObject;
                    dataViewCard["Id"] = "SCM_H5DataViewCard";
                    dataViewCard["Name"] = table.Rows[i]["FNAME"];
                    dataViewCard["DevType"] = table.Rows[i]["FID"];
                    dataViewCard["BaseObjectId_Id"] = table.Rows[i]["FFORMID"];
                    list[i] = dataViewCard;
                }
            }

            return list;
        }

        /// <summary>
        /// Linear search that returns the first object whose Id text equals formId's text. Returns
        /// null when formId is null, the array is empty or nothing matches.
        /// </summary>
        private DynamicObject GetFormObjByFormId(DynamicObject[] dataViewGroupList, object formId)
        {
            DynamicObject returnFormInfo = null;
            if (formId != null && dataViewGroupList.Length > 0)
            {
                foreach (var dataViewGroup in dataViewGroupList)
                {
                    if ((dataViewGroup["Id"]).ToString() == formId.ToString())
                    {
                        returnFormInfo = dataViewGroup;
                        break;
                    }
                }
            }

            return returnFormInfo;
        }

        /// <summary>
        /// Lists object types whose base object is SCM_H5BaseDForm, keeping only those for which
        /// the user passes a function permission check with the same permission item id used for
        /// warning schemes. A null or empty load result is returned as it is.
        /// </summary>
        public DynamicObject[] GetH5DFormList(Context ctx, string mainType)
        {
            var viewService = ServiceFactory.GetViewService(ctx);
            var filterInfo = new OQLFilter();
            string whereStr = "";

            string objSql = string.Format(" FBASEOBJECTID = 'SCM_H5BaseDForm' {0} ", whereStr);
            filterInfo = new OQLFilter();
            filterInfo.Add(new OQLFilterHeadEntityItem { FilterString = objSql });
            DynamicObject[] listmt = viewService.Load(ctx, "BOS_ObjectType", null, filterInfo);

            if (ObjectUtils.IsNullOrEmpty(listmt) || (listmt as IEnumerable<DynamicObject>).Count() == 0)
            {
                return listmt;
            }
            List<DynamicObject> list = listmt.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                string objId = Convert.ToString(list[i]["Id"]);
                //单据显示列表需要控制单据权限
                if (!IsHavePermission(ctx, objId, "6e44119a58cb4a8e86f6c385e14a17ad"))
                {
                    // After removing item i, the next item shifts into slot i, so i is stepped
                    // back so that item is checked too.
                    list.Remove(list[i]);
                    i--;
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Lists warning schemes that are shared (FUSERID -1) or owned by the current user. Each
        /// scheme is joined to its warning object, which supplies the filter form and the
        /// permission object. A permitted scheme becomes a card cloned from its filter form's
        /// object type, with Id SCM_GZTWarnCard, the scheme name, the scheme id as DevType and the
        /// form id as BaseObjectId_Id. Each card is stored at its row's index.
        /// </summary>
        public DynamicObject[] GetH5WarnList(Context ctx, string mainType)
        {
            var viewService = ServiceFactory.GetViewService(ctx);
            var filterInfo = new OQLFilter();
            string whereStr = "";
           
            string sql = string.Format(@"SELECT DISTINCT T1.FID,T1.FUSERID,TW.FFILTERFORMID AS FFORMID,T2.FLOCALEID,T2.FNAME,TW.FPERMISSIONOBJID 
FROM T_SCM_WARNSCHEME T1 
INNER JOIN T_SCM_WARNOBJECT TW ON T1.FWARNOBJECTID = TW.FID 
INNER JOIN T_META_OBJECTTYPE TT ON TW.FFILTERFORMID = TT.FID
INNER JOIN T_SCM_WARNSCHEME_L T2 ON T1.FID=T2.FID  AND T2.FLOCALEID={0}
WHERE (T1.FUSERID=-1 OR T1.FUSERID={1})  {2}
", ctx.UserLocale.LCID, ctx.UserId, whereStr);

            var ds = DBUtils.ExecuteDataSet(ctx, sql);
            var table = ds.Tables[0];
            var list = new DynamicObject[table.Rows.Count];

            if (table.Rows.Count > 0)
            {
                // Same single OR filter over form ids as in GetHtml5BaseCardList, here built from
                // each warning object's filter form.
                string formIdsStr = "(";
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (i == table.Rows.Count - 1)
                    {
                        formIdsStr += string.Format(" FID='{0}' ", ds.Tables[0].Rows[i]["FFORMID"]);
                    }
                    else
                    {
                        formIdsStr += string.Format(" FID='{0}' OR ", ds.Tables[0].Rows[i]["FFORMID"]);
                    }
                }
                formIdsStr += ")";
                filterInfo = new OQLFilter();
                filterInfo.Add(new OQLFilterHeadEntityItem { FilterString = formIdsStr });

                var formInfos = viewService.Load(ctx, "BOS_ObjectType", null, filterInfo);
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string formId = Convert.ToString(table.Rows[i]["FFORMID"]);
                    string objId = Convert.ToString(table.Rows[i]["FPERMISSIONOBJID"]);
                    //业务预警列表需要控制单据权限
                    //增加预警对象权限，如果账套中增加了业务对象，那可能需要到基础资料的预警方案中去重保存一次
                    if (IsHavePermission(ctx,objId, "6e44119a58cb4a8e86f6c385e14a17ad"))
                    {
                        DynamicObject formInfo = GetFormObjByFormId(formInfos, Convert.ToString(table.Rows[i]["FFORMID"]));
                        var dataViewCard = (OrmUtils.Clone(formInfo, false,true)) as DynamicObject;
                        dataViewCard["Id"] = "SCM_GZTWarnCard";
                        dataViewCard["Name"] = table.Rows[i]["FNAME"];
                        dataViewCard["DevType"] = table.Rows[i]["FID"];
                        dataViewCard["BaseObjectId_Id"] =formId;
                        list[i] = dataViewCard;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 是否拥有单据业务对象权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="permissionObjId"></param>
        /// <param name="permissionItemId"></param>
        /// <returns></returns>
        private bool IsHavePermission(Context ctx, string permissionObjId, string permissionItemId)
        {
            // Runs a function permission check for the given business object id and permission
            // item, and returns only the result's Passed flag.
            var permissionService = Kingdee.BOS.App.ServiceHelper.GetService<IPermissionService>();
            var result = permissionService.FuncPermissionAuth(ctx, new Kingdee.BOS.Core.Permission.BusinessObject { Id = permissionObjId }, permissionItemId);

            return result.Passed;
        }

        /// <summary>
        /// Returns each warning field's key, localised name and default flag for the entries whose
        /// FID equals schemeId. The left join with ISNULL keeps fields that have no name row for
        /// the user's locale, and gives them a single space as their name. schemeId is a long and
        /// is formatted straight into the text.
        /// </summary>
        public DynamicObjectCollection GetWarnFields(Context ctx, long schemeId)
        {
            string sql = string.Format(@"SELECT T1.FWARNFIELDKEY,ISNULL(T2.FWARNFIELDNAME , ' ') FWARNFIELDNAME ,T1.FISDEFAULTFIELD
FROM  T_SCM_WARNOBJECTENTRY T1
LEFT JOIN T_SCM_WARNOBJECTENTRY_L T2 ON T1.FENTRYID = T2.FENTRYID AND T2.FLOCALEID = {0}
WHERE T1.FID = {1} ", ctx.UserLocale.LCID, schemeId);

            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }
    }
}
