namespace Kingdee.BOS.Workflow.Enums
{
    public enum ValidateLevel
    {
        ModelLevel = 0x63,
        PublishLevel = 0
    }
}
