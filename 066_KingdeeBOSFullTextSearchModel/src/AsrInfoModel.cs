/*
 * Holds an appId and url pair, filled through the two-argument constructor or through the
 * parameterless one plus the virtual setters; ToString renders it as {appId=..., url=...}.
 */
namespace Kingdee.BOS.FullTextSearch.Model
{
    public class AsrInfoModel
    {

        public AsrInfoModel()
        {
        }

        public AsrInfoModel(string appId, string url)
        {
            this.appId = appId;
            this.url = url;
        }

        private string appId;

        private string url;

        /// <summary>
        /// A null field concatenates as empty text, so new AsrInfoModel().ToString() gives {appId=,
        /// url=}.
        /// </summary>
        public override string ToString()
        {
            return "{appId=" + appId + ", url=" + url + "}";
        }

        public virtual string AppId
        {
            get
            {
                return appId;
            }
            set
            {
                appId = value;
            }
        }
     

        public virtual string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }



    }
}
