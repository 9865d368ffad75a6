// AppServiceContext members the MRP model (079) calls: the MFG common service, data-access call forms, the material stock
// dimension (120's base-data helper), the form user parameter and the reserve-link option the reserve service reads;
// for 078: aux. property value names and the form data model its adjustments fill.
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts;
using static IxbeNo.Core.BD.Enums;

namespace IxbeNo.MFG.App
{
    public static partial class AppServiceContext
    {
        public static ICommonService CommonService { get { return GetMFGService<ICommonService>(); } }

        public static partial class DbUtils
        {
            public static int Execute(Context ctx, string strSQL)
            {
                return DBUtils.Execute(ctx, strSQL);
            }

            /// <summary>The statement with its parameters, waiting at most timeout seconds.</summary>
            public static int Execute(Context ctx, string strSQL, List<SqlParam> paramList, int timeout)
            {
                return DBUtils.ExecuteWithTime(ctx, strSQL, paramList, timeout);
            }

            public static int ExecuteBatch(Context ctx, List<string> sqlList)
            {
                return DBUtils.ExecuteBatch(ctx, sqlList);
            }

            /// <summary>Each statement (key) with its parameters (value), in order, in one transaction.</summary>
            public static int ExecuteBatch(Context ctx, List<KeyValuePair<string, List<SqlParam>>> sqlList)
            {
                return sqlList == null ? 0 : DBUtils.ExecuteBatch(ctx, sqlList.Select(p => new SqlObject(p.Key, p.Value ?? new List<SqlParam>())).ToList());
            }

            /// <summary>The rows of the DataTable into the table its TableName names.</summary>
            public static void BulkInserts(Context ctx, System.Data.DataTable table)
            {
                DBUtils.BulkInserts(ctx, table);
            }

            /// <summary>The DELETE statement of the table's rows that the condition (" WHERE ...", may name the table) picks.</summary>
            public static string GetDeleteBigDataSql(Context ctx, string tableName, string whereSql)
            {
                return string.Format("DELETE FROM {0} {1}", tableName, whereSql ?? string.Empty);
            }

            /// <summary>Drops the work tables (their rows go with them).</summary>
            public static void TruncateAndDropTmpTbl(Context ctx, IList<string> tableNames)
            {
                if (tableNames == null)
                {
                    return;
                }
                foreach (string tableName in tableNames.Where(t => !string.IsNullOrWhiteSpace(t)).Distinct())
                {
                    DBUtils.DropSessionTemplateTable(ctx, tableName);
                }
            }
        }

        public static partial class Utils
        {
            /// <summary>
            /// The in-memory rows of a reserve query work table (FFormId, FInterId, FEntryId: the bill rows whose reserve links are
            /// looked up), named as the table so DBUtils.BulkInserts writes them into it.
            /// </summary>
            public static System.Data.DataTable CreateReserveMemTable(string tableName)
            {
                System.Data.DataTable table = new System.Data.DataTable(tableName);
                table.Columns.Add("FFormId", typeof(string));
                table.Columns.Add("FInterId", typeof(string));
                table.Columns.Add("FEntryId", typeof(string));
                return table;
            }
        }

        public static partial class ENGService
        {
            public static IxbeNo.MFG.Contracts.ENG.IBOGaldeRo BOGaldeRo { get { return GetMFGService<IxbeNo.MFG.Contracts.ENG.IBOGaldeRo>(); } }
        }

        /// <summary>Planning services.</summary>
        public static class PLNService
        {
            public static IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService ReserveLinkService { get { return GetMFGService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(); } }
        }

        /// <summary>Base data: the material's stock dimensions (120 MaterialServiceHelper).</summary>
        public static class MaterialService
        {
            public static bool GetMtrlStockInvpty(Context ctx, long materialId, Enu_MtrlInvpty invpty, Enu_MtrlInvptyEnableType enableType)
            {
                return IxbeNo.BD.ServiceHelper.MaterialServiceHelper.GetMtrlStockInvpty(ctx, materialId, invpty, enableType);
            }
        }

