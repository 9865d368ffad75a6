/*
 * Maps numeric operation ids to the web service classes that run them and creates a fresh instance
 * for each request. The static constructor fills the table once. CreateInstance looks up the id
 * and uses Activator, returning null with a log entry for unknown ids.
 */
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    internal class OperationTypeContainer
    {
        /// <summary>
        /// OperationTypeTypeList
        /// </summary>
        public static Dictionary<long, Type> _operationTypeTypeList;

        /// <summary>
        /// _registered
        /// </summary>
        private static bool _registered = false;

       
        /// <summary>
        /// 静态构造
        /// </summary>
        static OperationTypeContainer()
        {
            RegistOperationType();
        }



        /// <summary>
        /// 注册与主操作有关的各项操作
        /// </summary>
        private static void RegistOperationType()
        {
            // The flag prevents rebuilding the table, and it is set only after all nine entries
            // are added.
            if (!_registered)
            {
                _operationTypeTypeList = new Dictionary<long, Type>();
                //查看Web接口
                _operationTypeTypeList.Add(10L, typeof(View));
                //保存Web接口
                _operationTypeTypeList.Add(8L, typeof(Save));
                //提交Web接口
                _operationTypeTypeList.Add(9L, typeof(Submit));

                //审核Web接口
                _operationTypeTypeList.Add(1L, typeof(Audit));

                //删除Web接口
                _operationTypeTypeList.Add(3L, typeof(Delete));

                //反审核Web接口
                _operationTypeTypeList.Add(26L, typeof(UnAudit));

                //禁用与反禁用Web接口
                _operationTypeTypeList.Add(38L, typeof(StatusConvert));

                // 特殊处理
                _operationTypeTypeList.Add(45L, typeof(DoNothing));

                //暂存Web接口
                _operationTypeTypeList.Add(40L, typeof(Draft));

                _registered = true;
            }
        }

        /// <summary>
        /// 得到服务实例
        /// </summary>
        /// <param name="operationId"></param>
        /// <returns></returns>
        internal static object CreateInstance(long operationId)
        {
            if (!_registered)
            {
                RegistOperationType();
            }
            Type serviceType;
            if (_operationTypeTypeList.TryGetValue(operationId, out serviceType))
            {
                // Each call returns a new object, so no service state is shared between requests;
                // for example, id 45 yields a new DoNothing.
                return Activator.CreateInstance(serviceType);
            }
            // Callers get null for an unregistered id such as 2 and must check for it.
            WebServiceLog.WriteLog("", string.Format("operationId={0}'s service interface not found ", operationId), true);
            return null;
        }
    }
}
