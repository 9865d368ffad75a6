/*
 * Holds a bill form id and free text as one routing request, set through the two-argument
 * constructor or the setters, with ToString rendering {billFormId=..., text=...}.
 */
namespace Kingdee.BOS.FullTextSearch.Model
{
    public class NLURoute
    {

        private string billFormId;

        private string text;

        /// <summary>
        /// Leaves both fields null until the setters are called.
        /// </summary>
        public NLURoute()
        {
        }

        public NLURoute(string billFormId, string text)
        {
            this.billFormId = billFormId;
            this.text = text;
        }

        public override string ToString()
        {
            return "{billFormId=" + billFormId + ", text=" + text + "}";
        }



        public string BillFormId
        {
            get
            {
                return billFormId;
            }
            set
            {
                this.billFormId = value;
            }
        }



        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                this.text = value;
            }
        }



    }
}
