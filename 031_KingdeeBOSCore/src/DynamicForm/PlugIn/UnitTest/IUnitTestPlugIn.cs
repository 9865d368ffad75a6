using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 单元测试插件接口
    /// </summary>
    public interface IUnitTestPlugIn
    {
        /// <summary>
        /// 检查单元测试是否已经中断，该接口将会由每个插件自行调用
        /// 为了不影响性能，应该需要检查单元测试是否已经中断的地方
        /// 进行调用
        /// </summary>
        bool IsAborted();

        /// <summary>
        /// 单元测试创建时触发
        /// 使用此方法前进行窗体插件的测试类测试是否被正常的创建出来
        /// </summary>
        void OnCreatePlugIn(UnitTestContext testContext);

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="view">窗体视图接口</param>
        /// <param name="testService">单元测试服务接口</param>
        /// <param name="requestService">窗体请求服务接口</param>
        void Initialize(IDynamicFormViewService view, ITestService testService, IRequestService requestService);

        /// <summary>
        /// 用于自定义测试
        /// </summary>
        /// <param name="testResult">自定义结果</param>
        void CustomTest(TestObjectResult testResult);

        /// <summary>
        /// 单元测试过程结果集合
        /// </summary>
        List<string> UnitTestResult { get; }
    }
}
