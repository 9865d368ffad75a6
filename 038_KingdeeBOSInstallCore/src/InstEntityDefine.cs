using Kingdee.BOS;
using Kingdee.BOS.Package.ProductModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web.Hosting;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Base for the results the installer returns. Code, Msg and InstallID are plain strings; no
    /// value set for Code is fixed here.
    /// </summary>
    public class InstallRetBase
    {
        /// <summary>
        /// 结果代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 结果消息
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 安装记录ID
        /// </summary>
        public string InstallID { get; set; }
    }

    /// <summary>
    /// 安装日志信息
    /// </summary>
    public class InstallLogInfo
    {
        /// <summary>
        /// 日志分组（如：InstallLog,FatalErrorLog等）
        /// </summary>
        public string Group { get; set; }
        /// <summary>
        /// 日志标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 安装记录ID
        /// </summary>
        public string InstallID { get; set; }
        /// <summary>
        /// 当前用户
        /// </summary>
        public string Invoker { get; set; }
        /// <summary>
        /// 日志消息
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime OccurTime { get; set; }
        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime PostTime { get; set; }

        /**************控制台日志使用字段开始********************/
        /// <summary>
        /// 日志类型（用于控制台日志，如：Info,Warn,Error等）
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 计算机名
        /// </summary>
        public string MachineName { get; set; }
        /// <summary>
        /// 部署项
        /// </summary>
        public string DeployItem { get; set; }
        /// <summary>
        /// 合法性项
        /// </summary>
        public string DCItem { get; set; }

        /**************控制台日志使用字段结束********************/
    }

    /// <summary>
    /// 消息展示集合
    /// </summary>
    public class CollectionBase<T>
    {
        /// <summary>
        /// Starts List empty so Add works on a new instance. List has a public setter, so assigning
        /// null later makes Add throw.
        /// </summary>
        public CollectionBase()
        {
            List = new List<T>();
        }
        /// <summary>
        /// 对象集合
        /// </summary>
        public List<T> List { set; get; }
        /// <summary>
        /// 总数
        /// </summary>
        public long TotalRecords { set; get; }

        /// <summary>
        /// Appends without any duplicate check and leaves TotalRecords as it is, so TotalRecords
        /// can differ from List.Count; it holds the overall total, which may exceed one page.
        /// </summary>
        public void Add(T item)
        {
            List.Add(item);
        }
    }
    /// <summary>
    /// Concrete type for log queries, since a closed generic type carries a fixed name in
    /// serialized output.
    /// </summary>
    public class InstallLogInfoColletion : CollectionBase<InstallLogInfo> { }

    /// <summary>
    /// 日志查询条件
    /// </summary>
    public class InstallLogQuery
    {
        /// <summary>
        /// 安装记录ID
        /// </summary>
        public string InstallID { get; set; }
        /// <summary>
        /// 日志分组
        /// </summary>
        public string Group { get; set; }
        /// <summary>
        /// 日志类型
        /// </summary>
        public string LogType { get; set; }
        /// <summary>
        /// 自定义SQL
        /// </summary>
        public string CustomQuery { get; set; }
    }


    /// <summary>
    /// 数据中心基本信息
    /// </summary>
    [DataContractAttribute]
    [Serializable]
    public class DCNewInfo
    {
        /// <summary>
        /// 数据中心序号ID
        /// </summary>
        [DataMemberAttribute]
        public string DCID { get; set; }

        /// <summary>
        /// 数据中心ID
        /// </summary>
        [DataMemberAttribute]
        public string DataCenterID { get; set; }
        /// <summary>
        /// 数据中心名称
        /// </summary>
        [DataMemberAttribute]
        public string AttributeCode { get; set; }
        /// <summary>
        /// 部署程序要求的BOS基本程序集的相关版本号
        /// </summary>
        [DataMemberAttribute]
        public string BOSVersion { get; set; }
        /// <summary>
        /// 数据中心编码
        /// </summary>
        [DataMemberAttribute]
        public string Number { get; set; }
        /// <summary>
        /// 发布包号
        /// </summary>
        [DataMemberAttribute]
        public string PTNo { get; set; }
        /// <summary>
        /// 数据中心对应的备份业务库数据库连接串服务器
        /// </summary>
        [DataMemberAttribute]
        public string DBServer { get; set; }
        /// <summary>
        /// 数据中心对应的备份业务库数据库连接串数据库
        /// </summary>
        [DataMemberAttribute]
        public string DBName { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        [DataMemberAttribute]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 上传日期
        /// </summary>
        [DataMemberAttribute]
        public DateTime? UploadDate { get; set; }
    }
}
