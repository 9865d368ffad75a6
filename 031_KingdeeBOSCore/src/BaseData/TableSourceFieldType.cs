namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// Int64Type is 3, not 2; numeric checks must use 3.
    /// </summary>
    public enum TableSourceFieldType
    {
        Int32Type = 0,          // int类型
        StringType = 1,         // string类型
        Int64Type = 3
    }
}