        /// <summary>Base data: auxiliary properties (flex values, T_BD_FLEXSITEMDETAILV, one column "FF" + property id).</summary>
        public static class AuxService
        {
            /// <summary>The values ("FF&lt;id&gt;=value", by property id) the aux. property set holds for the given (plan-affecting) properties.</summary>
            public static List<string> GetAuxKeysByAuxPropId(Context ctx, long auxPropId, IEnumerable<long> planAuxPropIds)
            {
                List<string> keys = new List<string>();
                if (auxPropId == 0 || planAuxPropIds == null)
                {
                    return keys;
                }
                Dictionary<string, string> values = ReadAuxValues(ctx, auxPropId);
                if (values.Count == 0)
                {
                    return keys;
                }
                foreach (long id in planAuxPropIds.Distinct().OrderBy(i => i))
                {
                    string column = "FF" + id;
                    string value;
                    values.TryGetValue(column, out value);
                    keys.Add(column + "=" + (value ?? string.Empty));
                }
                return keys;
            }

            /// <summary>
            /// The display name of the aux. property value auxPropId over the given properties (T_BD_FLEXAUXPROPERTY ids, in id
            /// order): per property the name of its value — assistant data (value type 1) its text in the login language, base
            /// data (value type 0) the name of the record of its value source form, other values as stored — the non-blank ones
            /// joined by "/" (the joiner of 121's aux. property display text; chosen without evidence). Empty when there is none.
            /// </summary>
            public static string GetAuxName(Context ctx, long auxPropId, IEnumerable<long> auxPropertyIds)
            {
                if (auxPropId == 0 || auxPropertyIds == null)
                {
                    return string.Empty;
                }
                Dictionary<string, string> values = ReadAuxValues(ctx, auxPropId);
                List<string> names = new List<string>();
                foreach (long id in auxPropertyIds.Distinct().OrderBy(i => i))
                {
                    string value;
                    if (!values.TryGetValue("FF" + id, out value) || string.IsNullOrWhiteSpace(value) || value == "0")
                    {
                        continue;
                    }
                    DynamicObjectCollection props = DbUtils.ExecuteDynamicObject(ctx, "SELECT FVALUETYPE, FVALUESOURCE FROM T_BD_FLEXAUXPROPERTY WHERE FID = @FID",
                        new SqlParam("@FID", KDDbType.Int64, id));
                    string valueType = props.Count == 0 ? string.Empty : System.Convert.ToString(props[0]["FVALUETYPE"]).Trim();
                    string name = value;
                    if (valueType == "1")
                    {
                        name = DbUtils.ExecuteScalar<string>(ctx, "SELECT FDATAVALUE FROM T_BAS_ASSISTANTDATAENTRY_L WHERE FENTRYID = @Id AND FLOCALEID = @LocaleId", value,
                            new SqlParam("@Id", KDDbType.String, value), new SqlParam("@LocaleId", KDDbType.Int32, ctx.LogLocale.LCID));
                    }
                    else if (valueType == "0")
                    {
                        name = GetBaseDataName(ctx, System.Convert.ToString(props[0]["FVALUESOURCE"]).Trim(), value) ?? value;
                    }
                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        names.Add(name.Trim());
                    }
                }
                return string.Join("/", names);
            }

            /// <summary>The name of the record id of the base data form formId (its name field, in the login language when multi-language); null when not found.</summary>
            private static string GetBaseDataName(Context ctx, string formId, string id)
            {
                FormMetadata meta = string.IsNullOrWhiteSpace(formId) ? null : MetadataService.Load(ctx, formId, true) as FormMetadata;
                if (meta == null)
                {
                    return null;
                }
                string nameKey = meta.BusinessInfo.GetForm().NameFieldKey;
                Kingdee.BOS.Core.Metadata.FieldElement.Field field = string.IsNullOrWhiteSpace(nameKey) ? null : meta.BusinessInfo.GetField(nameKey);
                Kingdee.BOS.Core.Metadata.EntityElement.Entity head = meta.BusinessInfo.GetEntity(0);
                if (field == null || head == null || string.IsNullOrWhiteSpace(head.TableName) || string.IsNullOrWhiteSpace(head.EntryPkFieldName))
                {
                    return null;
                }
                bool multiLang = field is Kingdee.BOS.Core.Metadata.FieldElement.MultiLangTextField;
                string sql = string.Format("SELECT {0} FROM {1} WHERE {2} = @Id{3}", field.FieldName, multiLang ? head.TableName + "_L" : head.TableName,
                    head.EntryPkFieldName, multiLang ? " AND FLOCALEID = @LocaleId" : string.Empty);
                return DbUtils.ExecuteScalar<string>(ctx, sql, null, new SqlParam("@Id", KDDbType.Int64, System.Convert.ToInt64(id)),
                    new SqlParam("@LocaleId", KDDbType.Int32, ctx.LogLocale.LCID));
            }

