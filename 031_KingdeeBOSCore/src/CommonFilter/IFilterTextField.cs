
/*
 * Text filter field that carries an integer database type value.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    public interface IFilterTextField
    {
        int DatabaseType { get; set; }
    }
}
