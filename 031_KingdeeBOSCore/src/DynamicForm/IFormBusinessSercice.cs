using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
   /// <summary>
    /// 表单业务服务对象，表单业务服务用来绑定在表单的规则容器中，当某个规则容器依赖对象被触发时
    /// 通过动态创建此对象实例后来完成实际的业务工作
    /// </summary>
    public interface IFormBusinessSercice
    {
        /// <summary>
        /// 同过当前实例创建一个新实例
        /// </summary>
        IFormBusinessSercice GetNewInstance();

        /// <summary>
        /// 获取当前Service绑定的界面
        /// </summary>
        IDynamicFormView View { get;  }

        /// <summary>
        /// 获取服务参数
        /// </summary>
        FormBusinessServiceArgs ServiceArgs { get;  }

        /// <summary>
        /// 用户的业务服务对象，在此方法实现对该对象的初始化定制工作
        /// </summary>
        /// <param name="view">用户动态业务服务对象上下文</param>
        void Initialize(IDynamicFormView view);

        /// <summary>
        /// 用户的业务服务对象初始化方法，用户实现此方法并绑定到DynamicForm执行方法，则在动作发生的
        /// 时候就可以调用此方法完成自己的业务控制
        /// </summary>
        /// <param name="view">视图界面建议把</param>
        /// <param name="e">参数描述对象</param>
        void Initialize(IDynamicFormView view, FormBusinessServiceArgs e);
        /// <summary>
        /// 用户开发的业务服务对象的方法，会在Service的事件发生的时候被调用
        /// </summary>
        /// <param name="e">发生动态业务的参数，标识这样的一个动作的各种特征</param>
        void DoAction(FormBusinessServiceArgs e);

        /// <summary>
        /// 用于只能字段控制方法估计业务特征是否被满足，如果没有被满足允许返回否则返回去准允许
        /// </summary>
        /// <param name="e">发生动态业务的参数，标识这样的一个动作的各种特征</param>
        bool ValidateExpression(FormBusinessServiceArgs e);

        /// <summary>
        /// 动态服务对象默认规则容器触发类型
        /// </summary>
        RaiseEventType DefaultRaiseEventType { get; }

    }
}
