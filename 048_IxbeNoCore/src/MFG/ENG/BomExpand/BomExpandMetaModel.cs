/*
 * Holds a BOM expansion form's metadata and points its entities at per-run temporary tables. A
 * caller passes a FormMetadata to the constructor, then calls InitTableLastName (names built from
 * a suffix) or InitTableName (names taken from a dictionary). Either method sets the TableName of
 * the head, source and result entities, calls GetDynamicObjectType(true) and creates a new
 * DataObject. Until one of them runs, DataObject and the table-name properties are null unless a
 * subclass sets them. The type getters read the metadata on every access, so after Dispose they
 * throw.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomExpand
{
    /// <summary>
    /// bom单上报表体元数据模型
    /// </summary>
    [Serializable]
    public class BomExpandMetaModel : IDisposable
    {
        /// <summary>
        /// These ORM-side keys are never passed to GetEntity in this class, which uses the
        /// ENTITYKEY_ set below; as readonly instance fields, each instance holds its own copy.
        /// </summary>
        public readonly string ORM_ENTITYKEY_BOMEXPANDBILLHEAD = "BillHead";
        public readonly string ORM_ENTITYKEY_BOMEXPANDSOURCE = "BomExpandSource";
        public readonly string ORM_ENTITYKEY_BOMEXPANDRESULT = "BomExpandResult";
        public readonly string ORM_ENTITYKEY_BOMEXPANDEXCEPTION = "BomExpandException";

        /// <summary>
        /// Keys passed to BusinessInfo.GetEntity. The head, source and result entities are used
        /// without a null check, so if the metadata lacks one of them a NullReferenceException
        /// follows; only the exception entity is treated as optional.
        /// </summary>
        public readonly string ENTITYKEY_BOMEXPANDBILLHEAD = "FBillHead";
        public readonly string ENTITYKEY_BOMEXPANDSOURCE = "FBomSource";
        public readonly string ENTITYKEY_BOMEXPANDRESULT = "FBomResult";
        public readonly string ENTITYKEY_BOMEXPANDEXCEPTION = "FSubException";

        /// <summary>
        /// 构造函数
        /// </summary>
        public BomExpandMetaModel(FormMetadata metadata)
        {
            BomExpandMetadata = metadata;
        }

        /// <summary>
        /// 根据后缀名初始化临时表名
        /// </summary>
        /// <param name="tableLastName"></param>
        public void InitTableLastName(string tableLastName)
        {
            TableLastName = tableLastName;

            // Example: suffix "_1001" gives tmH_1001, tmS_1001 and tmR_1001, plus tmT_1001 for
            // FBomOption and tmE_1001 for the exception entity; a null suffix leaves only the bare
            // prefixes, because string.Format writes null as empty.
            ExpandHeadTableName = string.Format("tmH{0}", TableLastName);
            ExpandSourceTableName = string.Format("tmS{0}", TableLastName);
            ExpandResultTableName = string.Format("tmR{0}", TableLastName);

            BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDBILLHEAD).TableName = ExpandHeadTableName; ;
            BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDSOURCE).TableName = ExpandSourceTableName;
            BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDRESULT).TableName = ExpandResultTableName;
            // FBomOption and the exception entity are renamed only when the metadata defines them;
            // otherwise ExpandExceptionTableName keeps whatever value it had.
            Entity item = BomExpandMetadata.BusinessInfo.GetEntity("FBomOption");
            if (item != null)
                item.TableName = string.Format("tmT{0}", TableLastName);
            Entity exceptionEntity = BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDEXCEPTION);
            if (exceptionEntity != null)
            {
                ExpandExceptionTableName = string.Format("tmE{0}", TableLastName);
                exceptionEntity.TableName = ExpandExceptionTableName;
            }

            // 非常重要
            BomExpandMetadata.BusinessInfo.GetDynamicObjectType(true);
            // Runs only after every TableName is set, so the new DataObject uses the type obtained
            // after the renaming; any earlier DataObject is replaced, not updated.
            DataObject = new DynamicObject(DynamicObjectType);
        }

        /// <summary>
        /// 根据临时表名字典初始化临时表名
        /// </summary>
        public void InitTableName(Dictionary<string, string> dctTempTables)
        {
            // Throws KeyNotFoundException if tmH, tmS or tmR is absent from the dictionary. Unlike
            // InitTableLastName, this leaves TableLastName, FBomOption and the exception table
            // untouched.
            ExpandHeadTableName = dctTempTables["tmH"];
            ExpandSourceTableName = dctTempTables["tmS"];
            ExpandResultTableName = dctTempTables["tmR"];

            BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDBILLHEAD).TableName = ExpandHeadTableName; ;
            BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDSOURCE).TableName = ExpandSourceTableName;
            BomExpandMetadata.BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDRESULT).TableName = ExpandResultTableName;

            // 非常重要
            BomExpandMetadata.BusinessInfo.GetDynamicObjectType(true);
            DataObject = new DynamicObject(DynamicObjectType);
        }

        #region bom展开元数据属性
        /// <summary>
        /// 后缀名
        /// </summary>
        public string TableLastName { get; private set; }

        /// <summary>
        /// 单头临时表名
        /// </summary>
        public string ExpandHeadTableName { get; protected set; }

        /// <summary>
        /// 展开源头临时表名
        /// </summary>
        public string ExpandSourceTableName { get; protected set; }

        /// <summary>
        /// 展开结果临时表名
        /// </summary>
        public string ExpandResultTableName { get; protected set; }

        /// <summary>
        /// 更新异常表名
        /// </summary>
        public string ExpandExceptionTableName { get; protected set; }

        /// <summary>
        /// 更新对象
        /// </summary>
        public DynamicObject DataObject { get; set; }


        public FormMetadata BomExpandMetadata { get; private set; }

        public BusinessInfo BusinessInfo
        {
            get { return BomExpandMetadata.BusinessInfo; }
        }

        /// <summary>
        /// 数据库动态对象模型
        /// </summary>
        public DynamicObjectType DynamicObjectType
        {
            // Not cached: each access asks BusinessInfo again, so it is read fresh after each Init
            // call.
            get { return BusinessInfo.GetDynamicObjectType(); }
        }

        /// <summary>
        /// bom单单据头动态对象类型
        /// </summary>
        public virtual DynamicObjectType DynamicObjectType_ExpandBillHead
        {
            get { return BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDBILLHEAD).DynamicObjectType; }
        }

        /// <summary>
        /// bom单展开源头动态对象类型
        /// </summary>
        public virtual DynamicObjectType DynamicObjectType_ExpandSource
        {
            get { return BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDSOURCE).DynamicObjectType; }
        }

        /// <summary>
        /// bom单展开结果动态对象类型
        /// </summary>
        public virtual DynamicObjectType DynamicObjectType_ExpandResult
        {
            get { return BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDRESULT).DynamicObjectType; }
        }

        /// <summary>
        /// bom单展开信息动态对象类型
        /// </summary>
        public virtual DynamicObjectType DynamicObjectType_ExpandException
        {
            get
            {
                // Returns null when the metadata has no exception entity, matching
                // InitTableLastName; the head, source and result getters have no such guard.
                Entity expandExceptionEntity = BusinessInfo.GetEntity(ENTITYKEY_BOMEXPANDEXCEPTION);
                if (expandExceptionEntity != null)
                    return expandExceptionEntity.DynamicObjectType;
                else
                    return null;
            }
        }
        #endregion

        public void Dispose()
        {
            // Only drops the reference: afterwards BusinessInfo and every getter built on it throw
            // NullReferenceException, while DataObject and the table-name strings stay readable.
            BomExpandMetadata = null;
        }
    }
}
