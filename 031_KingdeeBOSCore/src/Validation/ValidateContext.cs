/*
 * Collects the validation errors of one operation and turns them into an outcome. AddError appends
 * every error to a list and, for non-warning levels, adds one to a counter kept per
 * DataEntityIndex. HaveError and Demand then judge the list, skipping warnings only when
 * IgnoreWarning is set, and ExceedErrorCount uses both the list size and the per-package counter
 * to decide when a package has too many errors. Of the settings, only Option and
 * IgnoreValidateLimit can change after construction.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 有效性校验上下文
    /// </summary>
    public class ValidateContext
    {

        private readonly Enum_TimingPoint _timingPoint;

        private readonly BatchRequest _batchRequest;

        private bool _ignoreWarning;

        private BusinessInfo _businessInfo;
        private List<ValidationErrorInfo> _errors;
        /// <summary>
        /// Counts non-warning errors per DataEntityIndex; warnings are kept in _errors but are
        /// never counted here.
        /// </summary>
        private Dictionary<int, int> _dataEntityIndexCount;

        /// <summary>
        /// businessInfo is required; funcLib and operationNumber are stored without checks.
        /// </summary>
        public ValidateContext(Enum_TimingPoint timingPoint, BusinessInfo businessInfo, FunctionManage funcLib, string operationNumber, bool ignoreWarning = false)
        {
            if (businessInfo == null)
                throw new ArgumentNullException("businessInfo");
            this.OperationNumber = operationNumber;
            this._timingPoint = timingPoint;
            this._businessInfo = businessInfo;
            this._ignoreWarning = ignoreWarning;
            this._batchRequest = new BatchRequest();
            this._errors = new List<ValidationErrorInfo>();
            this._dataEntityIndexCount = new Dictionary<int, int>();
            this.FunctionLib = funcLib;
        }
        /// <summary>
        /// 操作编码
        /// 审核操作map的key-Audit
        /// 创建前置操作-BeforeCreate
        /// 状态变更操作-StatusConvert
        /// </summary>
        public string OperationNumber { get; private set; }

        public Enum_TimingPoint TimingPoint { get { return _timingPoint; } }

        /// <summary>
        /// 批量请求到内存计算
        /// </summary>
        public BatchRequest BatchRequest { get { return _batchRequest; } }

        /// <summary>
        /// 函数管理
        /// </summary>
        public FunctionManage FunctionLib { get; private set; }

        public OperateOption Option { get; set; }

        /// <summary>
        /// 忽略警告/提示级别的错误?默认为False
        /// </summary>
        public bool IgnoreWarning { get { return _ignoreWarning; } }

        /// <summary>
        /// 忽略校验数量限制
        /// </summary>
        public bool IgnoreValidateLimit { get; set; }
        /// <summary>
        /// 业务元数据信息
        /// </summary>
        public BusinessInfo BusinessInfo { get { return _businessInfo; } }

        /// <summary>
        /// 添加一个错误
        /// </summary>
        /// <param name="dataEntity">已在服务器端初步格式化后的单个实体(未被校验前的实体的虚拟只读属性BillKey)</param>
        /// <param name="errorInfo">错误信息</param>
        public virtual void AddError(object dataEntity, ValidationErrorInfo errorInfo)
        {
            if (errorInfo == null)
                throw new ArgumentNullException("errorInfo");
            // The error is kept whatever its level, but only levels other than Warning reach the
            // per-package count.
            this._errors.Add(errorInfo);
            bool isWarn = errorInfo.Level == ErrorLevel.Warning;
            if (!isWarn)
                AddDataEntityIndexCount(errorInfo);
        }

        private void AddDataEntityIndexCount(ValidationErrorInfo errorInfo)
        {
            int count;
            // The first error for a package starts its count at 1, and each later one adds 1.
            if (_dataEntityIndexCount.TryGetValue(errorInfo.DataEntityIndex, out count))
            {
                _dataEntityIndexCount[errorInfo.DataEntityIndex] = count + 1;
            }
            else
            {
                _dataEntityIndexCount.Add(errorInfo.DataEntityIndex, 1);
            }
        }

        /// <summary>
        /// 删除一个错误
        /// </summary>
        /// <param name="dataEntity">将被校验的单个实体(未被校验前的实体的虚拟只读属性BillKey)</param>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex">行索引</param>
        /// <param name="id">错误ID,标识错误类型ID</param>
        public virtual void RemoveError(object dataEntity, string fieldKey, int rowIndex, string id)
        {
        }
        /// <summary>
        /// 收敛错误
        /// </summary>
        public virtual void Demand()
        {
            if (this._errors.Count > 0)
            {
                // With IgnoreWarning on, a list holding only warnings passes; with it off, any
                // error, warnings included, makes Demand throw a ValidationException that carries
                // the whole list as an array.
                if (IgnoreWarning)
                {
                    int num = _errors.Where(p => p.Level != ErrorLevel.Warning).Count();
                    if (num > 0)
                        throw new ValidationException(Resource.ResManager.LoadKDString("校验出多个错误", "002022030011866", Resource.SubSystemType.BOS, new object[0]), _errors.ToArray());
                }
                else
                {
                    throw new ValidationException(Resource.ResManager.LoadKDString("校验出多个错误或警告", "002022030011869", Resource.SubSystemType.BOS, new object[0]), _errors.ToArray());
                }
            }
        }

        /// <summary>
        /// 校验是否有错误
        /// </summary>
        /// <returns></returns>
        public virtual bool HaveError()
        {
            if (this._errors.Count > 0)
            {
                if (IgnoreWarning)
                {
                    int num = _errors.Where(p => p.Level != ErrorLevel.Warning).Count();
                    if (num > 0)
                        return true;
                    else
                        return false;
                }
                else
                {
                    // Same rule as Demand, returning true wherever Demand would throw.
                    return this._errors.Count > 0;
                }
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// 是否超出允许最大错误上限
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="errorCount">最大错误数量假如为50 在超过50个错误后终断校验</param>
        /// <returns></returns>
        public bool ExceedErrorCount(ExtendedDataEntity dataEntity, int errorCount = 50)
        {
            //错误数量是否超过最大显示数量
            if (this._errors.Count == 0)
                return false;

            // The per-package check applies only once the whole list, warnings included, reaches
            // errorCount; for example, with the default 50, 60 errors overall and 50 non-warning
            // errors on package 3 give true for package 3 and false for a package with 10.
            if (this._errors.Count < errorCount)
                return false;

            // IgnoreValidateLimit switches the limit off entirely.
            if (this.IgnoreValidateLimit)
                return false;

            int count;
            //当前行错误数量是否超过50
            if (this._dataEntityIndexCount.TryGetValue(dataEntity.DataEntityIndex, out count))
            {
                if (count >= errorCount)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 获取错误
        /// </summary>
        public List<ValidationErrorInfo> Error()
        {
            if (this._errors.Count > 0)
            {
                // Returns the live list when it holds errors, so changes the caller makes affect
                // this context; when the list is empty, a new detached list is returned.
                return _errors;
            }
            else
            {
                return new List<ValidationErrorInfo>();
            }
        }
    }
}
