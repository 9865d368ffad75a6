/*
 * Bundles the inputs for an allocate or copy operation. The business info, current organization
 * and operation type are fixed by the constructor, which also sets the inheritance path and
 * operation number. The target organization, primary keys, log id, user id and run mode are filled
 * in later through setters. It has no behavior beyond storing these values.
 */
using Kingdee.BOS.Core.Enums;
using System;
using System.Collections.Generic;
using static Kingdee.BOS.Core.Enums.BOSEnums;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 表示分配和复制操作参数
    /// </summary>
    [Serializable]
    public class AllocateParameter
    {
        /// <summary>
        /// 初始化<see cref="AllocateParameter"/>的新实例
        /// </summary>
        /// <param name="businessInfo">该操作的业务信息</param>
        /// <param name="strInheritPath">继承路径</param>
        /// <param name="createOrgId">当前组织(视角)</param>
        /// <param name="allocateType">操作类型</param>
        /// <param name="operationNumber">操作标识</param>
        public AllocateParameter(BusinessInfo businessInfo, string strInheritPath, long createOrgId, Enu_AllocateType allocateType, string operationNumber)
        {
            this.BusinessInfo = businessInfo;
            CreateOrgId = createOrgId;
            AllocateType = allocateType;
            OperationNumber = operationNumber;
            InheritPath = strInheritPath;
            // Result logging is on by default; callers turn it off by setting IsLogResult.
            IsLogResult = true;
            // CreateTime is local time taken when the parameter object is built, not when the
            // operation runs.
            CreateTime = DateTime.Now;
            // AllocateUserId starts at 0 until a caller assigns one; PkId has no initializer and
            // stays null until set.
            AllocateUserId = 0L;
        }

        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 获取/设置一个值，该值标识是否记录操作日志
        /// </summary>
        public bool IsLogResult { get;set; }

        /// <summary>
        /// OperationNumber and InheritPath have public setters, unlike BusinessInfo, CreateOrgId
        /// and AllocateType, which cannot change after construction.
        /// </summary>
        public string OperationNumber { get; set; }

        #region Properties

        /// <summary>
        /// 获取该操作的业务信息
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 获取继承路径
        /// </summary>
        public string InheritPath { get; set; }

        /// <summary>
        /// 当前组织(视角)
        /// </summary>
        public long CreateOrgId { get; private set; }

        /// <summary>
        /// 获取操作类型
        /// </summary>
        public Enu_AllocateType AllocateType { get; private set; }

        /// <summary>
        /// 主键标识集合
        /// </summary>
        public List<Object> PkId { get; set; }

        //目标组织DestOrgId
        public long DestOrgId
        {
            get;
            set;
        }

        //目标组织DestOrgName
        public string DestOrgName
        {
            get;
            set;
        }

        //分配记录的日志标识FAllocateLogID
        public int AllocateLogId { get; set; }

        /// <summary>
        /// 分配成功后，自动提交和审核
        /// </summary>
        public bool AutoSubmitAndAudit { get; set; }

        /// <summary>
        /// 分配用户ID
        /// </summary>
        public long AllocateUserId { get; set; }

        public string RunWay { get; set; }//运行方式

        #endregion
    }
}
