/*
 * Supplies the credentials and REST path templates for a social-network service. The app key,
 * secret and public key are read from encrypted configuration, and each URL template expects the
 * service's base address as format argument {0}.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Const
{
    public class KDWeiboConst
    {
        /// <summary>
        /// Each of these three properties calls EncryptConfigurationUtils.GetValue on every read,
        /// and nothing is cached in this class, so a configuration change is seen on the next
        /// access.
        /// </summary>
        public static string CloudAppKey { get { return EncryptConfigurationUtils.GetValue("BAS_KD_WEIBO_APPKEY"); } }
        

        public static string CloudAppSecret { get { return EncryptConfigurationUtils.GetValue("BAS_KD_WEIBO_APPSECRET"); } }
        

        public static string EncryptionPublicKey { get { return EncryptConfigurationUtils.GetValue("BAS_KD_WEIBO_PUBLICKEY"); } }

        /// <summary>
        /// Fill with string.Format, so a base address "B" gives "B/snsapi/oauth/request_token".
        /// </summary>
        public const string RequestTokenURL = "{0}/snsapi/oauth/request_token";

        public const string AuthorizationURL = "{0}/snsapi/oauth/authorize";

        public const string AccessTokenURL = "{0}/snsapi/oauth/access_token";

        public const string GetlgtkTokenUrl = "{0}/snsapi/oauth/weblogin_token.json";

        public const string UserSearch = "{0}/snsapi/users/search.json";

        public const string UserMermbers = "{0}/snsapi/users/members.json";

        public const string UserInfo = "{0}/snsapi/users/show.json";

        public const string FriendShipsList = "{0}/snsapi/statuses/friends.json";

        public const string FriendShipsExists = "{0}/snsapi/friendships/exists.json";

        public const string RegisterUserUrl = "{0}/snsapi/admin/register.json";

        public const string NetworkUrl = "{0}/snsapi/network/list.json";

        public const string CreateUserUrl = "{0}/snsapi/admin/create_user.json";

        public const string DeleteUserUrl = "{0}/snsapi/admin/delete_user.json";

        public const string CreateUnVerifiedUrl = "{0}/snsapi/admin/create_unverified_user.json";

        public const string VerifyCredentialsUrl = "{0}/snsapi/account/verify_credentials.json";

        public const string VerifyMailExistsUrl = "{0}/snsapi/admin/exists.json";

        /// <summary>
        /// This template and the next also take a second argument {1}, placed between snsapi and
        /// statuses. Passing only the base address leaves the format one argument short, and
        /// string.Format then throws.
        /// </summary>
        public const string PublicTimeLineUrl = "{0}/snsapi/{1}/statuses/public_timeline.json";

        public const string FriendsTimeLineUrl = "{0}/snsapi/{1}/statuses/friends_timeline.json";

        public const string StreamCreateUrl = "{0}/snsapi/stream/create.json";

        public const string StreamUpdateUrl = "{0}/snsapi/stream/update.json";

        public const string StreamExistUrl = "{0}/snsapi/stream/exist.json";

        public const string StreamSubscribeUrl = "{0}/snsapi/stream/subscribe.json";

        public const string StreamCheckSubscribeUrl = "{0}/snsapi/stream/check_subscribe.json";

        public const string StreamUnSubscribeUrl = "{0}/snsapi/stream/unsubscribe.json";

        public const string StreamPostActivityUrl = "{0}/snsapi/stream/post_activity.json";

        public const string DirectMessageWithImageUrl = "{0}/snsapi/direct_messages/upload.json";

        public const string DirectMessageSentUrl = "{0}/snsapi/direct_messages/sent.json";

        /// <summary>
        /// Here {1} fills a path segment after thread/, and the next template uses it as the final
        /// segment before .json.
        /// </summary>
        public const string DirectMessagesByIdUrl = "{0}/snsapi/direct_messages/thread/{1}/messages.json";

        public const string DirectMessageOneByIdUrl = "{0}/snsapi/direct_messages/thread/{1}.json";

        public const string AttentionBillsUrl = "{0}/snsapi/stream/feeds.json";

        public const string WeekHotUrl = "{0}/snsapi/trends/weekly.json";

        /// <summary>
        /// This is the only template here that lies outside the snsapi path.
        /// </summary>
        public const string Logout = "{0}/space/c/rest/user/logout";

        /// <summary>
        /// This is a plain literal, not a URL template, and it takes no format arguments.
        /// </summary>
        public const string WeiBoErrPrefix = "error:";
    }
}
