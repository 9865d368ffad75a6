/*
 * Holds a response to an interaction: the form result, plus a Responder id that every new instance
 * sets to a fresh GUID string.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Interaction
{
    [Serializable]
    public class RespondDataContext
    {
        public RespondDataContext()
        {
            this.Responder = System.Guid.NewGuid().ToString();
        }

        public InteractionFormResult FormResult { get; set; }

        public string Responder { get; private set; }
    }
}
