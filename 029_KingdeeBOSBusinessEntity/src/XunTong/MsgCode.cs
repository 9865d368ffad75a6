/*
 * Lists the status codes returned for address-book requests. Each named member's numeric value
 * equals the first EnumItem argument, and each also carries a Description.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity.Deployment;
using System.ComponentModel;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 通讯录返回状态值
    /// </summary>
    public enum MsgCode
    {
        /// <summary>
        /// None takes the default value 0 and has no EnumItem or Description attributes, unlike
        /// every other member.
        /// </summary>
        None,
        [EnumItem("101", "RepeatedRequests", "BOS")]
        [Description("请勿重复请求")]
        RepeatedRequests = 101,
        [EnumItem("102", "MidIsEmpty", "BOS")]
        [Description("mid为空")]
        MidIsEmpty = 102,
        [EnumItem("103", "ErrorMid", "BOS")]
        [Description("错误的mid")]
        ErrorMid = 103,
        [EnumItem("104", "DataEncryptionError", "BOS")]
        [Description("数据加密错误")]
        DataEncryptionError = 104,
        /// <summary>
        /// The values jump from 105 to 107, so no member has the value 106.
        /// </summary>
        [EnumItem("105", "DataBigError", "BOS")]
        [Description("数据大小超限")]//自己定义
        DataBigError = 105,
        [EnumItem("107", "DatabaseError", "BOS")]
        [Description("数据库中不存在数据，无法修改、删除")]
        DatabaseError = 107,
        [EnumItem("108", "DataEmptyError", "BOS")]
        [Description("待修改数据为空")]//自己定义
        DataEmptyError = 108,
        [EnumItem("109", "RequestJsonDataFormatError", "BOS")]
        [Description("JSON请求数据解析错误")]//自己定义
        RequestJsonDataFormatError = 109,
        [EnumItem("110", "MidNoEqualError", "BOS")]
        [Description("请求的MID与用户MID不一致")]
        MidNoEqualError = 110,
        /// <summary>
        /// The 200-range codes include success results such as 209 and 213, so a nonzero code does
        /// not always mean failure.
        /// </summary>
        [EnumItem("206", "UserHasExist", "BOS")]
        [Description("通讯录中已存在该用户")]
        UserHasExist = 206,
        [EnumItem("209", "UserImportSuccess", "BOS")]
        [Description("导入前同步数据到通讯录的请求成功")]
        UserImportSuccess = 209,
        [EnumItem("213", "UserUpdateSuccess", "BOS")]
        [Description("修改部门相关信息请求成功")]
        UserUpdateSuccess = 213
    }
}
