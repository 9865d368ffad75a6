using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.AI;
using Kingdee.BOS.AI.Entity.BaiduUnit;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P027_AITests
    {
        [Fact]
        public void AnUtteranceGoesWithItsTokenToTheUnitServerNamedBySettingsAndItsErrorComesBack()
        {
            string seenToken, seenBody;
            var result = DoBaiduUnit("{\"error_code\":282004,\"error_msg\":\"invalid parameter\"}", out seenToken, out seenBody);

            Assert.False(result.Successful);
            Assert.Equal("282004invalid parameter", result.Message);
            Assert.Equal("tok27", seenToken);
            Assert.Contains("\"query\":\"stock of \\\"A1\\\"\"", seenBody);
            Assert.Contains("\"session_id\":\"s-27\"", seenBody);
        }

        [Fact]
        public void AnAnswerWithErrorCodeZeroGoesOnToItsAction()
        {
            // A satisfied action with no main_exe and no keyword slot: the action is read and its
            // keyword looked for.
            string seenToken, seenBody;
            var result = DoBaiduUnit("{\"error_code\":0,\"result\":{\"session_id\":\"s-27\",\"action_list\":[{\"action_id\":\"a1\",\"action_type\":{\"act_type\":\"satisfy\"}}],\"schema\":{}}}", out seenToken, out seenBody);

            Assert.False(result.Successful);
            Assert.Equal("系统出现问题，Unit场景中配置的关键字和系统不一致请核实。", result.Message);
        }

        [Fact]
        public void WithoutMainExeTheKeywordIsTheWordOfTheKeywordSlot()
        {
            // The scene's keyword slot (type user_keyword) holds the command; another slot holds a plain input.
            var bot = new KeywordProbe("{\"error_code\":0,\"result\":{\"session_id\":\"s-27\",\"action_list\":[{\"action_id\":\"a1\",\"action_type\":{\"act_type\":\"satisfy\"}}],"
                + "\"schema\":{\"bot_merged_slots\":[{\"type\":\"user_date\",\"original_word\":\"今天\"},{\"type\":\"user_keyword\",\"original_word\":\"库存查询\"}]}}}");

            var result = bot.DoUnit("今天库存查询", "s-27");

            Assert.Equal("库存查询", bot.Asked);
            Assert.Equal("no such keyword", result.Message);
        }

        // The understanding result is given; the keyword lookup only records what it is asked.
        private sealed class KeywordProbe : BaiduBotUtterance
        {
            private readonly string answer;
            public string Asked;

            public KeywordProbe(string answer) : base(new Context()) { this.answer = answer; }

            protected override BaiduUtteranceResult GetUtteranceResult(string sContent, string sSessionId)
            {
                return new BaiduUtteranceResult(JSONObject.Parse(answer));
            }

            protected override ResultInfo<DynamicObject> QueryKeyWordByText(string sKeyWord)
            {
                Asked = sKeyWord;
                return new ResultInfo<DynamicObject> { Message = "no such keyword" };
            }
        }

        // The AI service (an outside server) is played on loopback: it hands out a token, then
        // answers the utterance with the given text.
        private static ResultInfo<RobotReplyMessage> DoBaiduUnit(string unitAnswer, out string seenToken, out string seenBody)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/unit/");
            listener.Start();
            string token = null, body = null;
            var worker = new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch { return; }
                    string answer;
                    if (c.Request.Url.AbsolutePath.EndsWith("/oauth/2.0/token"))
                    {
                        answer = "{\"refresh_token\":\"r27\",\"access_token\":\"tok27\",\"expires_in\":2592000}";
                    }
                    else
                    {
                        token = c.Request.QueryString["access_token"];
                        using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                        answer = unitAnswer;
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true };
            worker.Start();

            var settings = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings;
            settings.Remove("BaiduAIServerUrl");
            settings.Add("BaiduAIServerUrl", "http://127.0.0.1:" + port + "/unit");
            try
            {
                var result = AIHelper.DoBaiduUnit(new Context(), "stock of \"A1\"", "s-27");
                worker.Join(10000);
                seenToken = token;
                seenBody = body;
                return result;
            }
            finally
            {
                settings.Remove("BaiduAIServerUrl");
                listener.Stop();
            }
        }
    }
}
