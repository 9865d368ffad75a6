/*
 * Reply shape with an errcode, a success flag, and description and message text.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class ShieldResponse
    {
        public int errcode { get; set; }
        public Boolean success { get; set; }
        public string description { get; set; }
        public string message { get; set; }
    }
}
