/*
 * Builds a bill's data object from the request dictionary. Execute either creates a new record or
 * loads an existing one by primary key, updates the organization fields, maps the request
 * properties onto the model, then fills summaries and system data. The overridden flags tell the
 * inherited mapping code whether a key was loaded, whether mapping and number search are on, and
 * whether entries left out of the request are deleted.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 从请求参数，生成单据体
    /// </summary>
    public class BuilderBillData : MapPropertyService
    {
        /// <summary>
        /// _hasPKValue
        /// </summary>
        private bool _hasPKValue;

        /// <summary>
        /// _enableMapper
        /// </summary>
        private object _enableMapper = true;

        /// <summary>
        /// _numberSearch
        /// </summary>
        private object _numberSearch = true;

        /// <summary>
        /// _isDeleteEntry
        /// </summary>
        private bool _isDeleteEntry = true;

        /// <summary>
        /// SetIsNumberSearch
        /// </summary>
        /// <param name="numberSearch"></param>
        public void SetIsNumberSearch(bool numberSearch)
        {
            // The value is stored boxed in an object field, and IsNumberSearch treats it as on
            // unless false was set.
            _numberSearch = numberSearch;
        }

        public override void Execute()
        {
            object pkValue = null;
            var dtoDict = ((Dictionary<string, object>)ServiceContext.RequestDTO);
            // The key field is looked up by exact name first, then case-insensitively. If neither
            // matches, FirstOrDefault yields a pair with a null Value, which leads to a new
            // record.
            string pkField = GetPKProperty(BillBusinessInfo);
            if (dtoDict.ContainsKey(pkField))
            {
                pkValue = dtoDict[pkField];
            }
            else
            {
                var pkPair = dtoDict.FirstOrDefault(p => p.Key.EqualsIgnoreCase(pkField));
                pkValue = pkPair.Value;
            }

            // Null, empty and "0" all mean no key. For example, a key value of 0 creates new data,
            // while 100082 loads that record and sets _hasPKValue.
            if (pkValue == null || pkValue.ToString() == "" || pkValue.ToString() == "0")
            {
                Model.BeginIniti();
                Model.CreateNewData();
                Model.EndIniti();
            }
            else
            {
                (Model as IBillModel).Load(pkValue);
                _hasPKValue = true;
            }
            UpdateOrgField(dtoDict);//更新组织字段
            // NeedUpDateFields is null here unless a caller set it before Execute.
            MapComplexProperty(BillBusinessInfo.GetForm().PkFieldName, dtoDict, Model.DataObject, 0, NeedUpDateFields);

            SummaryDataAndFill();
            (Model as IBillModel).SetSystemData();
        }

        protected override bool HasPKValue
        {
            get { return _hasPKValue; }
        }

        protected override bool IsEnableMapper
        {
            get { return (_enableMapper == null || (bool)_enableMapper); }
        }

        protected override bool IsNumberSearch
        {
            get { return (_numberSearch == null || (bool)_numberSearch); }
        }

        /// <summary>
        /// 需要进行赋值的字段集合
        /// </summary>
        public HashSet<string> NeedUpDateFields
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要删除指定集合外的分录
        /// </summary>
        public override bool IsDeleteEntry
        {
            get { return _isDeleteEntry; }
            set { _isDeleteEntry = value; }
        }

        /// <summary>
        /// InitBatchSaveParam
        /// </summary>
        public void InitBatchSaveParam(BatchSaveService batchService)
        {
            // A business info already set on the batch service is kept, and only a missing one is
            // filled from this bill.
            if (batchService.BillBusinessInfo == null)
            {
                batchService.BillBusinessInfo = BillBusinessInfo;
            }
        }

    }

}
