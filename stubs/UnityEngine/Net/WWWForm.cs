// Stand-in of UnityEngine.WWWForm (engine stand-in): fields sent as an url-encoded body.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (var field in _fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }
}
