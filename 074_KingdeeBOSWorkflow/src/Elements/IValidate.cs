/*
 * Validate returns nothing, so implementers report their problems into the ValidationStream passed
 * in.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    public interface IValidate
    {
        void Validate(ValidationStream stream);
    }
}
