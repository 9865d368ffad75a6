/*
 * Event data that gives a plug-in the conversion rules together with the enum items built for
 * them. Both lists are stored as given and exposed only through getters, so a handler changes the
 * choices by editing the lists in place, not by replacing them.
 */
using Kingdee.BOS.Core.Metadata.ConvertElement;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    public class ChangeConvertRuleEnumListEventArgs : EventArgs
    {
        private List<ConvertRuleElement> _convertrules;
        private List<Metadata.EnumItem> _convertRuleEnumList;

        public ChangeConvertRuleEnumListEventArgs(List<ConvertRuleElement> convertrules, List<Metadata.EnumItem> convertRuleEnumList)
        {
            this._convertrules = convertrules;
            this._convertRuleEnumList = convertRuleEnumList;
        }
        public List<ConvertRuleElement> Convertrules
        {
            get
            {
                return this._convertrules;
            }
        }

        public List<Metadata.EnumItem> ConvertRuleEnumList
        {
            get
            {
                return this._convertRuleEnumList;
            }
        }
    }
}
