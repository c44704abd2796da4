/*
 * Runs Registration's account calls against AccountServiceHandler in memory instead of the
 * network, then checks the local parts: the devices cache and subscription cache files, the
 * comment encoding and compression, header reading and enum descriptions. Each test gets a fresh
 * handler, so accounts and the request count start empty. The HTTP client, settings and back-off
 * are static and carry over between tests, so the login test clears the back-off in a finally
 * block.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using AccountService;
using dslrBooth.Core.Classes;
using dslrBooth.Localization.Classes;
using Helpers.Classes;
using Xunit;

namespace Core.Tests
{
    // The account calls share static state (the HTTP client, the settings, the back-off), so
    // these tests run one after another in their own collection.
    [Collection("Account")]
    public class RegistrationTests
    {
        private readonly AccountServiceHandler _service = new AccountServiceHandler();

        public RegistrationTests()
        {
            // Replaces the static client for every test, so the account calls go to this test's
            // handler.
            FotoShareHttpClientFactory.Standard = new HttpClient(_service);
        }

        [Fact]
        public async Task Sign_up_creates_an_account_once_and_refuses_a_bad_email()
        {
            var created = await Registration.SignUpToFotoshare("ann@example.com", "secret1");
            Assert.True(created.HasAPICallSucceeded && created.IsSuccess);
            Assert.False(string.IsNullOrEmpty(created.UserId));

            // Same address again: the handler finds it in its case-insensitive dictionary and
            // answers with its already-exists error.
            var again = await Registration.SignUpToFotoshare("ann@example.com", "secret1");
            Assert.False(again.IsSuccess);
            Assert.Equal(GlobalText.Instance.Error_Message_User_already_exists_please_login_instead, again.Message);

            // No @ sign, so the handler refuses before any lookup.
            var bad = await Registration.SignUpToFotoshare("not-an-email", "secret1");
            Assert.Equal(GlobalText.Instance.Error_Message_Invalid_email_address, bad.Message);
        }

        [Fact]
        public async Task Log_in_with_the_right_password_then_back_off_after_too_many_failures()
        {
            await Registration.SignUpToFotoshare("bob@example.com", "secret1");
            try
            {
                var login = await Registration.LoginToFotoshare2("bob@example.com", "secret1");
                Assert.True(login.IsSuccess);
                Assert.False(string.IsNullOrEmpty(login.FotoShareToken));
                Assert.Same(login, AppSettings.Instance.LastLoginToFotoShareResult);

                // The successful login reset FailedLogins to zero; three wrong passwords take it
                // to 3, the limit, so the next login within a minute gets 429.
                for (var i = 0; i < 3; i++)
                {
                    var wrong = await Registration.LoginToFotoshare2("bob@example.com", "wrong");
                    Assert.True(wrong.HasAPICallSucceeded);
                    Assert.False(wrong.IsSuccess);
                }

                var limited = await Registration.LoginToFotoshare2("bob@example.com", "secret1");
                Assert.False(limited.HasAPICallSucceeded);
                // The test expects the 429 to set a back-off time in the future.
                Assert.True(Registration.DoNotRetryFotoshareApiCallsUntil > DateTime.Now);

                // While the back-off holds, the next login must not reach the handler: the request
                // count stays the same.
                var requests = _service.RequestCount;
                var skipped = await Registration.LoginToFotoshare2("bob@example.com", "secret1");
                Assert.False(skipped.HasAPICallSucceeded || skipped.IsSuccess);
                Assert.Equal(requests, _service.RequestCount);
            }
            finally
            {
                // The back-off is static; left set, it would block the account calls of later
                // tests.
                Registration.DoNotRetryFotoshareApiCallsUntil = null;
            }
        }

        [Fact]
        public async Task Subscription_check_is_always_refused()
        {
            // A whitespace-only token is expected to be rejected before any request, hence the
            // count of zero.
            var blank = await Registration.ValidateSubscription(" ", "1.0");
            Assert.False(blank.AreFotoshareCredentialsValid);
            Assert.Equal(0, _service.RequestCount);

            // The handler answers 401 for a token it never issued; the test expects a failed call
            // while the credentials still count as valid.
            var unknown = await Registration.ValidateSubscription("no-such-token", "1.0");
            Assert.True(unknown.AreFotoshareCredentialsValid);
            Assert.False(unknown.HasAPICallSucceeded);

            await Registration.SignUpToFotoshare("cy@example.com", "secret1");
            var login = await Registration.LoginToFotoshare2("cy@example.com", "secret1");
            // A token from a real login reaches the licence answer, which always has success false
            // and an empty signature, so the signature cannot check out.
            var known = await Registration.ValidateSubscription(login.FotoShareToken, "1.0");
            Assert.True(known.HasAPICallSucceeded);
            Assert.False(known.IsSuccess);
            Assert.False(known.IsSignatureValidForData);
        }

        [Fact]
        public async Task Legacy_status_knows_only_created_accounts_and_no_licence()
        {
            // Before sign-up the handler's legacy status reports no account; its licence flags are
            // false in every answer.
            Assert.False((await Registration.CheckLegacyStatus("dee@example.com")).HasAccount);
            await Registration.SignUpToFotoshare("dee@example.com", "secret1");
            var status = await Registration.CheckLegacyStatus("dee@example.com");
            Assert.True(status.HasAPICallSucceeded && status.HasAccount);
            Assert.False(status.HasLicense || status.IsActiveLicense);
        }

        [Fact]
        public void Clearing_the_account_deletes_the_devices_cache_and_the_registration_email()
        {
            // The credential email carries capitals, while the devices cache name below uses the
            // MD5 of the lowercase address as lowercase hex.
            AppSettings.Instance.FotoshareCredentialEmail = "Eve@Example.com";
            AppSettings.Instance.RegistrationEmail = "eve@example.com";
            var hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes("eve@example.com")));
            var devicesCache = Path.Combine(AppDirectories.Cache, "registered_devices_" + hash + ".json");
            File.WriteAllText(devicesCache, "[]");

            Registration.ClearFotoshareCredentialsInCredentialManager();

            Assert.False(File.Exists(devicesCache));
            Assert.Equal(string.Empty, AppSettings.Instance.RegistrationEmail);
        }

        [Fact]
        public void Subscription_cache_is_refused_when_missing_or_not_signed_by_the_key()
        {
            var credential = new FotoshareCredential { Email = "fay@example.com", Password = "secret1" };
            File.Delete(AppDirectories.SubscriptionCache);
            Assert.False(Registration.ReadLastValidateSubscriptionCache(credential));

            // Written as UpdateLastValidateSubscriptionCache writes it, with a signature of random bytes.
            var data = "{\"success\":true,\"email\":\"fay@example.com\",\"plan_name\":\"Pro\"}";
            // Random bytes are no signature the key could have made, so verification must fail
            // even though the data claims success.
            var signature = Convert.ToBase64String(RandomNumberGenerator.GetBytes(256));
            var encoded = Registration.EncodeDataAndSignatureInCredentialManagerComment(data, signature);
            var cache = Convert.ToBase64String(Registration.Compress(Encoding.UTF8.GetBytes(encoded)));
            // The cache is split as the writer splits it: all but its last 250 characters go to
            // the file and those 250 to the credential's Comment, so the read has to join the two.
            File.WriteAllText(AppDirectories.SubscriptionCache, cache[..^250]);
            credential.Comment = cache[^250..];
            var before = AppSettings.Instance.LastValidateSubscriptionResult;

            Assert.False(Registration.ReadLastValidateSubscriptionCache(credential));
            // A refused cache must leave the last subscription result untouched, the very same
            // object.
            Assert.Same(before, AppSettings.Instance.LastValidateSubscriptionResult);
            File.Delete(AppDirectories.SubscriptionCache);
        }

        [Fact]
        public void Comment_encoding_and_gzip_round_trip()
        {
            // A fixed expected output pins the encoding, and the round trip checks that decoding
            // inverts it.
            Assert.Equal("68x67", Registration.EncodeCredentialManagerComment("AB"));
            var text = "{\"a\":1}|c2lnbmF0dXJl";
            Assert.Equal(text, Registration.DecodeCredentialManagerComment(Registration.EncodeCredentialManagerComment(text)));

            // Fifty copies of the same text give the compressor repetition to shrink.
            var bytes = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat(text, 50)));
            var compressed = Registration.Compress(bytes);
            Assert.True(compressed.Length < bytes.Length);
            Assert.Equal(bytes, Registration.Decompress(compressed));
        }

        [Fact]
        public void Cf_ray_header_is_read_in_any_case_and_empty_when_absent()
        {
            var response = new HttpResponseMessage();
            Assert.Equal(string.Empty, Registration.GetCfRayValueFromHeaders(response.Headers));
            // Added with an uppercase name; HttpHeaders compares header names without regard to
            // case.
            response.Headers.Add("CF-RAY", "8a1b2c3d4e5f-AMS");
            Assert.Equal("8a1b2c3d4e5f-AMS", Registration.GetCfRayValueFromHeaders(response.Headers));
        }

        /// <summary>
        /// Monthly has a Description attribute and Yearly none, covering both paths of
        /// GetEnumDescription.
        /// </summary>
        private enum Plan
        {
            [Description("Monthly plan")] Monthly,
            Yearly,
        }

        [Fact]
        public void Enum_description_falls_back_to_the_member_name()
        {
            Assert.Equal("Monthly plan", Registration.GetEnumDescription(Plan.Monthly));
            Assert.Equal("Yearly", Registration.GetEnumDescription(Plan.Yearly));
        }
    }
}
