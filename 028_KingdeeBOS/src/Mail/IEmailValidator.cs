/*
 * Disposable e-mail validator that reports failure text through a ref string.
 */
using System;

namespace Kingdee.BOS.Mail
{
    /// <summary>
    /// 邮件验证接口
    /// </summary>
    public interface IEmailValidator : IDisposable
    {
        bool Validate(ref string error);
    }
}
