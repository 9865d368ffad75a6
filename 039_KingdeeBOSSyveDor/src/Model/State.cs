using System;
using Kingdee.BOS.SyveDor.Util;


namespace Kingdee.BOS.SyveDor.Model
{
	/**
	 * 内部保存的状态
	 */
    public class State
    {

		public static State getState()
        {
			return new State();
		}

        public static bool IsEmpty(State state)
        {
			// A null state counts as empty, so callers need not check for null first.
			return state == null || state.Empty == true;
		}

		/// <summary>
		/// A shared instance; its public setters let any caller change it for everyone.
		/// </summary>
		public static State EMPTY_State = new State();

        private Object _deleted = null;
        private Object _created = null;
        private Object _changed = null;

		protected State() { }
		
		/**
		 * Gets whether the state holds no data
		 * @return true if deleted, created and changed are all null
		 */
		public bool Empty
        {
			get
			{
				return Object.ReferenceEquals(_deleted, null) 
				    && Object.ReferenceEquals(_created, null) 
				    && Object.ReferenceEquals(_changed, null);
			}
		}

		/**
		 * Gets the value of _changed
		 * @return the value of _changed
		 */
		public Object Changed
        {
			get
			{
				return this._changed;
			}
            set
            {
                this._changed = value;
            }
		}

		/**
		 * Gets the value of _created
		 * @return the value of _created
		 */
		public Object Created
        {
			get
			{
				return this._created;
			}
            set
            {
                this._created = value;
            }
		}

		/**
		 * Gets the value of _deleted
		 * @return the value of _deleted
		 */
		public Object Deleted
        {
			get
			{
				return this._deleted;
			}
            set
            {
                this._deleted = value;
            }
		}
	}
}
