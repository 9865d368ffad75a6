/*
 * Main console enumerations for the data view card type, the menu level and menu setting validity.
 * MenuLevelType runs from UnKnown at 0 to MenuLevel2 at 4.
 */
namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    public enum DataViewCardType
    {
        ConsoleDataViewCard = 0,
        SubSystemDataViewCard = 1
    }

    public enum MenuLevelType
    {
        UnKnown = 0,
        TopClass = 1,
        SubSystem = 2,
        MenuLevel1 = 3,
        MenuLevel2 = 4
    }

    public enum MenuSettingStatus
    {
        InvaliStatus = 0,
        ValidStatus = 1
    }
}