            /// <summary>The columns of the aux. property value's row of T_BD_FLEXSITEMDETAILV (trimmed text, by column name).</summary>
            private static Dictionary<string, string> ReadAuxValues(Context ctx, long auxPropId)
            {
                Dictionary<string, string> values = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
                using (System.Data.IDataReader reader = DbUtils.ExecuteReader(ctx, "SELECT * FROM T_BD_FLEXSITEMDETAILV WHERE FID = @FID",
                    new List<SqlParam> { new SqlParam("@FID", KDDbType.Int64, auxPropId) }))
                {
                    if (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            values[reader.GetName(i)] = System.Convert.ToString(reader.GetValue(i)).Trim();
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// A form data model (106's, as 098's DynamicFormModelProxy) of the business info holding billData, with the default
        /// value calculator; action, when given, runs on it before it is returned.
        /// </summary>
        public static AbstractDynamicFormModel CreateDynamicFormModel(Context ctx, BusinessInfo businessInfo, DynamicObject billData, System.Action<AbstractDynamicFormModel> action = null)
        {
            AbstractDynamicFormModel model = MFGBaseDataHelperUtil.CreateBillModelProxy(ctx, businessInfo, billData);
            if (action != null)
            {
                action(model);
            }
            return model;
        }

        /// <summary>Form parameters.</summary>
        public static class ParagaldeRo
        {
            /// <summary>The current user's parameter of the form (its parameter form paramFormId); null when there is none.</summary>
            public static DynamicObject TryGetUserParam(Context ctx, string formId, string paramFormId)
            {
                FormMetadata meta = MetadataService.Load(ctx, paramFormId, true) as FormMetadata;
                if (meta == null)
                {
                    return null;
                }
                return GetService<IUserParameterService>().Load(ctx, meta.BusinessInfo, ctx.UserId, formId);
            }
        }

        /// <summary>
        /// The option the reserve service's MRP reserve-data reads take (078 ReserveLinkService.ParentDemandQty.cs GetAccurateReserveData):
        /// the reserve-link rows by demand bill row ("demand"), by source bill row + BOM entry ("dicSrcBEntryNoDForm", also read as
        /// "srcBomentry": the same key), by source bill row + material master ("dicSrcMMIdNoDForm"), by the supply bill row of
        /// an entry ("supply"; ReserveLinkService.GetOrCreateLinks.cs looks a demand's parent bill up there) and by source bill row + supply
        /// bill row ("srcSupply"), with isUseAllReserveLink set.
        /// </summary>
        public static OperateOption CreateReserveOption(List<DynamicObject> reserveLinks)
        {
            Dictionary<string, List<DynamicObject>> demand = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, List<DynamicObject>> bySrcBomEntry = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, List<DynamicObject>> bySrcMaterial = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, List<DynamicObject>> supply = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, List<DynamicObject>> bySrcSupply = new Dictionary<string, List<DynamicObject>>();
            foreach (DynamicObject link in reserveLinks ?? new List<DynamicObject>())
            {
                Add(demand, MFGFormBusinessUtil.GetBillPkKey(Text(link, "DemandFormID_Id"), Text(link, "DemandInterID"), Text(link, "DemandEntryID")), link);
                string srcKey = Text(link, "SrcFormID_Id");
                if (!string.IsNullOrWhiteSpace(srcKey))
                {
                    srcKey = MFGFormBusinessUtil.GetBillPkKey(srcKey, Text(link, "SrcInterID"), Text(link, "SrcEntryID"));
                }
                DynamicObjectCollection entries = link.DynamicObjectType.Properties.ContainsKey("Entity") ? link["Entity"] as DynamicObjectCollection : null;
                foreach (DynamicObject entry in (IEnumerable<DynamicObject>)entries ?? new DynamicObject[0])
                {
                    string supplyForm = Text(entry, "SupplyFormID_Id");
                    if (string.IsNullOrWhiteSpace(supplyForm))
                    {
                        continue;
                    }
                    string supplyKey = MFGFormBusinessUtil.GetBillPkKey(supplyForm, Text(entry, "SupplyInterID"), Text(entry, "SupplyEntryID"));
                    AddOnce(supply, supplyKey, link);
                    if (!string.IsNullOrWhiteSpace(srcKey))
                    {
                        AddOnce(bySrcSupply, srcKey + "#" + supplyKey, link);
                    }
                }
                if (string.IsNullOrWhiteSpace(srcKey))
                {
                    continue;
                }
                Add(bySrcBomEntry, srcKey + "#" + Text(link, "BomEntryId"), link);
                DynamicObject material = link.DynamicObjectType.Properties.ContainsKey("Material") ? link["Material"] as DynamicObject : null;
                if (material != null && material.DynamicObjectType.Properties.ContainsKey("msterID"))
                {
                    Add(bySrcMaterial, srcKey + "#" + Text(material, "msterID"), link);
                }
            }
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("isUseAllReserveLink", true);
            option.SetVariableValue("demand", demand);
            option.SetVariableValue("dicSrcBEntryNoDForm", bySrcBomEntry);
            option.SetVariableValue("dicSrcMMIdNoDForm", bySrcMaterial);
            option.SetVariableValue("srcBomentry", bySrcBomEntry);
            option.SetVariableValue("supply", supply);
            option.SetVariableValue("srcSupply", bySrcSupply);
            return option;
        }

        /// <summary>The tables of the metadata's entities with their split tables ("{table}_{suffix}").</summary>
        public static List<string> GetMetadataTableNames(FormMetadata meta)
        {
            List<string> tables = new List<string>();
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in meta.BusinessInfo.Entrys)
            {
                if (string.IsNullOrWhiteSpace(entity.TableName))
                {
                    continue;
                }
                tables.Add(entity.TableName);
                tables.AddRange(entity.SplitTables.Select(t => string.Format("{0}_{1}", entity.TableName, t.Suffix)));
            }
            return tables.Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Creates the tables of a copy of a form's metadata whose table names were changed (the run's own tables):
        /// each one empty and shaped as the form's own table of the same entity; tables that exist are left as they are.
        /// </summary>
        public static void CreatFormMetadataTable(Context ctx, FormMetadata meta)
        {
            FormMetadata form = AppMetadataContext.LoadWithNoVerCheck(ctx, meta.Id);
            Dictionary<string, string> original = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in form.BusinessInfo.Entrys)
            {
                original[entity.Key] = entity.TableName;
            }
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in meta.BusinessInfo.Entrys)
            {
                string source;
                if (string.IsNullOrWhiteSpace(entity.TableName) || !original.TryGetValue(entity.Key, out source)
                    || string.IsNullOrWhiteSpace(source) || string.Equals(source, entity.TableName, System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                CreateTableLike(ctx, entity.TableName, source);
                foreach (var split in entity.SplitTables)
                {
                    CreateTableLike(ctx, string.Format("{0}_{1}", entity.TableName, split.Suffix), string.Format("{0}_{1}", source, split.Suffix));
                }
            }
        }

        /// <summary>A copy of the form's metadata whose entity tables carry the suffix, with those tables created.</summary>
        public static FormMetadata CreateMetaDataWithDynamicTable(Context ctx, string formId, string tableSuffix)
        {
            FormMetadata meta = (FormMetadata)Kingdee.BOS.Util.ObjectUtils.CreateCopy(AppMetadataContext.LoadWithNoVerCheck(ctx, formId));
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in meta.BusinessInfo.Entrys)
            {
                if (!string.IsNullOrWhiteSpace(entity.TableName))
                {
                    entity.TableName = entity.TableName + tableSuffix;
                }
            }
            meta.BusinessInfo.GetDynamicObjectType(true);
            CreatFormMetadataTable(ctx, meta);
            return meta;
        }

        private static void CreateTableLike(Context ctx, string table, string source)
        {
            if (DBUtils.IsExistTable(ctx, table) || !DBUtils.IsExistTable(ctx, source))
            {
                return;
            }
            DBUtils.Execute(ctx, string.Format("CREATE TABLE {0} (LIKE {1} INCLUDING DEFAULTS)", table, source));
        }

        private static string Text(DynamicObject obj, string property)
        {
            return obj.DynamicObjectType.Properties.ContainsKey(property) ? System.Convert.ToString(obj[property]) : string.Empty;
        }

        /// <summary>As Add, a link listed once under a key (several of its entries may name the same supply row).</summary>
        private static void AddOnce(Dictionary<string, List<DynamicObject>> dic, string key, DynamicObject row)
        {
            List<DynamicObject> rows;
            if (!dic.TryGetValue(key, out rows) || !rows.Contains(row))
            {
                Add(dic, key, row);
            }
        }

        private static void Add(Dictionary<string, List<DynamicObject>> dic, string key, DynamicObject row)
        {
            List<DynamicObject> rows;
            if (!dic.TryGetValue(key, out rows))
            {
                dic[key] = rows = new List<DynamicObject>();
            }
            rows.Add(row);
        }
    }
}
