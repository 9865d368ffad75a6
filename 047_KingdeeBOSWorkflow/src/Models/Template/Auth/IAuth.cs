/*
 * Internal interface that requires only a readable and writable long Id.
 */
namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    interface IAuth
    {
        long Id { get; set; }
    }
}
