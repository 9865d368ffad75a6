/*
 * Holds one named reference: its name, the text it refers to, a macro type that starts at 1, and a
 * hidden flag.
 */
namespace Kingdee.BOS.SyveDor.Model
{
    public class KDName
    {
        public KDName(string name)
        {
            this._name = name;
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private bool _visiable;

        /// <summary>
        /// Hidden is stored inverted and the backing field starts false, so a newly built name
        /// reports Hidden as true until it is set.
        /// </summary>
        public bool Hidden
        {
            get { return !(this._visiable); }
            set { this._visiable = !value; }
        }

        private string _refersTo;

        public string RefersTo
        {
            get { return _refersTo; }
            set { _refersTo = value; }
        }

        private long _macroType = 1L;

        public long MacroType
        {
            get { return _macroType; }
            set { _macroType = value; }
        }
    }
}
