// Stands in for the account web service (its /mobileapi/... endpoints) that Registration calls:
// accounts and sign-in work against accounts kept in memory; the licence part always refuses.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace AccountService
{
    /// <summary>
    /// Answers the account service's requests from what they carry. Give it to an HttpClient in
    /// place of the network. It holds no key, so no subscription check it answers ever passes.
    /// </summary>
    public class AccountServiceHandler : HttpMessageHandler
    {
        // Failed log-ins in a row for one email after which the service refuses with 429 for a minute.
        private const int FailedLoginsBeforeRateLimit = 3;

        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Account> _accountsByToken = new Dictionary<string, Account>();

        /// <summary>
        /// How many requests have arrived.
        /// </summary>
        public int RequestCount { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            RequestCount++;
            var form = HttpUtility.ParseQueryString(request.Content == null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken));
            var endpoint = request.RequestUri.AbsolutePath.Split('/').Last();

            if (endpoint == "create_account")
                return CreateAccount(form["email"], form["password"]);
            if (endpoint == "login")
                return Login(form["email"], form["password"]);
            if (endpoint == "validate_subscription")
                return ValidateSubscription(request.Headers.Authorization?.Parameter, form["device_id"]);
            if (endpoint.EndsWith("_legacy_status"))
                return Answer(new { has_account = _accounts.ContainsKey(form["email"] ?? string.Empty), has_license = false, is_active_license = false });
            return new HttpResponseMessage(HttpStatusCode.NotFound);
        }

        private HttpResponseMessage CreateAccount(string email, string password)
        {
            if (email == null || !email.Contains('@'))
                return Answer(new { success = "false", error = "Invalid email address." });
            if (_accounts.ContainsKey(email))
                return Answer(new { success = "false", error = "User already exists, please login instead." });

            var account = new Account { UserId = (_accounts.Count + 1).ToString(), Email = email, Password = password };
            _accounts[email] = account;
            return Answer(new { success = "true", user_id = account.UserId });
        }

        private HttpResponseMessage Login(string email, string password)
        {
            _accounts.TryGetValue(email ?? string.Empty, out var account);
            if (account != null && account.FailedLogins >= FailedLoginsBeforeRateLimit && DateTime.Now < account.LastFailedLogin.AddMinutes(1))
                return new HttpResponseMessage(HttpStatusCode.TooManyRequests);

            if (account == null || account.Password != password)
            {
                if (account != null)
                {
                    account.FailedLogins++;
                    account.LastFailedLogin = DateTime.Now;
                }
                return Answer(new { success = "false", error = "Invalid email or password." });
            }

            account.FailedLogins = 0;
            var token = Guid.NewGuid().ToString("N");
            _accountsByToken[token] = account;
            return Answer(new { success = "true", user_id = account.UserId, fotoshare_token = token, firebase_token = UnsignedJwt(account.UserId) });
        }

        private HttpResponseMessage ValidateSubscription(string token, string deviceId)
        {
            if (token == null || !_accountsByToken.TryGetValue(token, out var account))
                return new HttpResponseMessage(HttpStatusCode.Unauthorized);

            // The licence part always refuses: no active subscription, and an empty signature,
            // since this stand-in has no key to sign with.
            var data = new { success = false, email = account.Email, user_id = account.UserId, device_id = deviceId, message = "No active subscription." };
            return Answer(new { data, signature = string.Empty });
        }

        // A JSON web token for the account's user: header and payload, with an empty signature part.
        private static string UnsignedJwt(string userId)
        {
            var header = JsonSerializer.SerializeToUtf8Bytes(new { alg = "none", typ = "JWT" });
            var payload = JsonSerializer.SerializeToUtf8Bytes(new { uid = userId, iat = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
            return $"{Base64Url.EncodeToString(header)}.{Base64Url.EncodeToString(payload)}.";
        }

        private static HttpResponseMessage Answer(object body)
        {
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"),
            };
        }

        private class Account
        {
            public string UserId { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
            public int FailedLogins { get; set; }
            public DateTime LastFailedLogin { get; set; }
        }
    }
}
