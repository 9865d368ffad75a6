using System;

namespace Kingdee.BOS.Core.Log
{
    /// <summary>
    /// 日志对象
    /// 字段名称与日志记录表中的字段对象一一对应
    /// </summary>
    [Serializable]
    public class LogObject
    {
        /// <summary>
        /// This starts as null, but the Description getter turns null into an empty string, so
        /// readers never get null even after null is assigned.
        /// </summary>
        string _strDescription = null;

        /// <summary>
        /// 构造方法
        /// 初始化默认值
        /// </summary>
        public LogObject()
        {
            // Text fields start as empty strings so log rows are never written with null in these
            // columns; EncodeId is not initialised and can still be null.
            this.pkValue = "";  
            this.SubSystemId = "";  
            this.Description = "";
            this.ObjectTypeId = "";
            this.OperateName = "";
        }

        /// <summary>
        /// 单据pkValue
        /// </summary>
        public string pkValue { get; set; }

        /// <summary>
        /// 单据编码，用于记录日志
        /// </summary>
        public string EncodeId { get; set; }

        /// <summary>
        /// 操作环境
        /// </summary>
        public OperatingEnvironment Environment { get; set; }

        /// <summary>
        /// 所属系统
        /// </summary>
        public string SubSystemId { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                // The getter turns a stored null into an empty string and keeps it, so after this,
                // reads return an empty string instead of null.
                if (_strDescription == null)
                {
                    _strDescription = "";
                }
                return _strDescription;
            }
            set
            {
                _strDescription = value;
            }
        }

        /// <summary>
        /// 前台菜单或者业务对象标识，用于记录日志
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 操作环境
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 数据组织
        /// </summary>
        public long BizOrgId { get; set; }

        /// <summary>
        /// 耗时
        /// </summary>
        public Double? TimeConsuming { get; set; }
    }
}
