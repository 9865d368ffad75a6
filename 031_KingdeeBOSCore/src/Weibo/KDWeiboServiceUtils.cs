/*
 * Wraps a set of REST endpoints on the server at KDOAuthInfo.WeiboUrl: user administration, direct
 * messages, user and timeline queries, activity feeds and web-login links. Each public method
 * follows the same path: build the endpoint URL from WeiboUrl, fill a list of KDWeiboHttpParameter
 * values, pass that list to GetOAuthUrlFor (or to KDOAuthUtils.GetOauthUrl directly) with the app
 * and token credentials, then send one synchronous GET or POST through a new
 * KDWeiboHttpWebRequest. Some methods send to the plain endpoint URL with a normalized query
 * string, while others send to the URL that the signing call returns. The class keeps no fields,
 * so every call reads its inputs from the KDOAuthInfo passed in. Failures are caught inside each
 * method and come back as an "error:" prefixed message, an empty string or a false result,
 * depending on the method.
 */
using System;
using System.Xml.XPath;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Weibo {
    /// <summary>
    /// Stateless, so one instance can serve any number of calls, and calls may run in any order.
    /// The one call chain between methods is GetWebloginUrl calling GetWebloginToken, and every
    /// request method calls GetOAuthUrlFor or KDOAuthUtils.GetOauthUrl.
    /// </summary>
    public class KDWeiboServiceUtils {
        #region authentication
        /// <summary>
        /// Returns true only when the raw token response contains the text "oauth_token", and then
        /// rtnMessage holds that whole response unparsed. For example, a reply such as
        /// "oauth_token=...&amp;oauth_token_secret=..." passes. Any other reply, or any exception
        /// from the request, returns false with "error:" in front of the reply or the exception
        /// message.
        /// </summary>
        public bool GetXAuthAccessToken(KDOAuthInfo oAuthinfo, string userName, string passWord, out string rtnMessage) {
            bool b = true;
            try {
                KDOAuthTokenRequest og = new KDOAuthTokenRequest();
                // The user name and password go to the token request together with the app key and
                // secret, so no TokenKey or TokenSecret in oAuthinfo is needed for this step.
                string rt = og.GetXAuthAccessToken(oAuthinfo.WeiboUrl, oAuthinfo.AppKey, oAuthinfo.AppSecret,
                    userName, passWord);
                // This is a substring test, not a parse, so a reply that merely mentions
                // oauth_token anywhere also counts as success.
                if (rt.IndexOf("oauth_token") >= 0)
                {
                    rtnMessage = rt;
                }
                else
                {
                    b = false;
                    rtnMessage = "error:" + rt;
                }

            }
            catch (Exception ex)
            {
                rtnMessage = "error:" + ex.Message;
                b = false;
            }
            return b;
        }
        #endregion

        #region network management
        /// <summary>
        /// Success is judged by the quoted key "id" appearing anywhere in the response. Department
        /// and job title are always sent as empty strings.
        /// </summary>
        public bool CreateUnVerifiedUser(KDOAuthInfo oAuthinfo, string userEmail, string userName, out string rtnMessage) {
            bool b = true;
            try {
                // The endpoint is appended to WeiboUrl as given, so WeiboUrl must not end with a
                // slash or the path gets a double slash.
                string strUrl = string.Format("{0}/snsapi/admin/create_unverified_user.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                header.Add(new KDWeiboHttpParameter("email", userEmail));
                header.Add(new KDWeiboHttpParameter("name", userName));
                header.Add(new KDWeiboHttpParameter("department", ""));
                header.Add(new KDWeiboHttpParameter("job_title", ""));
                // The query is normalized here, before GetOAuthUrlFor receives the same list, so
                // the posted form data is built from the four fields added above.
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(header);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, header, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                string rt = http.HttpSynPost(strUrl, query, header);
                // Substring test only. Any response containing the quoted key "id" counts as a
                // created user.
                if (rt.IndexOf("\"id\"") >= 0)
                {
                    rtnMessage = rt;
                }
                else
                {
                    b = false;
                    rtnMessage = "error:" + rt;
                }
            }
            catch (Exception ex)
            {
                rtnMessage = "error:" + ex.Message;
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Works like CreateUnVerifiedUser against the create_user endpoint and also sends
        /// generate_access_token=true. Success is judged the same way: the quoted key "id" has to
        /// appear somewhere in the reply, and otherwise the reply comes back with "error:" in front
        /// of it.
        /// </summary>
        public bool CreateUser(KDOAuthInfo oAuthinfo, string userEmail, string userName, out string rtnMessage) {
            bool b = true;
            try {
                string strUrl = string.Format("{0}/snsapi/admin/create_user.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                header.Add(new KDWeiboHttpParameter("email", userEmail));
                header.Add(new KDWeiboHttpParameter("name", userName));
                header.Add(new KDWeiboHttpParameter("department", ""));
                header.Add(new KDWeiboHttpParameter("job_title", ""));
                header.Add(new KDWeiboHttpParameter("generate_access_token", "true"));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(header);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, header, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                string rt = http.HttpSynPost(strUrl, query, header);
                // Only a substring test, so an error body that happens to contain a quoted "id"
                // key would also be reported as a success.
                if (rt.IndexOf("\"id\"") >= 0) {
                    rtnMessage = rt;
                }
                else
                {
                    b = false;
                    rtnMessage = "error:" + rt;
                }
            }
            catch (Exception ex)
            {
                rtnMessage = "error:" + ex.Message;
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Unlike the two create methods, the reply is not inspected. The result is true whenever
        /// the POST completes without an exception, and rtnMessage carries whatever the server
        /// answered. A caller that needs to know whether the user was removed has to read
        /// rtnMessage itself.
        /// </summary>
        public bool DeleteUser(KDOAuthInfo oAuthinfo, string userEmail, out string rtnMessage) {

            bool b = true;
            try {
                string strUrl = string.Format("{0}/snsapi/admin/delete_user.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                // The user is identified only by email, so the value must match the address used
                // when the user was created.
                header.Add(new KDWeiboHttpParameter("email", userEmail));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(header);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, header, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                string rt = http.HttpSynPost(strUrl, query, header);
                rtnMessage = rt;
            }
            catch (Exception ex)
            {
                rtnMessage = "error:" + ex.Message;
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Returns the raw server reply, or "error:" plus the exception message. No success test is
        /// made, so callers must inspect the text themselves.
        /// </summary>
        public String VerifyCredentials(KDOAuthInfo oAuthInfo)
        {
            try
            {
                string strUrl = string.Format("{0}/snsapi/account/verify_credentials.json", oAuthInfo.WeiboUrl);
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                // An empty parameter list is signed, so the signature covers only the URL, the
                // method and the credentials in oAuthInfo.
                List<KDWeiboHttpParameter> httpparameters = new List<KDWeiboHttpParameter>();
                string queryString = "";
                GetOAuthUrlFor(oAuthInfo, strUrl, httpparameters, out queryString, "GET");
                // A null query is passed, so the GET carries no parameters beyond what the request
                // object takes from the list. The URL rebuilt here is the same string as strUrl.
                return http.HttpSynGet(string.Format("{0}/snsapi/account/verify_credentials.json", oAuthInfo.WeiboUrl), null, httpparameters);
            }
            catch (Exception ex)
            {
                return "error:" + ex.Message;
            }
        }

        /// <summary>
        /// Returns the value of the "exists" field from the JSON reply. rtnMessage holds the raw
        /// reply on success. If the request fails, the reply is not JSON, the field is missing, or
        /// its text is not a Boolean literal, the catch returns false and replaces rtnMessage with
        /// the error text. So false alone does not tell a missing address apart from a failed call.
        /// </summary>
        public Boolean VerifyMailExists(KDOAuthInfo oAuthInfo, String userEmail, out string rtnMessage)
        {
            bool b = true;
            try
            {
                string strUrl = string.Format("{0}/snsapi/admin/exists.json", oAuthInfo.WeiboUrl);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                header.Add(new KDWeiboHttpParameter("email", userEmail));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(header);
                string queryString = "";
                GetOAuthUrlFor(oAuthInfo, strUrl, header, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, header);
                JSONObject json = (JSONObject)KDObjectConverter.DeserializeObject<JSONObject>(rtnMessage);
                // Convert.ToBoolean on a string accepts "true" or "false" in any letter case. Any
                // other text, such as "1", throws a FormatException, which lands in the catch.
                b = Convert.ToBoolean(json["exists"].ToString());
            }
            catch (Exception ex)
            {
                rtnMessage = "error:" + ex.Message;
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Returns the raw reply or "error:" plus the exception message.
        /// </summary>
        public string GetNetworkList(KDOAuthInfo oAuthInfo)
        {
            string rt = "";
            try
            {
                string strUrl = string.Format("{0}/snsapi/network/list.json", oAuthInfo.WeiboUrl);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                // The access token is sent as an explicit access_token parameter in addition to
                // being given to the signing call.
                header.Add(new KDWeiboHttpParameter("access_token", oAuthInfo.TokenKey));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(header);
                string queryString = "";
                GetOAuthUrlFor(oAuthInfo, strUrl, header, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rt = http.HttpSynGet(strUrl, query, header);
            }
            catch (Exception ex)
            {
                rt = "error:" + ex.Message;
            }
            return rt;
        }
        #endregion

        #region message
        /// <summary>
        /// Posts a multipart message to the signed URL, not to the plain endpoint. Only the empty
        /// header list is given to the signing call, so the participants, text and picture are not
        /// part of what GetOAuthUrlFor receives. On any exception the method returns "error:" plus
        /// the message.
        /// </summary>
        public string SendDirectMessage(KDOAuthInfo oAuthinfo, String participants, String text, String pic) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/direct_messages/upload.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("participants", participants));
                body.Add(new KDWeiboHttpParameter("text", text));
                // The picture is optional. A null or empty pic sends a text-only message.
                // Otherwise the value is added as a binary part and is handed to the request
                // object flagged as binary data.
                if (!String.IsNullOrEmpty(pic)) {
                    body.Add(new KDWeiboHttpParameter("pic", pic){IsBinaryData=true});
                }
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, header, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                // HttpSynPostMulti sends the body list, not the normalized query built above, so
                // the fields go out as multipart parts.
                rtnMessage = http.HttpSynPostMulti(oauthUrl, body, header);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// 发件箱
        public string DirectMessageRent(KDOAuthInfo oAuthinfo, String count="20") {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/direct_messages/sent.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("count", count));
                body.Add(new KDWeiboHttpParameter("type", "month"));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// threadId becomes a path segment exactly as given, so it must already be safe to place in
        /// a URL. Like DirectMessageRent, it sends a count defaulting to "20" and a fixed type of
        /// "month".
        /// </summary>
        public string DirectMessagesByThreadid(KDOAuthInfo oAuthinfo, String threadId, String count = "20") {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/direct_messages/thread/{1}/messages.json", oAuthinfo.WeiboUrl, threadId);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("count", count));
                body.Add(new KDWeiboHttpParameter("type", "month"));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// Fetches one thread by the id in the path and sends no query parameters, because the body
        /// list stays empty.
        /// </summary>
        public string DirectMessageOneByThreadid(KDOAuthInfo oAuthinfo, String threadId) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/direct_messages/thread/{1}.json", oAuthinfo.WeiboUrl, threadId);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// The limit is sent as the count parameter. For example, limit 50 produces count=50. Only
        /// WeiboUrl fills the URL template.
        /// </summary>
        public string GetWeiboUserMerbers(KDOAuthInfo oAuthinfo, int limit) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/users/members.json", oAuthinfo.WeiboUrl, oAuthinfo.NetWorkID, oAuthinfo.UserId);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("count", limit.ToString()));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// The q value is sent unchanged as the search term, so its format is up to the caller.
        /// Returns the raw reply or "error:" plus the exception message.
        /// </summary>
        public string GetWeiboUserByEmail(KDOAuthInfo oAuthinfo, string q) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/users/search.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("q", q));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// Looks up one user by the user_id query parameter.
        /// </summary>
        public string GetWeiboUserById(KDOAuthInfo oAuthinfo, String user_id) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/users/show.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("user_id", user_id));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// Always compares the signed-in user, taken from oAuthinfo.UserId, as user_a against the
        /// given user_id as user_b. Swapping the roles requires a different KDOAuthInfo.
        /// </summary>
        public string GetFriendExsits(KDOAuthInfo oAuthinfo, String user_id) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/friendships/exists.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("user_a", oAuthinfo.UserId));
                body.Add(new KDWeiboHttpParameter("user_b", user_id));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }
        /// <summary>
        /// A cursor of 0 means the first page, and then no cursor parameter is sent at all. For
        /// example, nextCursor = 40 adds cursor=40, while the default 0 sends only user_id. The
        /// value for the next page has to come from the caller, since this method returns the reply
        /// unparsed.
        /// </summary>
        public string GetWeiboUserByStatusFriends(KDOAuthInfo oAuthinfo, int nextCursor=0) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/statuses/friends.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("user_id", oAuthinfo.UserId));
                if (nextCursor != 0) {
                    body.Add(new KDWeiboHttpParameter("cursor", nextCursor.ToString()));
                }
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// Sends the current user's id under the key "userId", spelled differently from the user_id
        /// key used by the other user queries.
        /// </summary>
        public string GetAttetionFeed(KDOAuthInfo oAuthInfo) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/feeds.json", oAuthInfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("userId", oAuthInfo.UserId));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthInfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// The limit is passed as a string and is not checked, so an empty or non-numeric value
        /// reaches the server as given.
        /// </summary>
        public string GetWeekHot(KDOAuthInfo oAuthInfo, String limit) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/trends/weekly.json", oAuthInfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("limit", limit));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthInfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// 朋友圈
        public string GetFriendsTimeLine(KDOAuthInfo oAuthInfo) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/{1}/statuses/friends_timeline.json", oAuthInfo.WeiboUrl, oAuthInfo.NetWorkID);
                string queryString = string.Format("access_token={0}", oAuthInfo.TokenKey);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                KDOAuthUtils og = new KDOAuthUtils();
                // The returned string is the URL the request is actually sent to. queryString
                // receives its value from this call's out parameter.
                string c = og.GetOauthUrl(strUrl, "GET",  oAuthInfo.AppKey,
                oAuthInfo.AppSecret, oAuthInfo.TokenKey, oAuthInfo.TokenSecret,
                null, null, header, out queryString);

                KDWeiboHttpWebRequest request = new KDWeiboHttpWebRequest();
                rtnMessage = request.HttpSynGet(c, "", header);
            }
            catch (Exception ex) {
                rtnMessage = "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// 公共信息
        public string GetPublicTimeLine(KDOAuthInfo oAuthInfo, String since_id="") {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/{1}/statuses/public_timeline.json", oAuthInfo.WeiboUrl, oAuthInfo.NetWorkID);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                if (!String.IsNullOrWhiteSpace(since_id)) {
                    body.Add(new KDWeiboHttpParameter("since_id", since_id));
                }
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                GetOAuthUrlFor(oAuthInfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(strUrl, query, body);
            }
            catch (Exception ex) {
                rtnMessage = "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// Signs the logout URL and sends the GET to the signed address. The reply is discarded and
        /// every exception is swallowed, so the caller gets no sign of whether the logout reached
        /// the server.
        /// </summary>
        public void WeiboLogout(KDOAuthInfo oAuthInfo) {
            try {
                string strUrl = string.Format("{0}/space/c/rest/user/logout", oAuthInfo.WeiboUrl);
                string queryString = null;
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                KDOAuthUtils og = new KDOAuthUtils();
                string c = og.GetOauthUrl(strUrl, "GET", oAuthInfo.AppKey,
                oAuthInfo.AppSecret, oAuthInfo.TokenKey, oAuthInfo.TokenSecret,
                null, null, header, out queryString);

                KDWeiboHttpWebRequest request = new KDWeiboHttpWebRequest();
                request.HttpSynGet(c, "", header);
            }
            catch (Exception ex) {
                String.Concat("error:", ex.Message);
            }
        }

        #endregion

        #region Feed

        /// <summary>
        /// Posts all seven fields even when some are empty, unlike UpdateStreamFeed. The whole body
        /// list is given to the signing call, and the POST goes to the signed URL with the
        /// normalized query as its content. Returns the reply or "error:" plus the exception
        /// message.
        /// </summary>
        public string CreateStreamFeed(KDOAuthInfo oAuthinfo, string targetId, String subscriberEmails, String type_name,
            String creator, String number, String digest, string state) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/create.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                body.Add(new KDWeiboHttpParameter("subscribers", subscriberEmails));
                body.Add(new KDWeiboHttpParameter("category", type_name));
                body.Add(new KDWeiboHttpParameter("creator", creator));
                body.Add(new KDWeiboHttpParameter("number", number));
                body.Add(new KDWeiboHttpParameter("digest", digest));
                body.Add(new KDWeiboHttpParameter("state", state));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynPost(oauthUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <summary>
        /// targetId is always sent. Every other field is added only when it is not null or empty,
        /// so the request carries just the fields to change. There is no way to set a field to an
        /// empty value through this method. For example, passing only a new state sends targetId
        /// and state.
        /// </summary>
        public string UpdateStreamFeed(KDOAuthInfo oAuthinfo, string targetId, String type_name, String creator, String number,
    String digest, string state) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/update.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                if (!string.IsNullOrEmpty(type_name)) {
                    body.Add(new KDWeiboHttpParameter("category", type_name));
                }
                if (!string.IsNullOrEmpty(creator)) {
                    body.Add(new KDWeiboHttpParameter("creator", creator));
                }
                if (!string.IsNullOrEmpty(number)) {
                    body.Add(new KDWeiboHttpParameter("number", number));
                }
                if (!string.IsNullOrEmpty(digest)) {
                    body.Add(new KDWeiboHttpParameter("digest", digest));
                }
                if (!string.IsNullOrEmpty(state)) {
                    body.Add(new KDWeiboHttpParameter("state", state));
                }
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynPost(oauthUrl, query, body);
            }
            catch (Exception) {
                return "";
            }
            return rtnMessage;
        }

        /// <summary>
        /// Asks whether a feed exists for targetId. The GET goes to the signed URL and also carries
        /// the normalized targetId query. The reply is returned raw, and an exception yields an
        /// empty string.
        /// </summary>
        public string StreamFeedExist(KDOAuthInfo oAuthinfo, string targetId) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/exist.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(oauthUrl, KDWeiboHttpUtils.NormalizeRequestParameters(body), body);
            }
            catch (Exception) {
                return "";
            }
            return rtnMessage;
        }

        /// <summary>
        /// subscriberEmails is sent as one string, so any list separator must already be in the
        /// caller's format. The POST goes to the signed URL, and a failure returns an empty string.
        /// </summary>
        public string SubscribeStreamFeed(KDOAuthInfo oAuthinfo, string targetId, string subscriberEmails) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/subscribe.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                body.Add(new KDWeiboHttpParameter("subscribers", subscriberEmails));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynPost(oauthUrl, query, body);
            }
            catch (Exception) {
                return "";
            }
            return rtnMessage;
        }

        /// <summary>
        /// Same parameters as SubscribeStreamFeed, sent as a GET to the signed URL with a
        /// normalized query. The raw reply is returned, and any exception yields an empty string.
        /// </summary>
        public string CheckSubscribe(KDOAuthInfo oAuthinfo, string targetId, string subscriberEmails) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/check_subscribe.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                body.Add(new KDWeiboHttpParameter("subscribers", subscriberEmails));
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "GET");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynGet(oauthUrl, KDWeiboHttpUtils.NormalizeRequestParameters(body), body);
            }
            catch (Exception) {
                return "";
            }
            return rtnMessage;
        }
        /// <summary>
        /// Mirrors SubscribeStreamFeed against the unsubscribe endpoint. A failure returns "error:"
        /// plus the message instead of an empty string.
        /// </summary>
        public string UnSubscribe(KDOAuthInfo oAuthinfo, string targetId, String subscriberEmails) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/unsubscribe.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                body.Add(new KDWeiboHttpParameter("subscribers", subscriberEmails));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynPost(oauthUrl, query, body);
            }
            catch (Exception ex) {
                return "error:" + ex.Message;
            }
            return rtnMessage;
        }

        /// <param name="type">LINE/LINK/IMAGE/LOCATION/CARD</param>
        public string PostStreamMessage(KDOAuthInfo oAuthinfo, string targetId, String actor, string verb,
            String content, string type) {
            // Every post carries a fixed targetType value besides the caller's fields, and the
            // whole list is signed and posted to the signed URL. A failure yields an empty string.
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/stream/post_activity.json", oAuthinfo.WeiboUrl);
                List<KDWeiboHttpParameter> body = new List<KDWeiboHttpParameter>();
                // 流的Id
                body.Add(new KDWeiboHttpParameter("targetId", targetId));
                body.Add(new KDWeiboHttpParameter("actor", actor));
                body.Add(new KDWeiboHttpParameter("verb", verb));
                body.Add(new KDWeiboHttpParameter("content", content));
                body.Add(new KDWeiboHttpParameter("type", type));
                body.Add(new KDWeiboHttpParameter("targetType", "AlleTra"));
                String query = KDWeiboHttpUtils.NormalizeRequestParameters(body);
                string queryString = "";
                string oauthUrl = GetOAuthUrlFor(oAuthinfo, strUrl, body, out queryString, "POST");
                KDWeiboHttpWebRequest http = new KDWeiboHttpWebRequest();
                rtnMessage = http.HttpSynPost(oauthUrl, query, body);
            }
            catch (Exception) {
                return "";
            }
            return rtnMessage;
        }
        #endregion

        #region LOGIN

        /// <summary>
        /// Returns only the "lgtk" value from the JSON reply. Any failure, including a reply
        /// without that key or one that is not a JSON object, returns an empty string.
        /// GetWebloginUrl relies on that empty result to fall back to a link without login.
        /// </summary>
        public string GetWebloginToken(KDOAuthInfo oAuthinfo) {
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/oauth/weblogin_token.json", oAuthinfo.WeiboUrl);
                // The value assigned here does not survive, because GetOauthUrl sets queryString
                // through its out parameter.
                string queryString = string.Format("access_token={0}", oAuthinfo.TokenKey);
                List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                KDOAuthUtils og = new KDOAuthUtils();
                string c = og.GetOauthUrl(strUrl, "GET",
                oAuthinfo.AppKey,
                oAuthinfo.AppSecret, oAuthinfo.TokenKey, oAuthinfo.TokenSecret,
                null, null, header, out queryString);
                Dictionary<string, Object> paraDic;
                paraDic = new Dictionary<string, object>();
                KDWeiboHttpWebRequest request = new KDWeiboHttpWebRequest();
                // The GET goes to the signed URL c with an empty query, so all parameters travel
                // in that URL.
                rtnMessage = request.HttpSynGet(c, "", header);
                paraDic = KDObjectConverter.DeserializeObject<Dictionary<string, Object>>(rtnMessage);
                String token = paraDic["lgtk"].ToString();
                return token;
            }
            catch (Exception) {
                return "";
            }
        }

        /// 获得临时登录地址，用于动态互动
        public string GetWebloginUrl(Context ctx, KDOAuthInfo oAuthinfo, string sTargetID) {
            string token = "";
            string rtnMessage = "";
            try {
                string strUrl = string.Format("{0}/snsapi/oauth/weblogin_token.json", oAuthinfo.WeiboUrl);
                Dictionary<string, Object> paraDic = new Dictionary<string, object>();
                // TokenKey is checked first, so the context is read only when no access token is
                // set.
                if (!string.IsNullOrWhiteSpace(oAuthinfo.TokenKey)) {
                    token = GetWebloginToken(oAuthinfo);
                }
                else if (!string.IsNullOrWhiteSpace(ctx.WeiboAuthInfo.Account) && string.IsNullOrWhiteSpace(oAuthinfo.TokenKey)) {
                    List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                    header.Add(new KDWeiboHttpParameter("type", "UNVERIFIED"));
                    // The user is built as the user name, an @, then the network id. For example,
                    // user "alice" in network "acme" becomes "alice@acme".
                    header.Add(new KDWeiboHttpParameter("user", ctx.UserName + "@" + oAuthinfo.NetWorkID));
                    header.Add(new KDWeiboHttpParameter("domain", oAuthinfo.NetWorkID));
                    string queryString = "";
                    GetOAuthUrlFor(oAuthinfo, strUrl, header, out queryString, "GET");
                    KDWeiboHttpWebRequest request = new KDWeiboHttpWebRequest();
                    // These two branches send to the plain strUrl with a normalized query, unlike
                    // GetWebloginToken, which sends to the signed URL.
                    rtnMessage = request.HttpSynGet(strUrl,
                        KDWeiboHttpUtils.NormalizeRequestParameters(header), header);
                    paraDic = KDObjectConverter.DeserializeObject<Dictionary<string, Object>>(rtnMessage);
                    // A reply without "lgtk" throws here and lands in the catch, so the caller
                    // gets an empty string rather than the fallback address.
                    token = paraDic["lgtk"].ToString();
                }
                else {
                    List<KDWeiboHttpParameter> header = new List<KDWeiboHttpParameter>();
                    header.Add(new KDWeiboHttpParameter("type", "APP"));
                    header.Add(new KDWeiboHttpParameter("domain", oAuthinfo.NetWorkID));
                    string queryString = "";
                    GetOAuthUrlFor(oAuthinfo, strUrl, header, out queryString, "GET");
                    KDWeiboHttpWebRequest request = new KDWeiboHttpWebRequest();
                    rtnMessage = request.HttpSynGet(strUrl,
                        KDWeiboHttpUtils.NormalizeRequestParameters(header), header);
                    paraDic = KDObjectConverter.DeserializeObject<Dictionary<string, Object>>(rtnMessage);
                    token = paraDic["lgtk"].ToString();
                }


                string sTargetAddr = "";
                // Without both a target id and a token, the link points to the network's
                // micro-blog page, built from CompanyNetworkID rather than NetWorkID. Otherwise it
                // opens the activity feed for sTargetID.
                if (String.IsNullOrEmpty(sTargetID) || String.IsNullOrEmpty(token) || String.IsNullOrWhiteSpace(token)) {
                    sTargetAddr = string.Format("{0}/snsapi/weibo/networkMicroBlogs?width=0&height=0&widgetSkin=0&networkId={1}", oAuthinfo.WeiboUrl, oAuthinfo.CompanyNetworkID);
                }
                else {
                    sTargetAddr = string.Format("{0}/activity/feed/{1}?t=p&appKey={2}", oAuthinfo.WeiboUrl, sTargetID, oAuthinfo.AppKey);
                }
                // With no token the target is returned bare, so the user opens it without being
                // signed in.
                if (String.IsNullOrEmpty(token) || String.IsNullOrWhiteSpace(token)) {
                    return sTargetAddr;
                }
                else {
                    // Both the token and the whole target address are URL-encoded because they
                    // travel as query values. For example, token "abc" and target id "42" give
                    // {WeiboUrl}/snsapi/oauth/login?lgtk=abc&to= followed by the encoded
                    // {WeiboUrl}/activity/feed/42?t=p&appKey={AppKey}.
                    return string.Format("{0}/snsapi/oauth/login?lgtk={1}&to={2}", oAuthinfo.WeiboUrl, KDWeiboHttpUtils.UrlEncode(token), KDWeiboHttpUtils.UrlEncode(sTargetAddr));
                }
            }
            catch (Exception) {
                return "";
            }
        }
        #endregion

        #region 加密
        /// <summary>
        /// Every signed call in this class goes through this helper, except GetFriendsTimeLine,
        /// WeiboLogout and GetWebloginToken, which call KDOAuthUtils themselves. It passes the app
        /// key and secret, the token key and secret, two nulls and the caller's parameter list to
        /// KDOAuthUtils.GetOauthUrl. It returns the URL that call produces and hands back its query
        /// string through the out parameter. The HTTP method is part of the input, so callers must
        /// pass "POST" for posted requests; the default is "GET".
        /// </summary>
        private string GetOAuthUrlFor(KDOAuthInfo oAuthinfo, string strUrl,
            List<KDWeiboHttpParameter> header, out string queryString, string httpType="GET") {
            KDOAuthUtils og = new KDOAuthUtils();
            string oauthUrl = og.GetOauthUrl(strUrl,httpType, oAuthinfo.AppKey,
              oAuthinfo.AppSecret, oAuthinfo.TokenKey, oAuthinfo.TokenSecret,
              null, null, header, out queryString);
            return oauthUrl;
        }
        #endregion
    }
}
