/*
 * Enumerations for the change state of a business object, the source of a menu click, the stage of
 * an operation event, the tip display speed and the default user picture. BusinessObjectStatus
 * uses 0, 16 and 32 rather than consecutive values.
 */
namespace Kingdee.BOS.BusinessEntity
{
    public enum BusinessObjectStatus
    {
        Updated = 0,
        Added = 16,
        Deleted = 32
    }

    public enum MenuClickSourceType
    {
        Search = 0,
        CommonFunc = 1,
        MainSystemMenu = 2,
        CommonFuncGroup = 3
    }

    public enum OperationEvent
    {
        None = 0,
        Before = 1,
        After = 2,
        BeforeOperation = 3,
        AfterOperation = 4,
        AfterCallDBService = 5,
        AfterExecuteOperationTransaction = 6,
        AfterEvent = 7,
        End = 8,
        Save = 9
    }

    public enum SystemTipsShowRule
    {
        Quick = 0,
        Moderate = 1,
        Slow = 2,
        Close = 3
    }

    public enum UserDefaultPic
    {
        None = 0,
        VelvaLiaUserPic = 1,
        ThridUserPic = 2,
        PCUserPic = 3
    }
}
