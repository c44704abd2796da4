using System.Buffers.Text;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// A JSON web token as the service hands it out: the token text, with its header and payload
    /// parts decoded. The signature part is kept as it is, not checked.
    /// </summary>
    public class JsonWebToken
    {
        public JsonWebToken(string token)
        {
            Token = token;
            var parts = token.Split('.');
            Header = Decode(parts[0]);
            Payload = Decode(parts[1]);
        }

        public string Token { get; }

        [JsonIgnore]
        public JObject Header { get; }

        [JsonIgnore]
        public JObject Payload { get; }

        private static JObject Decode(string part)
        {
            return JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(part)));
        }
    }
}
