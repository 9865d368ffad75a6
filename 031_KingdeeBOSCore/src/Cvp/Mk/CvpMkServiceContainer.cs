/*
 * Keeps a static registry of masking service prototypes keyed by GetServiceKey, filled once by the
 * static constructor. CreateInstance never hands out a prototype; it asks the prototype for a new
 * instance and configures it with the rule string. The two GetCvpMkServices overloads map rule
 * lists onto these instances and drop rules whose key is not registered.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    /// <summary>
    /// 脱敏服务容器
    /// </summary>
    public class CvpMkServiceContainer
    {
        private static ConcurrentDictionary<string, AbstractCvpMkService> _serviceList;

        static CvpMkServiceContainer()
        {
            RegistMkService();
        }

        /// <summary>
        /// 脱敏服务初始化注册
        /// </summary>
        private static void RegistMkService()
        {
            _serviceList = new ConcurrentDictionary<string, AbstractCvpMkService>();
            List<AbstractCvpMkService> sps = new List<AbstractCvpMkService>
            {
                new CvpMskMaskingService()
            };
            foreach (var service in sps)
            {
                // AddOrUpdate means a later service with the same key replaces the earlier one.
                _serviceList.AddOrUpdate(service.GetServiceKey(), service, (key, val) => { return service; });
            }
        }

        /// <summary>
        /// 创建服务实例
        /// </summary>
        /// <param name="serviceKey"></param>
        /// <returns></returns>
        public static AbstractCvpMkService CreateInstance(string serviceKey,string rule)
        {
            if (!_serviceList.ContainsKey(serviceKey))
            {
                return null;
            }
            // Each call builds a fresh instance, so decoded parameters are never shared between
            // rules.
            AbstractCvpMkService newInstance = _serviceList[serviceKey].CreateNewInstance();
            newInstance.InitArgs(rule);
            return newInstance;
        }

        /// <summary>
        /// 根据脱敏ID集合，返回脱敏规则集合
        /// 因为从管理角度，是可以编辑规则的，所以只能实时获取
        /// </summary>
        /// <returns></returns>
        public static List<AbstractCvpMkService> GetCvpMkServices(List<CvpMskRule> mkRule)
        {
            // A null or empty list returns null, not an empty list. A non-empty list whose keys
            // are all unknown returns an empty list.
            if (mkRule == null || mkRule.Count==0)
            {
                return null;
            }
            List<AbstractCvpMkService> result = new List<AbstractCvpMkService>();
            AbstractCvpMkService service;
            foreach (var rule in mkRule)
            {
                // CvpMkType picks the service and Rule is passed through to InitArgs.
                service = CreateInstance(rule.CvpMkType, rule.Rule);
                if (service != null)
                {
                    result.Add(service);
                }
            }
            return result;
        }

        public static List<AbstractCvpMkService> GetCvpMkServices(List<CvpMkRuleDetail> mkRule)
        {
            if (mkRule == null || mkRule.Count == 0)
            {
                return null;
            }
            List<AbstractCvpMkService> result = new List<AbstractCvpMkService>();
            AbstractCvpMkService service;
            foreach (var rule in mkRule)
            {
                service = CreateInstance(rule.MkMode, rule.Rule);
                if(service!=null)
                {
                    result.Add(service);
                }
            }
            return result;
        }

    }


}
