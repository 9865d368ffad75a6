/*
 * Operation result for base-data allocation that, besides the inherited row tracking, remembers
 * the entities it was built for and maps errors from later operations back to them. The
 * constructors register every entity in a set and index those with a usable primary key by the
 * key's string form. MergeOperationResultValidationError appends another result's errors to
 * ValidationErrors and, when the operated entities are supplied, records one error per registered
 * entity, which GetDataEntityError and GetDataEntityErrors then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// 基础资料分配结果类
    /// </summary>
    public class AllocationOperationResult : OperationResult
    {
        /// <summary>
        /// 记录每个单据的所有错误信息
        /// </summary>
        private Dictionary<DynamicObject, ValidationErrorInfo> _dataEntitiesErrorMsgs = new Dictionary<DynamicObject, ValidationErrorInfo>();

        /// <summary>
        /// 记录每个单据
        /// </summary>
        public HashSet<DynamicObject> _dataEntities { get; protected set; }
        /// <summary>
        /// 记录单据所有错误信息
        /// </summary>
        public ValidationErrorInfoCollection ValidationErrorInfoCollection { get; protected set; }

        /// <summary>
        /// Maps the string form of a primary key to the first constructor entity carrying that key;
        /// empty keys and "0" are never added, so such entities are reachable only through
        /// _dataEntities.
        /// </summary>
        public KDDictionaryIgnoreCase<DynamicObject> _mapIddataEntities { get; protected set; }
        #region Construct

        /// <summary>
        /// 构造函数
        /// </summary>
        public AllocationOperationResult()
            : this(null)
        {
        }

        /// <summary>
        /// Registers each entity in _dataEntities; entityListStartIndex is only passed to the base
        /// so the inherited row indexes start there.
        /// </summary>
        public AllocationOperationResult(IEnumerable<DynamicObject> dataEntities, int entityListStartIndex)
            : base(dataEntities, entityListStartIndex)
        {
            this._dataEntities = new HashSet<DynamicObject>();
            this._mapIddataEntities = new KDDictionaryIgnoreCase<DynamicObject>();
            ValidationErrorInfoCollection = new ValidationErrorInfoCollection();
            if (!ListUtils.IsEmpty(dataEntities))
            {
                foreach (DynamicObject dynamicObject in dataEntities)
                {
                    _dataEntities.Add(dynamicObject);
                    object pkValue = OrmUtils.GetPrimaryKeyValue(dynamicObject, true);
                    if (pkValue != null)
                    {
                        string pk = pkValue.ToString();
                        // A later entity with a key already in the map is still added to the set
                        // but does not replace the first mapping.
                        if (!StringUtils.IsEmpty(pk) && !StringUtils.EqualsIgnoreCase(pk, "0") && !_mapIddataEntities.ContainsKey(pk))
                        {
                            _mapIddataEntities.Add(pk, dynamicObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AllocationOperationResult(IEnumerable<DynamicObject> dataEntities)
            : base(dataEntities, 0)
        {
            // Same registration as the two-argument constructor, with the inherited row indexes
            // starting at 0.
            this._dataEntities = new HashSet<DynamicObject>();
            this._mapIddataEntities = new KDDictionaryIgnoreCase<DynamicObject>();
            ValidationErrorInfoCollection = new ValidationErrorInfoCollection();
            if (!ListUtils.IsEmpty(dataEntities))
            {
                foreach (DynamicObject dynamicObject in dataEntities)
                {
                    _dataEntities.Add(dynamicObject);
                    object pkValue = OrmUtils.GetPrimaryKeyValue(dynamicObject, true);
                    if (pkValue != null)
                    {
                        string pk = pkValue.ToString();
                        if (!StringUtils.IsEmpty(pk) && !StringUtils.EqualsIgnoreCase(pk, "0") && !_mapIddataEntities.ContainsKey(pk))
                        {
                            _mapIddataEntities.Add(pk, dynamicObject);
                        }
                    }
                }
            }
        }

        #endregion
        public void InitializeMapId()
        {

        }
        /// <summary>
        /// 获取数据错误
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public ValidationErrorInfo GetDataEntityError(DynamicObject dataEntity)
        {
            ValidationErrorInfo error = null;

            // Null comes back both for an entity with no recorded error and for one never
            // registered; only the last error merged for an entity is kept.
            if (this._dataEntitiesErrorMsgs.TryGetValue(dataEntity, out error))
            {
                return error;
            }
            return null;
        }

        /// <summary>
        /// 获取数据的校验结果集合
        /// </summary>
        /// <returns>数据的校验结果集合</returns>
        public Dictionary<DynamicObject, ValidationErrorInfo> GetDataEntityErrors()
        {
            // Returns a new dictionary, so adding or removing entries there leaves this result's
            // record unchanged.
            return this._dataEntitiesErrorMsgs.ToDictionary(c => c.Key, c => c.Value);
        }

        /// <summary>
        /// 合并本次操作的校验结果
        /// </summary>
        /// <param name="operateResult">这是根据OperateNumber生成具体的插件对象执行对应的方法后获得的OperateResult对象</param>
        public void MergeOperationResultValidationError(IOperationResult operateResult)
        {
            // With no operated entities, every incoming error is only appended to ValidationErrors
            // and none is tied to an entity.
            MergeOperationResultValidationError(operateResult, null);
        }

        /// <summary>
        ///  合并本次操作的校验结果
        /// </summary>
        /// <param name="operateResult">保存的结果</param>
        public void MergeOperationResultValidationError(IOperationResult operateResult, IEnumerable<DynamicObject> operateDatas)
        {
            // When the incoming result has no errors, nothing changes, not even the creation of
            // ValidationErrors.
            if (!ListUtils.IsEmpty(operateResult.ValidationErrors))
            {
                if (this.ValidationErrors == null)
                {
                    this.ValidationErrors = new List<ValidationErrorInfo>();
                }

                // Errors are appended to the list in place, so the ValidationErrors setter, which
                // marks rows for removal, does not run for them.
                List<ValidationErrorInfo> list = this.ValidationErrors;

                List<DynamicObject> ds = null;
                if (!ListUtils.IsEmpty(operateDatas))
                {
                    ds = operateDatas.ToList<DynamicObject>();
                }
                else
                {
                    ds = new List<DynamicObject>();
                }
                foreach (ValidationErrorInfo error in operateResult.ValidationErrors)
                {
                    int dataEntityIndex = error.DataEntityIndex;
                    // DataEntityIndex is read as a position in operateDatas, not in this result's
                    // entities: with three operated entities, index 2 picks the third, while 3 or
                    // -1 skips the per-entity record.
                    if (dataEntityIndex >= 0 && ds.Count > dataEntityIndex)
                    {
                        DynamicObject dataEntity = ds[dataEntityIndex];
                        //ID已映射
                        object pkValue = OrmUtils.GetPrimaryKeyValue(dataEntity, true);
                        // The operated object may be a different instance from the one registered
                        // here; matching the primary key string swaps in the registered entity,
                        // otherwise the operated object itself is checked.
                        if (pkValue != null && _mapIddataEntities.ContainsKey(pkValue.ToString()))
                        {
                            dataEntity = this._mapIddataEntities[pkValue.ToString()];
                        }
                        // Only registered entities get an entry, and the indexer overwrites, so
                        // the last error for an entity wins.
                        if (this._dataEntities.Contains(dataEntity))
                        {
                            this._dataEntitiesErrorMsgs[dataEntity] = error;
                        }
                    }
                    // Every incoming error is appended, whether or not it was tied to an entity.
                    list.Add(error);
                }
            }
        }
    }
}
