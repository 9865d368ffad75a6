// Deploy contract data types (namespace Kingdee.BOS.DeployService.Contract), as the deploy service reads and fills them.
using System;
using System.Collections.Generic;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;

namespace Kingdee.BOS.DeployService.Contract
{
    /// <summary>数据模型包启用时，已有对象的处理方式</summary>
    [Serializable]
    public enum OverridePolicy
    {
        /// <summary>
        /// Replace and Skip are the only two policies; StartDMArg.Ploicy carries the chosen one,
        /// and because it is an enum field it starts as Replace (0) until set.
        /// </summary>
        Replace = 0,
        Skip = 1
    }

    /// <summary>数据模型包的元素类别（按阶段分批启用，可组合）</summary>
    [Flags]
    [Serializable]
    public enum DataModelElementType
    {
        /// <summary>
        /// Each stage is a separate bit, so stages combine with |. For example, DBScheme | Script =
        /// 3 and all five together = 31. None (0) selects no stage, so test a stage with a bitwise
        /// AND rather than equality.
        /// </summary>
        None = 0,
        DBScheme = 1,
        Script = 2,
        MetaAndPerInsert = 4,
        DependentData = 8,
        BOSMDLData = 16
    }

    [Serializable]
    public class ResultInfo
    {
        /// <summary>
        /// Leaves Successful false and Message null until they are set.
        /// </summary>
        public ResultInfo()
        {
        }

        /// <summary>
        /// success defaults to true, so new ResultInfo(msg) reports success; a failure must pass
        /// false explicitly.
        /// </summary>
        public ResultInfo(string message, bool success = true)
        {
            Message = message;
            Successful = success;
        }

        public bool Successful { get; set; }

        public string Message { get; set; }
    }

    [Serializable]
    public class ResultInfo<T> : ResultInfo
    {
        public ResultInfo()
        {
        }

        /// <summary>
        /// Message and success go through the base constructor, so the same true default applies.
        /// Result holds the payload, such as the lists returned by IWebServerDeployer.GetVDList and
        /// GetWebSites.
        /// </summary>
        public ResultInfo(string message, T ret, bool success = true)
            : base(message, success)
        {
            Result = ret;
        }

        public T Result { get; set; }
    }

    /// <summary>导入、启用、移除包时的冲突信息</summary>
    [Serializable]
    public class ConflictInfo
    {
        /// <summary>
        /// None of these lists is initialized here, so any of them may be null rather than empty
        /// when read.
        /// </summary>
        public List<string> NotImportedPackages { get; set; }

        public List<string> ExclusivePackages { get; set; }

        public List<string> NotStoppedPackages { get; set; }

        public List<string> UsingPackagesWhenRemove { get; set; }

        public List<string> NeedImportedPackages { get; set; }

        public List<string> NeedStartedPackages { get; set; }

        public List<string> NeedRemovedPackages { get; set; }

        public List<BusinessObject> RepeatedBusinessObjects { get; set; }
    }

    /// <summary>在一个数据中心启用一个数据模型包的参数</summary>
    [Serializable]
    public class StartDMArg
    {
        public AbstarctDataCenterInfo DCInfo { get; set; }

        public DataModel DM { get; set; }

        /// <summary>
        /// May hold several flags at once, selecting which stages of the data model package this
        /// call starts.
        /// </summary>
        public DataModelElementType ElementType { get; set; }

        public StartArg StartArg { get; set; }

        public string PkgFullPath { get; set; }

        public OverridePolicy Ploicy { get; set; }
    }
}
