/*
 * Sends one SMS through a gateway's HTTP interface. SubmitMessage posts mobile and content as a
 * UTF-8 form to the given URL and returns the reply body decoded as UTF-8.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Common
{
    /// <summary>
    /// 通过网关的 HTTP 下行接口发送短信
    /// </summary>
    public class MessageCenter
    {
        /// <summary>
        /// 向下行地址提交一条短信（mobile、content），返回网关的应答
        /// </summary>
        public string SubmitMessage(string url, string mobile, string content)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                byte[] answer = client.UploadValues(url, new NameValueCollection { { "mobile", mobile }, { "content", content } });
                return Encoding.UTF8.GetString(answer);
            }
        }
    }
}
