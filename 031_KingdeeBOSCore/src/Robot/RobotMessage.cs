/*
 * Serializable message shapes for robot list views. The text-with-url message and the two list
 * messages set a fixed type string in their constructors ("texturl", "listbutton", "listtext"),
 * and that string tells the kinds apart. The list messages start with an empty list of text/value
 * items for callers to fill, and morecount carries a count next to that list.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Robot
{
    #region 机器人列表视图消息定义
    [Serializable]
    public class RobotMessageTextWithUrl
    {
        public RobotMessageTextWithUrl(string text, string url)
        {
            // Here type has a public setter, unlike the two list messages, so it can be changed
            // after construction.
            type = "texturl";
            this.text = text;
            this.url = url;
        }

        public string type { get; set; }
        public string text { get; set; }
        public string url { get; set; }
    }

    [Serializable]
    public class RobotMessageTextWithValue
    {
        /// <summary>
        /// image is not set by this constructor and stays null until it is assigned.
        /// </summary>
        public RobotMessageTextWithValue(string text,string value)
        {
            this.text = text;
            this.value = value;
        }
        public string image { get; set; }
        public string text { get; set; }
        public string value { get; set; }
    }

    [Serializable]
    public class RobotMessageTextWithListButton
    {
        public RobotMessageTextWithListButton()
        {
            type = "listbutton";
            // list starts empty rather than null, so items can be added right away.
            list = new List<RobotMessageTextWithValue>();
        }
        public string image { get; set; }
        /// <summary>
        /// The private setter keeps type at its constructor value for code outside this class.
        /// </summary>
        public string type { get; private set; }
        public string text { get; set; }
        public int morecount { get; set; }
        public List<RobotMessageTextWithValue> list { get; set; }
    }

    [Serializable]
    public class RobotMessageTextWithListText
    {
        public RobotMessageTextWithListText()
        {
            type = "listtext";
            list = new List<RobotMessageTextWithValue>();
        }
        public string image { get; set; }
        public string type { get; private set; }
        public string text { get; set; }
        public int morecount { get; set; }
        public List<RobotMessageTextWithValue> list { get; set; }
    }

    #endregion
}
