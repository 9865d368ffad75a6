/*
 * Describes one voice robot setting field: its id, title, current Value and Name, the Operate mode
 * and its option Items. Only Para has StringEnumConverter, so Para serializes as a member name
 * while PaymentType serializes as a number.
 */
using IxbeNo.FIN.Core.Mobile;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;


namespace IxbeNo.FIN.Core.Object.ER
{
    public class MobVoiceRobotConfigurationDetail
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }
        public string Name { get; set; }
        public FINMobileEnums.PaymentType PaymentType { get; set; }
        public string AccountName { get; set; }
        public string Operate { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public FINMobileEnums.MobErRobotOperatPara Para { get; set; }

        public List<BorrowStrategy> Items { get; set; }

    }
}
