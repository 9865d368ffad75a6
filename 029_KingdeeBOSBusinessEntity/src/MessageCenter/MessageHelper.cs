/*
 * Lists the defined values of three enums: message types and message channels as int codes, and
 * remind types as enum values. Each method walks Enum.GetValues and converts each value back
 * through its name with Enum.TryParse before adding it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageHelper
    {
        public static int[] GetAllMessageTypes()
        {
            List<int> items = new List<int>();
            // GetValues yields one entry per named member, sorted by unsigned value. If two names
            // share a value, that value appears twice in the result.
            var typeArray = Enum.GetValues(typeof(MessageCenterMessageType));
            if (typeArray != null)
            {
                foreach (var type in typeArray)
                {
                    MessageCenterMessageType m;
                    // The name of a defined member parses back to that member, so each value is
                    // kept; the int cast gives its stored code.
                    if (Enum.TryParse<MessageCenterMessageType>(type.ToString(), out m))
                    {
                        items.Add((int)m);
                    }
                }
            }
            return items.ToArray();
        }

        public static int[] GetAllMessageChannels()
        {
            List<int> items = new List<int>();
            var typeArray = Enum.GetValues(typeof(MessageChannelType));
            if (typeArray != null)
            {
                foreach (var type in typeArray)
                {
                    MessageChannelType m;
                    if (Enum.TryParse<MessageChannelType>(type.ToString(), out m))
                    {
                        items.Add((int)m);
                    }
                }
            }
            return items.ToArray();
        }

        public static MessageRemindType[] GetAllMessageRemindTypes()
        {
            List<MessageRemindType> items = new List<MessageRemindType>();
            var typeArray = Enum.GetValues(typeof(MessageRemindType));
            if (typeArray != null)
            {
                foreach (var type in typeArray)
                {
                    MessageRemindType m;
                    if (Enum.TryParse<MessageRemindType>(type.ToString(), out m))
                    {
                        items.Add(m);
                    }
                }
            }
            return items.ToArray();
        }
    }
}
