/*
 * Lets an open parameter carry a read-write filter parameter.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    public interface IFilterOpenParamter
    {
        FilterParameter FilterParameter
        {
            get;
            set;
        }
    }
}
