/*
 * Holds a validation id and a flag set of checks to skip; each IsIgnore property tests one bit, so
 * several can be true at once.
 */
namespace Kingdee.BOS.Core.NotePrint
{
    public class PrintValidateInfo
    {
        private string Id;

        private IgnoreType validateIgnoreType;

        public PrintValidateInfo(string id)
        {
            this.Id = id;
        }

        public string ID
        {
            get { return this.Id; }
        }

        public IgnoreType ValidateIgnoreType
        {
            get { return this.validateIgnoreType; }
            set { this.validateIgnoreType = value; }
        }

        /// <summary>
        /// True whenever the IgnorePrintCount bit is present, regardless of which other bits are
        /// set.
        /// </summary>
        public bool IsIgnorePrintCount
        {
            get { return (this.validateIgnoreType & IgnoreType.IgnorePrintCount) != 0; }
        }

        public bool IsIgnoreCheckApproved
        {
            get { return (this.validateIgnoreType & IgnoreType.IgnoreCheckApproved) != 0; }
        }
    }
}
