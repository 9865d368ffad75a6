/*
 * Forum post response: the CloudApiInfo envelope plus errmsg, and a ForumTopicdata that holds the
 * post's subject and tid as strings.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class ForumTopicResult : CloudApiInfo
    {
        public ForumTopicdata data { get; set; }

        public string errmsg { get; set; }
    }

    public class ForumTopicdata
    {
        public string subject { get; set; } //帖子标题

        public string tid { get; set; } //帖子ID
    }
}
