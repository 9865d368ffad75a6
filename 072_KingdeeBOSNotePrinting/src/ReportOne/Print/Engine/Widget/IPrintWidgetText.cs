/*
 * Extends IPrintWidget with an original string value, an output value object, an output text
 * string and formatOutput.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    public interface IPrintWidgetText : IPrintWidget
    {
        void setOriValue(string value);

        string getOriValue();

        void setOutputValue(object value);

        object getOutputValue();

        void setOutputText(string text);

        string getOutputText();

        void formatOutput();
    }
}
