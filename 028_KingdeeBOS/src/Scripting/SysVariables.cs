/*
 * Exposes a fixed set of read-only system values to dynamic callers as member reads, such as the
 * current time, date limits and facts from the BOS Context. Each read is resolved in TryGetMember
 * and computed at that moment from the clock or from the Context passed to the constructor.
 * Assignment of any member is refused.
 */
using System;
using System.Dynamic;

using Kingdee.BOS;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 系统变量放置对象
    /// </summary>
    public sealed class SysVariables : DynamicObject
    {
        /// <summary>
        /// bos上下文
        /// </summary>
        private Context _bosContext;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bosContext"></param>
        public SysVariables(Context bosContext)
        {
            // Kept as given; the user, organization, service type, multi-org and ctx reads all go
            // through it.
            _bosContext = bosContext;
        }

        /// <summary>
        /// 获取对应属性
        /// </summary>
        /// <param name="binder"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            // Names are matched after ToLowerInvariant, so CurrentOrgId, currentorgid and
            // CURRENTORGID all select the same case.
            switch (binder.Name.ToLowerInvariant())
            {
                case "currentlongdate":
                    result = this.GetLongDate();
                    break;

                case "currentshortdate":
                    result = this.GetShortDate();
                    break;

                case "maxdate":
                    result = this.GetMaxDate();
                    break;

                case "mindate":
                    result = this.GetMinDate();
                    break;

                case "userid":
                    result = this.GetUser();
                    break;

                case "currentorgid":
                    result = this.GetCurrentOrgId();
                    break;

                // The name null yields a null result while still reporting success.
                case "null":
                    result = this.GetNullValue();
                    break;

                case "ctx":
                    result = _bosContext;
                    break;
                case "servicetype":
                    result = GetServicetype();
                    break;
                case "ismultiorg":
                    result = GetMultiOrg();
                    break;
                default:
                    // An unknown name throws NotSupportedException with the name appended instead
                    // of returning false. The failure therefore reaches the caller as that
                    // exception rather than as the binder's default missing-member error.
                    throw new NotSupportedException(ResManager.LoadKDString("无效的系统变量： ", "002016030001198", SubSystemType.SCR) + binder.Name);
            }
            return true;
        }

        /// <summary>
        /// 不允许改变系统变量
        /// </summary>
        /// <param name="binder"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Every assignment throws, whatever the name or value.
            throw new NotSupportedException(ResManager.LoadKDString("系统变量不允许对齐进行赋值的操作", "002016030001201", SubSystemType.SCR));
        }

        #region GetSysData

        /// <summary>
        /// 获取当前系统时间
        /// </summary>
        /// <returns></returns>
        private DateTime GetLongDate(params object[] parameters)
        {
            // Read afresh on each access, so two reads in one evaluation can differ.
            return DateTime.Now;
        }

        /// <summary>
        /// 获取今天
        /// </summary>
        /// <returns></returns>
        private DateTime GetShortDate(params object[] parameters)
        {
            // Today's date at midnight, local time, without the time of day.
            return DateTime.Today;
        }

        /// <summary>
        /// 返回当前系统支持的最大日期
        /// </summary>
        /// <returns></returns>
        private DateTime GetMaxDate(params object[] parameters)
        {
            // DateTime.MaxValue, the last tick of year 9999.
            return DateTime.MaxValue;
        }

        /// <summary>
        /// 返回当前系统支持的最小日期
        /// </summary>
        /// <returns></returns>
        private DateTime GetMinDate(params object[] parameters)
        {
            // DateTime.MinValue, midnight on the first day of year 1.
            return DateTime.MinValue;
        }

        /// <summary>
        /// 获取用户标识符
        /// </summary>
        /// <returns></returns>
        private object GetUser(params object[] parameters)
        {
            return _bosContext.UserId;
        }

        /// <summary>
        /// 获取当前业务组织标识
        /// </summary>
        /// <returns></returns>
        private object GetCurrentOrgId(params object[] parameters)
        {
            // Reads through CurrentOrganizationInfo, which has to be set on the Context for this
            // to succeed.
            return _bosContext.CurrentOrganizationInfo.ID;
        }

        /// <summary>
        /// 获取服务类型
        /// </summary>
        /// <returns></returns>
        private object GetServicetype(params object[] parameters)
        {
            // Convert.ToInt32 turns the ServiceType value into a plain int; for example, an enum
            // member with value 2 reads as 2.
            return Convert.ToInt32(_bosContext.ServiceType);
        }

        /// <summary>
        /// 获取组织隔离状态
        /// </summary>
        /// <returns></returns>
        private object GetMultiOrg(params object[] parameters)
        {
            return _bosContext.IsMultiOrg;
        }

        /// <summary>
        /// 获取空值
        /// </summary>
        /// <returns></returns>
        private object GetNullValue(params object[] parameters)
        {
            return null;
        }

        #endregion
    }
}
