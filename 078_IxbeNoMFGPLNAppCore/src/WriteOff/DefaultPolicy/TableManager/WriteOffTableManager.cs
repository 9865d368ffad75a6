/*
 * Gives each write-off scheme its own set of three physical tables (result, relation and
 * relation-result) and keeps them in line with the standard form metadata. The standard metadata
 * for the three forms is loaded lazily, and a second copy of each is made. Initialize runs from
 * the constructor: it reads T_REQ_WRITEOFFTABLEMANAGE to find or assign the scheme's numeric
 * index, writes that index into the copies' head table names, then creates the tables or drops and
 * recreates them. Which it does depends on whether the scheme is new or a stored version differs
 * from the current one.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager
{
    public class WriteOffTableManager
    {
        /// <summary>
        /// Backing caches for the lazy properties below. Each Std* field holds the form metadata as
        /// loaded; each New* field holds the copy whose head table name Initialize rewrites with
        /// the scheme index.
        /// </summary>
        private FormMetadata _StdReslutMetadata;
        private FormMetadata _NewReslutMetadata;

        private FormMetadata _StdRelationMetadata;
        private FormMetadata _NewRelationMetadata;

        private FormMetadata _StdRelationResultMetadata;
        private FormMetadata _NewRelationResultMetadata;

        #region 属性
        public Context Context { get; private set; }
        public long SchemeId { get; private set; }
        public string WriteOffResultFormId
        {
            // These form ids are what the Std* properties pass to MetadataService.Load.
            get { return "REQ_WriteOffResult"; }
        }
        public string WriteOffRelationFormId
        {
            get { return "REQ_WriteOffRelations"; }
        }
        public string WriteOffRelationResultFormId
        {
            get { return "REQ_WriteOffRelationResult"; }
        }
        public FormMetadata StdReslutMetadata
        {
            get
            {
                // Loaded once on first access and then reused. Context must already be set, which
                // the constructor does before Initialize first reads this property.
                if (_StdReslutMetadata == null)
                {
                    var formMetadata = AppServiceContext.MetadataService.Load(Context, WriteOffResultFormId, true) as FormMetadata;
                    _StdReslutMetadata = formMetadata;
                }
                return _StdReslutMetadata;
            }
        }
        public FormMetadata NewReslutMetadata
        {
            get
            {
                if (_NewReslutMetadata == null)
                {
                    // Built from StdReslutMetadata, so the first read here also triggers the
                    // standard load. Initialize renames the head table on this object and uses the
                    // standard object's name as the base.
                    _NewReslutMetadata = ObjectUtils.CreateCopy(StdReslutMetadata) as FormMetadata;
                }
                return _NewReslutMetadata;
            }
        }
        public FormMetadata StdRelationMetadata
        {
            get
            {
                if (_StdRelationMetadata == null)
                {
                    var formMetadata = AppServiceContext.MetadataService.Load(Context, WriteOffRelationFormId, true) as FormMetadata;
                    _StdRelationMetadata = formMetadata;
                }
                return _StdRelationMetadata;
            }
        }
        public FormMetadata NewRelationMetadata
        {
            get
            {
                if (_NewRelationMetadata == null)
                {
                    _NewRelationMetadata = ObjectUtils.CreateCopy(StdRelationMetadata) as FormMetadata;
                }
                return _NewRelationMetadata;
            }
        }
        public FormMetadata StdRelationResultMetadata
        {
            get
            {
                if (_StdRelationResultMetadata == null)
                {
                    var formMetadata = AppServiceContext.MetadataService.Load(Context, WriteOffRelationResultFormId, true) as FormMetadata;
                    _StdRelationResultMetadata = formMetadata;
                }
                return _StdRelationResultMetadata;
            }
        }
        public FormMetadata NewRelationResultMetadata
        {
            get
            {
                if (_NewRelationResultMetadata == null)
                {
                    _NewRelationResultMetadata = ObjectUtils.CreateCopy(StdRelationResultMetadata) as FormMetadata;
                }
                return _NewRelationResultMetadata;
            }
        }
        public string NewResultTableName
        {
            // Because the constructor always runs Initialize, this returns the suffixed name, that
            // is, the standard head table name plus the scheme index.
            get { return NewReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName; }
        }
        public string NewRelationTableName
        {
            get { return NewRelationMetadata.BusinessInfo.GetEntity("FBillHead").TableName; }
        }
        public string NewRelationResultTableName
        {
            get { return NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName; }
        }
        #endregion 属性

        #region 构造方法
        public WriteOffTableManager(Context ctx, long schemeId, bool reset = false)
        {
            // Context and SchemeId must be assigned before Initialize, because the metadata loads
            // and the management-table lookup both use them.
            Context = ctx;
            SchemeId = schemeId;
            Initialize(reset);
        }
        #endregion 构造方法

        /// <summary>
        /// Static, so every manager in the same application domain shares one lock. The read of the
        /// management table and the insert or update that claims an index run under it, so
        /// concurrent callers in this process are not given the same index. Table drops and creates
        /// happen after the lock is released.
        /// </summary>
        private static object synRoot = new object();
        private void Initialize(bool reset)
        {
            bool changeReslutMetadata = false;
            bool changeRelationMetadata = false;
            bool changeRelationResultMetadata = false;
            bool addTable = false;

            int index = 0;
            lock (synRoot)
            {
                // All rows are read in FINDEX order, so the last row carries the highest index
                // used so far. The scheme's own rows and an unassigned row (FSCHEMEID null) are
                // both picked from this one result.
                var sqlMgr = "SELECT FID,FINDEX,FRESULTVERSION,FRELATIONVERSION,FRELATIONRESULTVERSION,FSCHEMEID FROM T_REQ_WRITEOFFTABLEMANAGE ORDER BY FINDEX";
                var sqlMgrDynamicObjums = AppServiceContext.DBService.ExecuteDynamicObject(Context, sqlMgr);
                var dynamicObjums = sqlMgrDynamicObjums.Where(o => Convert.ToInt64(o["FSCHEMEID"]) == SchemeId);
                var prtData = sqlMgrDynamicObjums.FirstOrDefault(o => o["FSCHEMEID"] == null);
                

                // No row belongs to this scheme yet. The code either claims an unassigned row left
                // from older data or appends a new index.
                if (ListUtils.IsEmpty(dynamicObjums))
                {
                    #region 遗留数据版本处理
                    // An unassigned row is reused with its index kept. The scheme id and the
                    // current versions are always written to it, and any stored version that
                    // differs triggers the matching table rebuild below.
                    if (!ObjectUtils.IsNullOrEmpty(prtData))
                    {
                        var fid = prtData["FID"].ToString();
                        var fIndex = Convert.ToInt32(prtData["FINDEX"]);
                        var fResultVersion = prtData["FRESULTVERSION"].ToString();
                        var fRelationVersion = prtData["FRELATIONVERSION"].ToString();
                        var fRelationResultVersion = prtData["FRELATIONRESULTVERSION"].ToString();

                        index = fIndex;

                        changeReslutMetadata = !string.Equals(fResultVersion, StdReslutMetadata.Version);
                        changeRelationMetadata = !string.Equals(fRelationVersion, StdRelationMetadata.Version);
                        changeRelationResultMetadata = !string.Equals(fRelationResultVersion, StdRelationResultMetadata.Version);

                        UpdateManagerTable(fid, fIndex, SchemeId, StdReslutMetadata.Version, StdRelationMetadata.Version, StdRelationResultMetadata.Version);
                    }
                    #endregion 遗留数据版本处理

                    else
                    {
                        // The next index is one past the highest stored: rows with FINDEX 1, 2 and
                        // 3 give 4, and an empty table gives 1. The new row records the current
                        // versions, so the next construction for this scheme finds nothing
                        // changed.
                        index = ListUtils.IsEmpty(sqlMgrDynamicObjums) ? 1 : (Convert.ToInt32(sqlMgrDynamicObjums.Last()["FINDEX"]) + 1);
                        addTable = true;
                        InsertManagerTable(index, SchemeId, StdReslutMetadata.Version, StdRelationMetadata.Version, StdRelationResultMetadata.Version);
                    }
                }
                else
                {
                    // If several rows carry this scheme id, the one with the highest FINDEX is
                    // used.
                    var fid = dynamicObjums.Last()["FID"].ToString();
                    var fIndex = Convert.ToInt32(dynamicObjums.Last()["FINDEX"]);
                    var fResultVersion = Convert.ToString(dynamicObjums.Last()["FRESULTVERSION"]);
                    var fRelationVersion = Convert.ToString(dynamicObjums.Last()["FRELATIONVERSION"]);
                    var fRelationResultVersion = Convert.ToString(dynamicObjums.Last()["FRELATIONRESULTVERSION"]);

                    index = fIndex;

                    changeReslutMetadata = !string.Equals(fResultVersion, StdReslutMetadata.Version);
                    changeRelationMetadata = !string.Equals(fRelationVersion, StdRelationMetadata.Version);
                    changeRelationResultMetadata = !string.Equals(fRelationResultVersion, StdRelationResultMetadata.Version);

                    // The row is rewritten only when some version changed. The index stays the
                    // same, so the scheme keeps its table names.
                    if (changeReslutMetadata || changeRelationMetadata || changeRelationResultMetadata)
                    {
                        UpdateManagerTable(fid, fIndex, SchemeId, StdReslutMetadata.Version, StdRelationMetadata.Version, StdRelationResultMetadata.Version);
                    }
                }

            }
            // Base names come from the standard metadata, and suffixed names go to the copies. For
            // example, a standard result head table T_X with index 4 gives T_X4 for results and
            // T_XR4 for relation-results, and a relation table T_Y gives T_Y4.
            string stableName = StdReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
            string rtableName = StdRelationMetadata.BusinessInfo.GetEntity("FBillHead").TableName;

            NewReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName = string.Format("{0}{1}", stableName, index);
            NewRelationMetadata.BusinessInfo.GetEntity("FBillHead").TableName = string.Format("{0}{1}", rtableName, index);
            NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName = string.Format("{0}R{1}", stableName, index);

            // A newly indexed scheme only needs its three tables created, so the rebuild checks
            // below are skipped.
            if (addTable)
            {
                List<FormMetadata> metadatas = new List<FormMetadata> { NewReslutMetadata, NewRelationMetadata, NewRelationResultMetadata };
                CreateTable(metadatas);
                return;
            }

            // A result-version change drops the result and relation-result tables, with their _A
            // tables, and recreates both. Clearing changeRelationResultMetadata stops the last
            // branch from dropping the relation-result table just rebuilt. Rows in dropped tables
            // are gone.
            if (changeReslutMetadata)
            {
                DropTable(NewReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
                DropTable(NewReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName + "_A");
                DropTable(NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
                DropTable(NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName + "_A");

                var metadatas = new List<FormMetadata> { NewReslutMetadata, NewRelationResultMetadata };
                CreateTable(metadatas);
                changeRelationResultMetadata = false;
            }

            if (changeRelationMetadata)
            {
                // Only the relation head table is dropped here; no _A table is touched.
                DropTable(NewRelationMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
                var metadatas = new List<FormMetadata> { NewRelationMetadata };
                CreateTable(metadatas);
            }

            if (changeRelationResultMetadata)
            {
                // Errors from these drops are ignored, and the finally block recreates the
                // relation-result table either way.
                try
                {
                    DropTable(NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
                    DropTable(NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName + "_A");
                }
                catch { }
                finally
                {
                    var metadatas = new List<FormMetadata> { NewRelationResultMetadata };
                    CreateTable(metadatas);
                }
            }
        }

        private void DropTable(string tableName)
        {
            // The drop runs only when KSQL_USERTABLES lists the name, so an absent table raises no
            // error.
            string strSql = string.Format(@" 
 IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') BEGIN 
     DROP TABLE {0}; 
 END ", tableName);
            DBUtils.Execute(Context, strSql);
        }

        public void ResetTable(string tableName)
        {
            // Empties an existing table with TRUNCATE but keeps its structure, so a scheme's data
            // can be cleared without rebuilding it. A missing table is skipped.
            string strSql = string.Format(@" 
 IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') BEGIN 
     TRUNCATE TABLE {0}; 
 END ", tableName);
            DBUtils.Execute(Context, strSql);
        }

        private void CreateTable(List<FormMetadata> metadatas)
        {
            // Creates tables one metadata object at a time, in list order. Each object carries the
            // suffixed head table name set in Initialize.
            foreach (var metadata in metadatas)
            {
                AppServiceContext.CreatFormMetadataTable(Context, metadata);
            }
        }
        private void CreateTableIndex(List<string> strSqls)
        {
        }

        public void UpdateManagerTable(string fid, int index, long schemeId, string resultVersion, string relationVersion, string relationResultVersion)
        {
            // Rewrites one management row, matched by FID, with bound parameters. Initialize uses
            // it both to claim an unassigned row and to record new versions after a change.
            string strSql = @"UPDATE T_REQ_WRITEOFFTABLEMANAGE SET FINDEX = @FIndex, FSCHEMEID = @SchemeId,FRESULTVERSION = @ResultVersion ,FRELATIONVERSION = @RelationVersion ,FRELATIONRESULTVERSION = @RelationResultVersion WHERE FID = @Id";
            var sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@FIndex", KDDbType.Int32, index));
            sqlParam.Add(new SqlParam("@SchemeId", KDDbType.Int64, schemeId));
            sqlParam.Add(new SqlParam("@ResultVersion", KDDbType.String, resultVersion));
            sqlParam.Add(new SqlParam("@RelationVersion", KDDbType.String, relationVersion));
            sqlParam.Add(new SqlParam("@RelationResultVersion", KDDbType.String, relationResultVersion));
            sqlParam.Add(new SqlParam("@Id", KDDbType.String, fid));
            AppServiceContext.DBService.Execute(Context, strSql, sqlParam);
        }

        public void InsertManagerTable(int index, long schemeId, string resultVersion, string relationVersion, string relationResultVersion)
        {
            // Adds a management row with a fresh sequential GUID as its FID. Initialize calls it
            // under the lock, so the index chosen from the last read is stored before another
            // caller in this process reads.
            string strSql = @"INSERT INTO T_REQ_WRITEOFFTABLEMANAGE(FID, FINDEX, FSCHEMEID, FRESULTVERSION, FRELATIONVERSION, FRELATIONRESULTVERSION) VALUES (@Id, @FIndex, @SchemeId, @ResultVersion, @RelationVersion, @RelationResultVersion)";
            var sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@Id", KDDbType.String, SequentialGuid.NewGuid().ToString()));
            sqlParam.Add(new SqlParam("@FIndex", KDDbType.Int32, index));
            sqlParam.Add(new SqlParam("@SchemeId", KDDbType.Int64, schemeId));
            sqlParam.Add(new SqlParam("@ResultVersion", KDDbType.String, resultVersion));
            sqlParam.Add(new SqlParam("@RelationVersion", KDDbType.String, relationVersion));
            sqlParam.Add(new SqlParam("@RelationResultVersion", KDDbType.String, relationResultVersion));
            AppServiceContext.DBService.Execute(Context, strSql, sqlParam);
        }
    }
}
