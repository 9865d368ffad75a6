// Own contracts of Kingdee.BOS.Contracts, named by ServiceFactory's table and implemented by 061's
// BusNotice/Warn/Operate/PublicMessageTemplateService (each derives MessageTemplateService). Callers
// (073's helpers) call only the IMessageTemplateService members on them.
namespace Kingdee.BOS.Contracts.MessageCenter
{
    public interface IBusNoticeMessageTemplateService : IMessageTemplateService
    {
    }

    public interface IWarnMessageTemplateService : IMessageTemplateService
    {
    }

    public interface IOperateMessageTemplateService : IMessageTemplateService
    {
    }

    public interface IPublicMessageTemplateService : IMessageTemplateService
    {
    }
}
