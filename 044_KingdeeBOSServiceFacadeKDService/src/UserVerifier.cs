namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class UserVerifier
    {
        /// <summary>
        /// 检查传入的令牌是否有效
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static bool Verify(string token)
        {
            return SessionManager.GetByUserToken(token) != null;
        }

        /// <summary>
        /// 将缓存于本机的用户令牌解出，并重新加密，传到服务器
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public static string GetAccessToken(string userToken)
        {
            return "";
        }
    }
}
