/*
 * Loads the attachment records linked to a printed bill, either at bill-head level or at the level
 * of one entry row, and turns them into flat print rows. GetQueryData reads the entity key after
 * the dot in the data source id and chooses the head or entry path. Both paths build select
 * columns with GetLoadSelectItems and a sort clause with GetOrderByCaluse, then call
 * PrintServiceHelper.LoadAttachment. Image files then get their bytes from the provider's image
 * cache, and RebuildEntityData copies each row into a new type whose property names have '.'
 * replaced by '_', resolving base-data sub-values and formatting them. The BOS_Attachment metadata
 * is loaded lazily once and shared by AttachmentInfo and AttachmentLayout.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 附件数据提供器
    /// </summary>
    internal class AttachmentDataSource : AbstractDataSource
    {
        /// <summary>
        /// 忽略大小写的文件后缀名比较器
        /// </summary>
        [Serializable]
        public class IngoreCaseComparer : IEqualityComparer<string>
        {
            /// <summary>
            /// Ordinal comparison that ignores case, so an extension such as ".PNG" or ".Jpg"
            /// matches the lower-case entries in imageSuffix.
            /// </summary>
            public bool Equals(string x, string y)
            {
                return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Hashes the upper-invariant form so strings that differ only in case hash alike, as
            /// Equals requires; null hashes to 0.
            /// </summary>
            public int GetHashCode(string obj)
            {
                if (obj == null)
                    return 0;
                return obj.ToUpperInvariant().GetHashCode();
            }
        }
        
        /// <summary>
        /// Fallback sort used by both load paths when GetOrderByCaluse returns an empty string.
        /// </summary>
        private const string DefaultOrderBy = "FCREATETIME ASC";
        /// <summary>
        /// Attachment record properties the code reads directly: FInterID orders merged prints by
        /// bill id, FextName decides whether a file is an image, FFileId is the image cache key,
        /// FFileStorage value "0" excludes a row from download, and FAttaChment receives the image
        /// bytes.
        /// </summary>
        private const string InterID = "FInterID";
        private const string FextName = "FextName";
        private const string FFileId = "FFileId";
        private const string FFileStorage = "FFileStorage";
        private const string FAttaChment = "FAttaChment";

        /// <summary>
        /// 标记是否已经加载Attachment元数据
        /// </summary>
        private bool loadMetaData = false;
        /// <summary>
        /// Attachment的元数据对象
        /// </summary>
        private FormMetadata attachMetadata = null;
        /// <summary>
        /// 需要重载的图片的Id列表
        /// </summary>
        private HashSet<string> NeedLoadPicIds = null;

        /// <summary>
        /// BOS支持的图片后缀名
        /// </summary>
        private string[] imageSuffix = new[] { ".png", ".jpg", ".jpeg", ".bmp" };

        /// <summary>
        /// Keeps the print data source definition and the provider; every later member reads
        /// Provider.Context, Provider.FormMetadata or DataSource settings through these.
        /// </summary>
        public AttachmentDataSource(R1PrintDataSource dataSource, BaseDataProvider dataProvider)
        {
            this.DataSource = dataSource;
            this.Provider = dataProvider;
        }

        /// <summary>
        /// 附件属性的元数据定义BusinessInfo
        /// </summary>
        private BusinessInfo AttachmentInfo
        {
            get
            {
                // The flag is set even when the lookup returns null, so missing metadata is not
                // looked up again and the property keeps returning null; AttachmentLayout shares
                // the same flag and cached object.
                if (!loadMetaData)
                {
                    attachMetadata = FormMetaDataCache.GetCachedFormMetaData(Provider.Context, "BOS_Attachment");
                    loadMetaData = true;
                }
                return attachMetadata == null ? null : attachMetadata.BusinessInfo;
            }
        }

        /// <summary>
        /// 附件属性的元数据定义LayoutInof
        /// </summary>
        private LayoutInfo AttachmentLayout
        {
            get
            {
                if (!loadMetaData)
                {
                    attachMetadata = FormMetaDataCache.GetCachedFormMetaData(Provider.Context, "BOS_Attachment");
                    loadMetaData = true;
                }
                // Only the first layout is used; null metadata or a null LayoutInfos gives null,
                // which makes FormatByFieldAppearance return values unformatted.
                return attachMetadata != null && attachMetadata.LayoutInfos != null && attachMetadata.LayoutInfos[0] != null ? attachMetadata.LayoutInfos[0] : null;
            }
        }

        /// <summary>
        /// 图片缓存集合
        /// </summary>
        private ConcurrentDictionary<string, byte[]> ImageCacheDictionary
        {
            get
            {
                // Without a provider cache a new empty dictionary is returned on every access, so
                // lookups in DownloadImgFromFileServer find nothing and no image bytes are
                // written.
                if (this.Provider.imageCacheDictionary == null) return new ConcurrentDictionary<string, byte[]>();
                else return Provider.imageCacheDictionary;
            }
        }

        /// <summary>
        /// 获取查询数据
        /// </summary>
        /// <param name="arrBillId">单据ID数组</param>
        /// <returns></returns>
        public override DynamicObjectCollection GetQueryData(string arrBillId)
        {
            //支持头表和表体数据源
            if (Provider.FormMetadata == null || Provider.FormMetadata.BusinessInfo == null)
                return null;

            // Any missing metadata, parameter, dot or entity ends the query with null rather than
            // an empty collection.
            var info = Provider.FormMetadata.BusinessInfo;
            // The parameter's Value is the bill id on the head path and the entry row id on the
            // entry path.
            var param = DataSource.GetAssociateParameter();
            if (param == null)
                return null;

            // The id is expected as "prefix.entityKey"; the text after the first dot names the
            // entity, e.g. "x.FEntity" gives "FEntity".
            string dataSourceId = DataSource.DataSourceId;
            int index = dataSourceId.IndexOf('.');
            if (index == -1)
                return null;

            string entryKey = dataSourceId.Substring(index + 1);
            var entity = info.GetEntity(entryKey);
            if (entity == null)
                return null;

            DynamicObjectCollection data = null;

            // Head and sub-head entities use the bill id list; entry entities use the entry row
            // id; any other entity type leaves data null, which both following steps pass through
            // as null.
            if (entity is HeadEntity || entity is SubHeadEntity)
            {
                data = GetAttachDataInBillHead(info, param.Value, arrBillId);
            }
            else if (entity is EntryEntity)
            {
                data = GetAttachDataInEntity(info, param.Value, entity);
            }
            //获取附件中类型为图片并且有附件ID存着图片FileId,从FileServer中下载图片,并放在Attachment的附件字段中
            DownloadImgFromFileServer(data);
            // Image bytes are placed on the loaded rows before rebuilding, because the rebuilt
            // rows are new objects that only copy the configured fields, so FAttaChment bytes
            // reach the print only if it is one of them.
            data = RebuildEntityData(data);

            return data;
        }

        /// <summary>
        /// 获取所有列的查询属性字符串列表
        /// </summary>
        /// <returns></returns>
        private List<SelectorItemInfo> GetLoadSelectItems()
        {
            // Fields must be a List<string>; any other type, or no attachment metadata, returns
            // null, which makes both load paths return null.
            var items = DataSource.Fields as List<string>;
            if (items == null || AttachmentInfo == null)
                return null;

            var result = new List<SelectorItemInfo>();
            Dictionary<string, List<string>> baseDataFields = new Dictionary<string, List<string>>();

            int splitIndex;
            string entityKey;
            string fieldKey;
            // A key without a dot is a plain attachment property; a dotted key is grouped under
            // its base-data field, e.g. "FCreatorId.FName" adds "FName" to
            // baseDataFields["FCreatorId"].
            foreach (var item in items)
            {
                splitIndex = item.IndexOf('.');
                if (splitIndex == -1)
                {
                    RegistSelectItem(result, new SelectorItemInfo(item));
                    continue;
                }

                entityKey = item.Substring(0, splitIndex);
                fieldKey = item.Substring(splitIndex + 1);
                if (!baseDataFields.ContainsKey(entityKey))
                {
                    baseDataFields[entityKey] = new List<string>();
                }
                baseDataFields[entityKey].Add(fieldKey);
            }

            BaseDataField basedataField;
            List<string> subFields;
            FormMetadata subMetadata;
            BusinessInfo subInfo;
            SelectorBDItemInfo bdSelectItem;
            foreach (var keyValue in baseDataFields)
            {
                if (keyValue.Value == null || keyValue.Value.Count == 0)
                {
                    continue;
                }

                // Keys that are not base-data fields, or lack a lookup object or property name,
                // are skipped without error.
                basedataField = AttachmentInfo.GetField(keyValue.Key) as BaseDataField;
                if (basedataField == null || basedataField.LookUpObject == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(basedataField.PropertyName))
                {
                    continue;
                }

                subFields = keyValue.Value;
                // The lookup's name and number fields are always added, e.g. ["FPhone"] becomes
                // ["FPhone", nameKey, numberKey], so the referenced object carries them.
                if (basedataField.NameProperty != null && !subFields.Contains(basedataField.NameProperty.Key))
                    subFields.Add(basedataField.NameProperty.Key);
                if (basedataField.NumberProperty != null && !subFields.Contains(basedataField.NumberProperty.Key))
                    subFields.Add(basedataField.NumberProperty.Key);

                // The referenced form's business info is narrowed to the listed sub-fields, and
                // its object type becomes the reference type, so the loaded reference object holds
                // only those properties.
                subMetadata = FormMetaDataCache.GetCachedFormMetaData(Provider.Context, basedataField.LookUpObject.FormId);
                subInfo = subMetadata.BusinessInfo.GetSubBusinessInfo(subFields);
                bdSelectItem = new SelectorBDItemInfo(basedataField.Key);
                bdSelectItem.RefDynamicObjectType = subInfo.GetDynamicObjectType();
                RegistSelectItem(result, bdSelectItem);
            }

            // Primary key and the fixed columns are registered last; because RegistSelectItem
            // drops duplicates, columns the user already listed are not added twice.
            RegistSelectItem(result, new SelectorItemInfo(this.AttachmentInfo.GetForm().PkFieldName));
            RegistSelectItem(result, new SelectorItemInfo(InterID));
            RegistSelectItem(result, new SelectorItemInfo(FextName));
            RegistSelectItem(result, new SelectorItemInfo(FFileId));
            RegistSelectItem(result, new SelectorItemInfo(FFileStorage));
            return result;
        }

        /// <summary>
        /// 注册需要读取的列名属性
        /// 属性列表中，SelectorItemInfoCompararer的Equals是忽略大小写的
        /// </summary>
        /// <param name="selectItems">列名属性列表</param>
        /// <param name="selectItem">要注册的列名属性</param>
        private void RegistSelectItem(List<SelectorItemInfo> selectItems, SelectorItemInfo selectItemInfo)
        {
            // Duplicates are detected by property name ignoring case; the first registration is
            // kept and later ones are dropped.
            if (selectItems.Exists(x => StringUtils.EqualsIgnoreCase(x.PropertyName, selectItemInfo.PropertyName)))
                return;
            selectItems.Add(selectItemInfo);
        }

        /// <summary>
        /// 单据头级数据源取值逻辑
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="paramBillId"></param>
        /// <param name="billIds"></param>
        private DynamicObjectCollection GetAttachDataInBillHead(BusinessInfo businessInfo, object paramBillId, string billIds)
        {
            // Head path: loads attachments of one bill, or of every bill in a merged print.
            var selectorItems = GetLoadSelectItems();
            if (selectorItems == null || selectorItems.Count == 0)
            {
                return null;
            }

            var keys = new List<AttachmentKey>();
            string[] arr = null;


            // A single print uses one key for the parameter's bill id, with entry id "-1" and a
            // blank entry key instead of a real entry row.
            if (!Provider.IsMergedPrint)
            {
                keys.Add(new AttachmentKey
                {
                    FilterMode = AttachFilterMode.EqualKey,
                    BillInterID = ObjectUtils.Object2String(paramBillId),
                    BillType = businessInfo.GetForm().Id,
                    EntryInterID = "-1",
                    EntryKey = " "
                });
            }
            else
            {
                // A merged print takes a comma list with blanks dropped, e.g. "101,,102" gives
                // ["101","102"] and one key per id; arr is kept for the re-sort below.
                var ids = billIds.Split(',');
                arr = ids.Where(x => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x)).ToArray();
                foreach (var id in arr)
                {
                    keys.Add(new AttachmentKey
                    {
                        FilterMode = AttachFilterMode.EqualKey,
                        BillInterID = ObjectUtils.Object2String(id),
                        BillType = businessInfo.GetForm().Id,
                        EntryInterID = "-1",
                        EntryKey = " "
                    });
                }
            }


            // A user sort clause wins; an empty one falls back to DefaultOrderBy.
            var orderByString = GetOrderByCaluse();
            var parameter = new QueryBuilderParemeter
            {
                BusinessInfo = AttachmentInfo,
                FilterClauseWihtKey = DataSource.FilterString,
                SelectItems = selectorItems,
                OrderByClauseWihtKey = ObjectUtils.IsNullOrEmptyOrWhiteSpace(orderByString) ? DefaultOrderBy : orderByString
            };

            // Grouping is applied only when there is more than one row and both GroupBy and
            // GroupFields are non-empty.
            var objCollection = PrintServiceHelper.LoadAttachment(Provider.Context, businessInfo, keys, parameter);
            if (objCollection != null && (objCollection as DynamicObjectCollection).Count > 1 && DataSource.GroupBy.Count > 0 && DataSource.GroupFields.Count > 0)
            {
                objCollection = Provider.GroupData(DataSource, objCollection);
            }

            // In a merged print without a user sort, rows are reordered to follow the order of ids
            // passed in billIds.
            if (Provider.IsMergedPrint && ObjectUtils.IsNullOrEmptyOrWhiteSpace(orderByString))
            {
                //按传过来的的单据Id排序时,按FInterId排序失效,需要重新排序打印附件数据 
                objCollection = ResortDynamicObjectCollection(objCollection, arr);
            }

            return objCollection;
        }


        /// <summary>
        /// 表体级数据源取值逻辑
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="paramEntryId"></param>
        /// <param name="entity"></param>
        private DynamicObjectCollection GetAttachDataInEntity(BusinessInfo businessInfo, object paramEntryId, Entity entity)
        {
            // Entry path: finds the bill owning the entry row, then loads attachments keyed to
            // that entry; unlike the head path it applies no grouping or re-sort.
            var selectorItems = GetLoadSelectItems();
            if (selectorItems == null || selectorItems.Count == 0)
            {
                return null;
            }

            // Reads the bill primary key from the entry table by the entry primary key, using a
            // parameter named after the entry key field.
            var sql = string.Format("SELECT {0} FROM {1} WHERE {2} = @{2}",
                businessInfo.GetForm().PkFieldName, entity.TableName, entity.EntryPkFieldName);
            // The parameter is typed Integer for int or long entry keys and Char for any other key
            // type.
            var isNumberPK = entity.PkFieldType == typeof(int) || entity.PkFieldType == typeof(long);
            var sqlParam = new SqlParam
            {
                Name = string.Concat("@", entity.EntryPkFieldName),
                CustemDbType = isNumberPK ? KDDbType.Integer : KDDbType.Char,
                Value = paramEntryId
            };

            string strBillId = string.Empty;
            var sqlParams = new List<SqlParam> { sqlParam };

            using (var reader = DBServiceHelper.ExecuteReader(Provider.Context, sql, sqlParams))
            {
                // No matching entry row gives null; only the first row is read.
                if (!reader.Read())
                    return null;
                strBillId = ObjectUtils.Object2String(reader[0]);
            }

            var keys = new List<AttachmentKey>
            {
                new AttachmentKey
                {
                    // ContainsEntryKey filtering carries both the owning bill id and the entry id
                    // and key.
                    FilterMode = AttachFilterMode.ContainsEntryKey,
                    BillInterID = strBillId,
                    BillType = businessInfo.GetForm().Id,
                    EntryInterID = ObjectUtils.Object2String(paramEntryId),
                    EntryKey = entity.Key
                }
            };

            var orderByString = GetOrderByCaluse();
            var parameter = new QueryBuilderParemeter
            {
                BusinessInfo = AttachmentInfo,
                FilterClauseWihtKey = DataSource.FilterString,
                SelectItems = selectorItems,
                OrderByClauseWihtKey = ObjectUtils.IsNullOrEmptyOrWhiteSpace(orderByString) ? DefaultOrderBy : orderByString
            };

            return PrintServiceHelper.LoadAttachment(Provider.Context, businessInfo, keys, parameter);
        }
        /// <summary>
        /// 作Attachment的动态数据进行处理
        /// </summary>
        /// <param name="objectCollection"></param>
        /// <returns></returns>
        private DynamicObjectCollection RebuildEntityData(DynamicObjectCollection objCollection)
        {
            // Builds a "NotePrintAttachment" type with one object property per configured field,
            // dots replaced by underscores, e.g. "FCreatorId.FName" becomes "FCreatorId_FName";
            // the map remembers the dotted key, and two keys that collide after replacement are
            // registered once, the first one kept.
            if (objCollection == null) return null;

            var items = DataSource.Fields as List<string>;
            if (items == null || AttachmentInfo == null)
                return null;

            Dictionary<string, string> notePrintDataObjKeyMap = new Dictionary<string, string>();
            DynamicObjectType dynamicObjectType = new DynamicObjectType("NotePrintAttachment");
            string notePrintDataObjKey;
            foreach (string item in items)
            {
                //将原有的列名key中'.' 改为 '_' ,避免出错
                notePrintDataObjKey = item.Replace('.', '_');
                //注册obj属性
                if (!dynamicObjectType.Properties.ContainsKey(notePrintDataObjKey))
                {
                    dynamicObjectType.RegisterSimpleProperty(notePrintDataObjKey, typeof(object), null, false, new object[] { new SimplePropertyAttribute { Alias = notePrintDataObjKey } });
                    //写入ObjKey映谢表
                    notePrintDataObjKeyMap[notePrintDataObjKey] = item;
                }
            }

            //读取objCollection取出数值，仿值到新建的DynamicObjectCollection中
            DynamicObjectCollection newObjCollection = new DynamicObjectCollection(dynamicObjectType);
            // Each loaded row yields one new row with every registered property filled, so the
            // output has the same row count and order as the input.
            foreach (DynamicObject tempObj in objCollection)
            {
                DynamicObject notePrintDataObj = new DynamicObject(dynamicObjectType);
                foreach (DynamicProperty dynamicProperty in dynamicObjectType.Properties)
                {
                    object dataVal = null;
                    string strKey = dynamicProperty.Name;
                    //1.基础属性值获取
                    if (tempObj.DynamicObjectType.Properties.Contains(dynamicProperty.Name))
                    {
                        dataVal = tempObj[dynamicProperty.Name];
                    }
                    else
                    {
                        //2.基础资料属性值获取
                        strKey = notePrintDataObjKeyMap[dynamicProperty.Name];
                        dataVal = GetBaseDataFieldValue(strKey, tempObj);
                    }
                    //格式化
                    notePrintDataObj[dynamicProperty] = FormatByFieldAppearance(strKey, dataVal);
                }
                // The value stored is the formatted one from FormatByFieldAppearance, so later
                // steps see display values rather than raw data.
                newObjCollection.Add(notePrintDataObj);
            }

            return newObjCollection;
        }

        /// <summary>
        /// 根据对应的界面字段的显示格式进行格式化
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="dataVal"></param>
        /// <returns></returns>
        private object FormatByFieldAppearance(string fieldKey, object dataVal)
        {
            // Looks up the layout appearance by the part before any dot, e.g. "FCreatorId.FName"
            // uses "FCreatorId"; missing appearances and image appearances return the raw value so
            // image bytes stay unchanged, others are formatted as list cells with the provider's
            // form view.
            if (AttachmentLayout == null) return dataVal;

            int index = fieldKey.IndexOf('.');
            if (!index.Equals(-1)) fieldKey = fieldKey.Substring(0, index);
            FieldAppearance fieldAppearance = this.AttachmentLayout.GetFieldAppearance(fieldKey);

            if (fieldAppearance == null || fieldAppearance is ImageFieldAppearance) return dataVal;
            return fieldAppearance.FormatListCellValue(dataVal, Provider.GetDynamicFormView(), null);
        }

        /// <summary>
        /// 获取基础资料属性值
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="notePrintDataObj"></param>
        /// <returns></returns>
        private object GetBaseDataFieldValue(string fieldKey, DynamicObject notePrintDataObj)
        {
            // Resolves a dotted key such as "FCreatorId.FName": the reference object is read from
            // property "FCreatorId_Ref", "FName" is turned into a sub-field list, and a field
            // adapter reads the value; each failed guard returns null.
            if (AttachmentInfo == null) return null;

            int splitIndex = fieldKey.IndexOf('.');
            if (splitIndex.Equals(-1)) return null;

            string strfieldKey = fieldKey.Substring(0, splitIndex);
            BaseDataField basedataField = AttachmentInfo.GetField(strfieldKey) as BaseDataField;
            if (basedataField == null || basedataField.LookUpObject == null) return null;

            // Base-data references on the loaded row are stored under "{fieldKey}_Ref", as
            // produced by the SelectorBDItemInfo entries from GetLoadSelectItems.
            string objKey = string.Format("{0}_Ref", basedataField.Key);
            if (!notePrintDataObj.DynamicObjectType.Properties.ContainsKey(objKey)) return null;

            DynamicObject baseObject = notePrintDataObj[objKey] as DynamicObject;
            if (baseObject == null) return null;

            FormMetadata subMetadata = FormMetaDataCache.GetCachedFormMetaData(Provider.Context, basedataField.LookUpObject.FormId);
            if (subMetadata == null) return null;

            string noteKey = fieldKey.Substring(splitIndex + 1);
            var subFields = GetSubFieldByNoteKey(basedataField, noteKey, subMetadata);
            if (subFields == null || subFields.Count <= 0) return null;

            // The first list element is the field read from the reference object; the whole list,
            // including any suffix, goes to the adapter.
            Field subField = subMetadata.BusinessInfo.GetField(subFields[0]);
            if (subField == null || !baseObject.DynamicObjectType.Properties.ContainsKey(subField.PropertyName)) return null;

            IFieldAdapter adapter = FieldDataHandler.CreateFieldAdapter(Provider, subField, new object[] { false, subFields });
            if (adapter == null) return null;
            return adapter.GetValue(baseObject);
        }

        /// <summary>
        /// 获取下级属性字段Key
        /// 判断是基础资料类型，并且是带前缀的Key
        /// </summary>
        /// <param name="baseDataField">当前基础资料类型字段</param>
        /// <param name="noteKey">
        /// 客户端指定的Key
        /// </param>
        /// <param name="meta">
        /// 传入的如果不为空，尝试查找是否有基础资料的子字段
        /// 如果有就返回基础资料字段，和其子字段
        /// </param>
        /// <returns></returns>
        internal List<string> GetSubFieldByNoteKey(BaseDataField baseDataField, string noteKey, FormMetadata meta = null)
        {
            // Returns [noteKey] unless noteKey is not a field of the lookup form but its part
            // before the last underscore is, e.g. "FDeptId_FName" with field FDeptId gives
            // ["FDeptId","FName"].
            if (baseDataField == null || baseDataField.LookUpObject == null)
                return new List<string> { noteKey };

            if (meta == null || meta.BusinessInfo.GetField(noteKey) != null)
                return new List<string> { noteKey };

            int index = noteKey.LastIndexOf('_');

            if (index > -1)
            {
                string prop = noteKey.Substring(0, index);
                string suffix = noteKey.Substring(index + 1);

                if (meta.BusinessInfo.GetField(prop) != null)
                {
                    return new List<string> { prop, suffix };
                }
            }
            return new List<string> { noteKey };
        }

        /// <summary>
        /// 格式化格式，例如把日期格式化成yyyy-MM-dd格式
        /// </summary>
        /// <param name="dataObjs">数据集</param>
        /// <returns>
        /// 返回适合List列表的数据,DynamicObjectCollection,结构为List<List<String>>
        /// 如果不符合尺寸要求，请自行重写此方法
        /// </returns>
        public override IList FormatCellValue(DynamicObjectCollection dataObjs)
        {
            // Each row becomes an ArrayList of its property values in the type's property order;
            // values are passed on as stored, already formatted by RebuildEntityData.
            if (dataObjs == null)
                return null;

            IList list = new ArrayList();

            foreach (DynamicObject dataObj in dataObjs)
            {
                ArrayList subList = new ArrayList();
                foreach (DynamicProperty property in dataObj.DynamicObjectType.Properties)
                {
                    object value = property.GetValue(dataObj);
                    subList.Add(value);
                }
                list.Add(subList);
            }

            return list;
        }

        /// <summary>
        /// 获取排序的OrderByCaluse字符串
        /// 因为加载附件与数据集分开,一条SQL无法完成组合多数据集排序功能,以字符串方式分开,自行组合
        /// </summary>
        /// <returns></returns>
        private string GetOrderByCaluse()
        {
            // System sort items (IsSystem true) go first, then every sort item in its given order;
            // blank or already-added clauses are skipped, so system clauses appear once, e.g.
            // "FCREATETIME ASC,FFileName DESC".
            R1PrintDataSortItem[] orderFields = DataSource.GetSortFields();

            List<SystemR1PrintDataSortItem> systemSortFields = new List<SystemR1PrintDataSortItem>();
            List<R1PrintDataSortItem> restSortFields = new List<R1PrintDataSortItem>();

            //存放所有排序的字符串
            List<string> totalOrderByStr = new List<string>();

            SystemR1PrintDataSortItem systemItem;
            foreach (R1PrintDataSortItem item in orderFields)
            {
                systemItem = item as SystemR1PrintDataSortItem;
                if (systemItem != null && systemItem.IsSystem)
                {
                    systemSortFields.Add(systemItem);
                    continue;
                }
                restSortFields.Add(item);
            }

            string xStr;
            //先取系统字段排序信息
            foreach (SystemR1PrintDataSortItem item in systemSortFields)
            {
                xStr = item.GetOrderByCaluseString();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(xStr) || totalOrderByStr.Contains(xStr))
                {
                    continue;
                }
                totalOrderByStr.Add(xStr);
            }

            //再取非系统字段排序信息
            foreach (R1PrintDataSortItem item in orderFields)
            {
                xStr = item.GetOrderByCaluseString();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(xStr) || totalOrderByStr.Contains(xStr))
                {
                    continue;
                }
                totalOrderByStr.Add(xStr);
            }

            // With no usable sort items this is an empty string, which callers replace with
            // DefaultOrderBy.
            return string.Join(",", totalOrderByStr);
        }

        /// <summary>
        /// 重新排序动态组集合
        /// </summary>
        /// <param name="tempCollection"></param>
        /// <param name="billIdArray"></param>
        /// <returns></returns>
        private DynamicObjectCollection ResortDynamicObjectCollection(DynamicObjectCollection tempCollection, string[] billIdArray)
        {
            // Only re-sorts when ids exist and the rows carry FInterID; otherwise the collection
            // is returned as is.
            if (billIdArray != null && tempCollection != null && tempCollection.DynamicCollectionItemPropertyType.Properties.Contains(InterID))
            {
                // 建立一个id->index的map
                Dictionary<string, int> billIdIdxDic = new Dictionary<string, int>();
                // Each id maps to its first position, e.g. ["102","101"] gives 102→0 and 101→1.
                for (int i = 0; i < billIdArray.Length; i++)
                {
                    if (!billIdIdxDic.ContainsKey(billIdArray[i]))
                        billIdIdxDic[billIdArray[i]] = i;
                }

                // LINQ OrderBy is stable, so rows of one bill keep their loaded order; rows whose
                // FInterID is not in the list get -1 and come first.
                List<DynamicObject> objects = tempCollection.OrderBy(i => billIdIdxDic.ContainsKey(Convert.ToString(i[InterID])) ? billIdIdxDic[Convert.ToString(i[InterID])] : -1).ToList();
                // The result keeps the same item type as the loaded collection.
                return new DynamicObjectCollection(tempCollection.DynamicCollectionItemPropertyType, null, objects);
            }
            else
            {
                return tempCollection;
            }

        }

        /// <summary>
        /// 获取数据源类型
        /// </summary>
        /// <returns></returns>
        public override DataSourceLevel GetDataSourceType()
        {
            //支持头表和表体数据源
            if (Provider.FormMetadata == null || Provider.FormMetadata.BusinessInfo == null)
                return DataSourceLevel.EntityLevel;

            // Same parsing as GetQueryData: only an EntryEntity yields EntryLevel; missing
            // metadata, no dot, head entities or unknown keys give EntityLevel.
            var info = Provider.FormMetadata.BusinessInfo;
            string dataSourceId = DataSource.DataSourceId;
            int index = dataSourceId.IndexOf('.');
            if (index == -1)
                return DataSourceLevel.EntityLevel;

            string entryKey = dataSourceId.Substring(index + 1);
            var entity = info.GetEntity(entryKey);
            return entity is EntryEntity ? DataSourceLevel.EntryLevel : DataSourceLevel.EntityLevel;
        }


        /// <summary>
        /// 获取附件中类型为图片的附件,从FileServer中获取图片
        /// </summary>
        /// <param name="objectCollection"></param>
        private void DownloadImgFromFileServer(DynamicObjectCollection objectCollection)
        {
            // The id set is recreated on each call, so ids from a previous query are not reused.
            NeedLoadPicIds = new HashSet<string>();
            if (objectCollection != null && objectCollection.Any())
            {
                DynamicPropertyCollection properties = objectCollection.DynamicCollectionItemPropertyType.Properties;
                // Download runs only when all four properties exist on the row type.
                if (properties.Contains(FFileStorage) && properties.Contains(FFileId) && properties.Contains(FextName) && properties.Contains(FAttaChment))
                {
                    // Picks rows whose storage value is not "0" and whose extension is an image
                    // suffix, e.g. storage "1" with ".JPG"; their file ids are collected and the
                    // set removes repeats.
                    List<object> fileIdList = objectCollection.Where(obj => ObjectUtils.GetString(obj[FFileStorage]) != "0" && imageSuffix.Contains(ObjectUtils.GetString(obj[FextName]), new IngoreCaseComparer())).Select(obj => obj[FFileId]).ToList();
                    foreach (string item in fileIdList)
                    {
                        NeedLoadPicIds.Add(item);
                    }
                    if (NeedLoadPicIds != null && NeedLoadPicIds.Count > 0)
                    {
                        // After the provider caches the requested ids, every row, not only the
                        // selected ones, gets FAttaChment set to the cached bytes when its file id
                        // has a non-null entry.
                        Provider.CacheImage((HashSet<string>)NeedLoadPicIds);
                        foreach (DynamicObject obj in objectCollection)
                        {
                            string fileId = ObjectUtils.GetString(obj[FFileId]);
                            if (ImageCacheDictionary.ContainsKey(fileId) && ImageCacheDictionary[fileId] != null)
                                obj[FAttaChment] = ImageCacheDictionary[fileId];
                        }
                    }
                }
            }
        }

    }

}
