/*
 * Serializable record of one console sub-function: its ids, localized name, number, sort position
 * Seq and an integer IsDefault value.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    [Serializable]
    [JsonWithInstClassName]
    public class ConsoleSubFunc
    {
        public string SubFuncID { get; set; }

        public string SubSystemID { get; set; }

        public LocaleValue Name { get; set; }

        public string Number { get; set; }

        public int Seq { get; set; }

        public int IsDefault { get; set; }
    }
}
