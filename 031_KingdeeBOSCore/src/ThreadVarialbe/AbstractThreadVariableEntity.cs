using System;

namespace Kingdee.BOS.Core.ThreadVarialbe
{
    /// <summary>
    /// 线程变量实体基类（ThreadVariable 按线程保存，线程结束时释放）
    /// </summary>
    public abstract class AbstractThreadVariableEntity : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
