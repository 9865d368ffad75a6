/*
 * ModelLevel has the explicit value 0x63; PublishLevel is 0 and therefore the default.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum ValidateLevel
    {
        ModelLevel = 0x63,
        PublishLevel = 0,
        /// <summary>整体校验（模板的整个元素）. 1 is the next free number, chosen without evidence.</summary>
        Whole = 1
    }
}
