/*
 * Base for elements placed on a note printout. It holds an X and Y position and reports text as
 * its type unless a subclass overrides it. It writes type, x and y into a new JSON object, which
 * the shown subclasses extend with their own keys.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    public abstract class NotePrintElementBase : INotePrintElement
    {

        public virtual NotePrintElementType Type
        {
            get { return NotePrintElementType.text; }
        }

        public virtual double X
        {
            get;
            set;
        }

        public virtual double Y
        {
            get;
            set;
        }

        public virtual JSONObject ToJSONObject()
        {
            JSONObject pnt = new JSONObject();
            // The type is written by its enum member name, for example box or circle.
            pnt.Put("type", this.Type.ToString());
            pnt.Put("x", this.X);
            pnt.Put("y", this.Y);
            return pnt;
        }
    }
}
