using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check
{
    /// <summary>
    /// An error found when checking a template: the label of what it concerns (e.g. a data source
    /// or an element) and the messages added for it.
    /// </summary>
    public class ErrorInfo
    {
        private readonly string _name;
        private readonly List<string> _infos = new List<string>();

        public ErrorInfo(string name)
        {
            this._name = name;
        }

        public void addInfo(string info)
        {
            this._infos.Add(info);
        }

        public int getInfosSize()
        {
            return this._infos.Count;
        }
    }
}
