using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 操作插件接口,动态窗体服务调用框架用户操作标准操作的接口
    /// </summary>
    public interface IFormOperation
    {
        /// <summary>
        /// 获取当前视图界面
        /// </summary>
        IDynamicFormView View { get; }

        /// <summary>
        /// 标准框架操作定义
        /// </summary>
        FormOperation FormOperation { get; set; }

        /// <summary>
        /// 标准业务实体InnerKey，表示一个操作需要操作的实体
        /// </summary>
        string EntityKey { get; set; }

        /// <summary>
        /// 执行操作
        /// </summary>
        bool Execute();

        /// <summary>
        /// 执行操作
        /// </summary>
        bool Execute(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf);

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="view">视图界面对象</param>
        void Initialize(IDynamicFormView view);

        /// <summary>
        /// 操作执行前的权限检查, 请注意, bShowMessage为 true返回结果无效, true/false交织判断是无效的显示消息行为
        /// 如在框架打开时如需权限判断, 请直接使用 IDynamicFormState的SetEnabled方法
        /// </summary>
        /// <param name="pk">授权的数据包主键，在保存的时候传入的是DynamicObject.Pk的值，一般情况下审核反审核是存储过程传入的是数组</param>
        /// <param name="bShowMessage">是否在无权限的时候弹出提示消息</param>
        /// <param name="strPermissionItemId">如果这个字段传入，则使用此值作为权限项的Id，否则，根据当前状态来推算一个门户的值</param>
        /// <param name="bUseFilterScope">是否以过滤的授权范围为值进行检查菜单权限，门户-菜单权限需要此值为false</param>
        /// <returns>True：操作有权限，False：操作无权限</returns>
        bool FuncPermissionAuth(string pk = "", bool bShowMessage = true, string strPermissionItemId = "", bool bUseFilterScope = true);

        /// <summary>
        /// 获取此实例的克隆体
        /// </summary>
        IFormOperation GetNewInstance();

    }
}
