/*
 * Handles the desktop app's account and licence exchange with the fotoshare mobile API: sign-up,
 * login, a legacy-status lookup and subscription validation. Each of these posts form data through
 * a shared HTTP client and returns a result object whose HasAPICallSucceeded flag separates a
 * failed call from a negative answer. Subscription replies carry a JSON data block plus an RSA
 * signature, and only a verified block is mapped onto a ValidateSubscriptionResult. Credentials
 * live in the Windows Credential Manager, and the last signed block is cached offline by encoding,
 * gzipping and base64-encoding it, then splitting the text between the credential comment and a
 * cache file, so both halves are needed to restore it. Shared static state includes the rate-limit
 * deadline and AppSettings.Instance, which several methods update and save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Helpers.Classes;
using dslrBooth.Localization.Classes;
using log4net;
using System.IO;
using System.IO.Compression;
using Meziantou.Framework.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dslrBooth.Core.Classes
{
    public class Registration
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public const string FotoShareAPIBaseUri = "https://mobileapi.fotoshare.co";
        public const string FotoShareWebBaseUri = "https://fotoshare.co";
        public const int FotoSharePasswordMinimumLength = 6;

        /// <summary>
        /// Target name for the single credential entry that is read, written and deleted here;
        /// every credential method uses this one key, so one account is stored at a time.
        /// </summary>
        public static string ApplicationNameForCredentialManager = "dslrBooth";
        public static string expire_date;
        /// <summary>
        /// Lock object taken when LoginToFotoshare2 writes the shared back-off deadline below.
        /// </summary>
        public static object FotoShareApiLock = new Object();
        /// <summary>
        /// Set to one minute after a 429 reply in LoginToFotoshare2; while the current time is
        /// earlier, that method returns an empty result without calling the API. Null means no
        /// back-off is active.
        /// </summary>
        public static DateTime? DoNotRetryFotoshareApiCallsUntil = null;
        /// <summary>
        /// Sent as the app or app_name form field on login, legacy-status and validation requests.
        /// </summary>
        private const string _appNameForAPICalls = "dslrbooth";

        /// <summary>
        /// Joins data and signature before encoding; ReadLastValidateSubscriptionCache splits on it
        /// and accepts the cache only when it gets exactly two parts.
        /// </summary>
        public const char DataAndSignatureSeparator = '|';
        /// <summary>
        /// Number of trailing base64 characters that UpdateLastValidateSubscriptionCache stores in
        /// the credential comment; the rest of the text goes to the cache file.
        /// </summary>
        private const int _commentLength = 250;

        /// <summary>
        /// Finds the enum member's field by its name and returns the text of its first
        /// DescriptionAttribute, or the plain member name when the member declares none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            var fi = value.GetType().GetField(value.ToString());
            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Posts email and password to the create_account endpoint. A 200 reply sets
        /// HasAPICallSucceeded, and IsSuccess follows the JSON success field. Known English server
        /// errors are swapped for localized messages and any other error text is passed through.
        /// Non-200 replies and exceptions are only logged, so the result comes back with both flags
        /// left unset and Message null.
        /// </summary>
        public static async Task<LoginToFotoShareResult> SignUpToFotoshare(string email, string password)
        {
            var deviceId = DeviceId.Value();
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "email", email},
                { "password", password},
            });

            var client = FotoShareHttpClientFactory.Standard;
            // Message starts null so callers can tell that no server error text was received.
            var signUpToFotoShareResult = new LoginToFotoShareResult()
            {
                Message = null,
            };

            try
            {
                var response = await client.PostAsync(FotoShareAPIBaseUri + "/mobileapi/create_account" , content);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    signUpToFotoShareResult.HasAPICallSucceeded = true;
                    var responseString = await response.Content.ReadAsStringAsync();
                    dynamic result = JsonConvert.DeserializeObject(responseString);
                    // The success field is compared against the text true; any other value, or a
                    // missing field, goes to the error branch.
                    if (result.success == "true")
                    {
                        signUpToFotoShareResult.IsSuccess = true;
                        signUpToFotoShareResult.UserId = result.user_id;
                    }
                    else
                    {
                        signUpToFotoShareResult.IsSuccess = false;

                        // Error text is matched exactly, including case and punctuation, so any
                        // change in the server's wording falls through to the pass-through branch.
                        var errorMessage = (string)result.error;
                        if (errorMessage == "User already exists, please login instead.")
                        {
                            signUpToFotoShareResult.Message = GlobalText.Instance.Error_Message_User_already_exists_please_login_instead;
                        }
                        else if(errorMessage == "Invalid email address.")
                        {
                            signUpToFotoShareResult.Message = GlobalText.Instance.Error_Message_Invalid_email_address;
                        }
                        else if (errorMessage == "An account with this email address already exists.")
                        {
                            signUpToFotoShareResult.Message = GlobalText.Instance.Error_Message_An_account_with_this_email_address_already_exists;
                        }
                        else
                        {
                            signUpToFotoShareResult.Message = result.error;
                        }
                    }
                }
                else
                {
                    // The cf-ray request identifier is logged so that a failed request can be
                    // traced on the server side.
                    var cfRayValue = GetCfRayValueFromHeaders(response.Headers);

                    Log.Error($"Unable to sign up to fotoshare. Cf-Ray: {cfRayValue}. Response.StatusCode: {(int)response.StatusCode} - {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unable to sign up to fotoshare.", ex);
            }

            return signUpToFotoShareResult;
        }

        /// <summary>
        /// Logout path. It removes the per-account devices cache, then deletes the stored
        /// credential while swallowing any exception from that delete, and finally clears
        /// RegistrationEmail and saves the subscription data.
        /// </summary>
        public static void ClearFotoshareCredentialsInCredentialManager()
        {
            DeleteRegisteredDevicesCache();

            try
            {
                CredentialManager.DeleteCredential(Registration.ApplicationNameForCredentialManager);
            }
            catch (Exception)
            {
                // ignored
            }

            AppSettings.Instance.RegistrationEmail = string.Empty;
            AppSettings.Instance.SaveLastSubscriptionData();
        }

        /// <summary>
        /// Builds the cache file name from registered_devices_ plus the lowercase hex MD5 of the
        /// lowercased email, so different casings of one email map to the same file. Nothing
        /// happens when no email is known, and any I/O error is logged as a warning instead of
        /// being thrown.
        /// </summary>
        private static void DeleteRegisteredDevicesCache()
        {
            try
            {
                var email = AppSettings.Instance.FotoshareCredentialEmail;
                if (string.IsNullOrEmpty(email)) return;
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    var bytes = System.Text.Encoding.UTF8.GetBytes(email.ToLowerInvariant());
                    // BitConverter gives dash-separated hex pairs; removing the dashes and
                    // lowercasing yields a 32-character name part from the 16-byte hash.
                    var hash = System.BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
                    var path = System.IO.Path.Combine(AppDirectories.Cache, "registered_devices_" + hash + ".json");
                    if (System.IO.File.Exists(path))
                    {
                        System.IO.File.Delete(path);
                        Log.Info("SelectDevice: deleted devices cache for account");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn("SelectDevice: failed to delete devices cache on logout", ex);
            }
        }

        /// <summary>
        /// Writes one LocalMachine-persisted entry under the shared target name, with the
        /// lowercased email as user name. The comment carries the tail of the subscription cache
        /// written by UpdateLastValidateSubscriptionCache.
        /// </summary>
        public static void SaveFotoshareCredentialsInCredentialManager(string email, string password, string comment)
        {
            CredentialManager.WriteCredential(
                applicationName: Registration.ApplicationNameForCredentialManager,
                userName: email.ToLower(),
                password,
                comment,
                   CredentialPersistence.LocalMachine);

            AppSettings.Instance.SaveLastSubscriptionData();
        }

        /// <summary>
        /// Returns null when no entry exists. Otherwise it builds a credential with a lowercased
        /// email and empty strings in place of a missing password or comment, and records the email
        /// in AppSettings.FotoshareCredentialEmail, which DeleteRegisteredDevicesCache reads to
        /// name the cache file.
        /// </summary>
        public static FotoshareCredential LoadFotoshareCredentialsFromCredentialManager()
        {
            var creds = CredentialManager.ReadCredential(applicationName: Registration.ApplicationNameForCredentialManager);

            FotoshareCredential fotoShareCredentials = null;

            if (creds == null)
            {
                Log.Info("No fotoShare credentials");
            }

            if (creds != null)
            {
                fotoShareCredentials = new FotoshareCredential()
                {
                    Email = creds.UserName.ToLower() ?? string.Empty,
                    Password = creds.Password ?? string.Empty,
                    Comment = creds.Comment ?? string.Empty,
                };

                AppSettings.Instance.FotoshareCredentialEmail = fotoShareCredentials.Email;

                Log.Info("fotoShare email: " + fotoShareCredentials.Email);
            }

            return fotoShareCredentials;
        }

        /// <summary>
        /// Unlike ClearFotoshareCredentialsInCredentialManager, this lets exceptions propagate and
        /// leaves settings and the devices cache untouched.
        /// </summary>
        public static void DeleteFotoshareCredentialsInCredentialManager()
        {
            CredentialManager.DeleteCredential(ApplicationNameForCredentialManager);
        }

        /// <summary>
        /// Posts email, password and app name to the login endpoint. On a 200 reply with success
        /// true, it fills user id, fotoshare token and the Firebase custom token, stores the result
        /// as AppSettings.LastLoginToFotoShareResult and saves settings. A 429 reply starts a
        /// one-minute back-off, during which later calls return an empty result with no network
        /// traffic.
        /// </summary>
        public static async Task<LoginToFotoShareResult> LoginToFotoshare2(string email, string password)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "email", email},
                { "password", password},
                { "app", _appNameForAPICalls},
            });

            var client = FotoShareHttpClientFactory.Standard;
            var loginToFotoShareResult = new LoginToFotoShareResult();

            try
            {
                // Back-off check: while the deadline lies in the future, the untouched result is
                // returned, so HasAPICallSucceeded stays unset.
                if (DoNotRetryFotoshareApiCallsUntil != null)
                {
                    if (DateTime.Now < DoNotRetryFotoshareApiCallsUntil)
                    {
                        return loginToFotoShareResult;
                    }
                }

                var response = await client.PostAsync(FotoShareAPIBaseUri + "/mobileapi/login", content);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    loginToFotoShareResult.HasAPICallSucceeded = true;
                    var responseString = await response.Content.ReadAsStringAsync();
                    dynamic result = JsonConvert.DeserializeObject(responseString);
                    if (result.success == "true")
                    {
                        loginToFotoShareResult.IsSuccess = true;
                        loginToFotoShareResult.UserId = result.user_id;
                        loginToFotoShareResult.FotoShareToken = result.fotoshare_token;
                        loginToFotoShareResult.FirebaseCustomToken = new JsonWebToken((string)result.firebase_token);

                        // Only successful logins are written to settings; a rejected login returns
                        // IsSuccess false and leaves the stored login result as it was.
                        AppSettings.Instance.LastLoginToFotoShareResult = loginToFotoShareResult;

                        AppSettings.Instance.Save();
                    }
                    else
                    {
                        loginToFotoShareResult.IsSuccess = false;
                    }

                    return loginToFotoShareResult;
                }

                if (response.StatusCode == HttpStatusCode.TooManyRequests)
                {
                    lock(FotoShareApiLock)
                    {
                        // For example, a 429 at 10:00 blocks login attempts until 10:01. The lock
                        // serializes writers of the shared deadline.
                        DoNotRetryFotoshareApiCallsUntil = DateTime.Now.AddMinutes(1);
                    }

                    Log.Info("Rate limit has been reached for login.");
                }

                // Reached for every non-200 reply, 429 included, so a rate limit is logged both as
                // info and as error.
                var cfRayValue = GetCfRayValueFromHeaders(response.Headers);

                Log.Error($"Unable to login to fotoshare. Cf-Ray: {cfRayValue}. Response.StatusCode: {(int)response.StatusCode} - {response.StatusCode}");
            }
            catch (Exception ex)
            {
                Log.Error("Unable to login to fotoshare.", ex);
            }

            return loginToFotoShareResult;
        }

        /// <summary>
        /// Checks if the signature data matches the data
        /// </summary>
        /// <remarks>
        /// RSA public key obfuscated for basic security
        /// </remarks>
        /// <returns></returns>
        public static bool IsSignatureValidForData(string signature, string data)
        {
            try
            {
                // The embedded public key is kept as numbers separated by x. The next lines apply
                // the same steps as DecodeCredentialManagerComment (subtract 2 from each code,
                // reverse the order, join) to produce the PEM text for ImportFromPem.
                var encodedPublicKey = "47x47x47x47x47x91x71x77x34x69x75x78x68x87x82x34x70x80x71x47x47x47x47x47x12x15x68x67x83x67x70x75x121x113x12x15x51x118x81x101x122x119x117x52x49x114x103x54x119x73x116x90x70x54x92x103x68x86x99x114x50x110x76x89x124x79x80x100x105x51x85x45x120x115x108x54x51x119x101x124x72x56x103x112x79x107x78x73x100x101x84x115x124x111x92x81x86x59x123x80x12x15x106x120x70x77x106x84x59x123x106x117x117x121x67x74x110x78x91x119x101x111x49x75x117x106x84x75x99x117x53x118x115x83x57x70x124x107x81x105x79x55x51x50x83x81x103x117x117x54x86x51x90x52x71x100x118x123x56x89x99x90x84x88x86x123x12x15x50x110x51x107x55x121x70x56x78x113x108x89x67x51x50x123x109x72x74x76x92x100x76x92x85x113x76x90x82x80x105x68x104x101x117x50x90x123x72x71x90x89x123x58x74x122x123x45x83x108x69x120x101x67x117x83x104x80x112x118x86x101x102x45x12x15x87x90x75x121x77x100x59x70x106x67x124x109x53x112x89x113x51x110x84x112x54x54x89x74x105x82x45x50x106x89x57x121x75x123x92x79x108x116x75x71x116x108x109x74x108x59x112x112x56x82x56x71x92x89x107x113x103x56x121x107x50x121x116x83x12x15x90x81x112x77x71x80x112x76x117x113x121x122x86x103x100x51x105x51x78x51x115x89x87x57x80x123x124x53x105x59x124x81x58x51x92x108x121x91x75x92x116x54x81x108x71x71x119x77x88x58x110x108x115x78x122x56x70x124x73x70x105x122x84x102x12x15x78x57x109x51x68x45x87x110x101x84x117x81x115x79x84x68x72x68x108x51x67x71x83x67x69x77x105x69x68x75x75x79x67x58x83x67x69x81x67x67x72x71x83x67x68x50x121x59x73x107x109x106x115x109x105x68x80x67x108x75x68x75x75x79x12x15x47x47x47x47x47x91x71x77x34x69x75x78x68x87x82x34x80x75x73x71x68x47x47x47x47x47".Split('x');
                var submultipliedNumberFormat = encodedPublicKey.Select(s => ((char)(int.Parse(s) - 2))).Reverse();
                string base64EncodedPublicKeyPem = string.Join(string.Empty, submultipliedNumberFormat);

                // A new RSA instance is created and the key re-imported on every call.
                var rsa  = RSA.Create(); 

                rsa.ImportFromPem(base64EncodedPublicKeyPem);

                var dataString = data;
                var dataBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
                // The signature must be base64; malformed text throws FormatException, which the
                // catch turns into false. The data is checked as its exact UTF-8 bytes, so any
                // change to the JSON text, such as spacing or key order, makes verification fail.
                var signatureBytes = Convert.FromBase64String(signature);
                // SHA-256 with PKCS#1 v1.5 padding; a mismatch returns false here rather than
                // throwing.
                var isValid = rsa.VerifyData(dataBytes, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                if (!isValid)
                {
                    Log.Info("Signature data has failed verification.");
                }
                return isValid;
            }
            catch (Exception e)
            {
                Log.Error("Invalid signature", e);
                return false;
            }
        }

        /// <summary>
        /// Sends device id, machine name, app name, version and serialized system information, with
        /// the token as a Bearer header. A blank token short-circuits with
        /// AreFotoshareCredentialsValid false and no request. Otherwise the result starts with the
        /// credentials marked valid. A 200 reply is parsed through
        /// SetValidateSubscriptionResultPropertiesWithResponse, while non-200 replies and
        /// exceptions return with HasAPICallSucceeded unset.
        /// </summary>
        public static async Task<ValidateSubscriptionResult> ValidateSubscription(string fotoShareToken, string dslrBoothVersion)
        {
            if (string.IsNullOrWhiteSpace(fotoShareToken))
            {
                var failResult = new ValidateSubscriptionResult()
                {
                    AreFotoshareCredentialsValid = false,
                };

                return failResult;
            }

            var deviceId = DeviceId.Value();
            var deviceName = Environment.MachineName;
            var metadata = JsonConvert.SerializeObject(SystemInformationHelper.Instance);

            var data = new Dictionary<string, string>
            {
                { "device_id", deviceId},
                { "device_name", deviceName},
                { "app_name", _appNameForAPICalls},
                { "version", dslrBoothVersion},
                { "metadata", metadata},
            };

            // When a legacy device id hash is awaiting migration, it is sent as old_device_id
            // alongside the new id.
            var oldDeviceIdHash = DeviceId.TryReadPendingMigrationLegacyHash();
            if (!string.IsNullOrEmpty(oldDeviceIdHash))
            {
                data["old_device_id"] = oldDeviceIdHash;
                Log.Info($"Sending device id migration handshake to fotoshare: oldDeviceId={oldDeviceIdHash} newDeviceId={deviceId}");
            }

            var content = new FormUrlEncodedContent(data);

            var client = FotoShareHttpClientFactory.Standard;

            var validateSubscriptionResult = new ValidateSubscriptionResult()
            {
                AreFotoshareCredentialsValid = true,
            };

            try
            {
                var requestUri = FotoShareAPIBaseUri + "/mobileapi/validate_subscription?v2=1";

                // A per-request message is used instead of PostAsync so that the Authorization
                // header applies to this request only, not to the shared client.
                using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, requestUri) { Content = content })
                {
                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", fotoShareToken);

                    var response = await client.SendAsync(requestMessage);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        validateSubscriptionResult.HasAPICallSucceeded = true;
                        var responseString = await response.Content.ReadAsStringAsync();
                        SetValidateSubscriptionResultPropertiesWithResponse(validateSubscriptionResult, responseString);

                        // The pending migration is cleared only once the verified data reports
                        // old_device_id_migrated, true or false, because either value means the
                        // server has run its check. Without the field, for example because the
                        // signature failed, the hash stays pending and is sent again at the next
                        // check-in.
                        if (!string.IsNullOrEmpty(oldDeviceIdHash))
                        {
                            if (validateSubscriptionResult.HasOldDeviceIdMigratedField)
                            {
                                if (validateSubscriptionResult.OldDeviceIdMigrated)
                                {
                                    Log.Info($"Device id migration handshake succeeded: fotoshare confirmed oldDeviceId={oldDeviceIdHash} was migrated to newDeviceId={deviceId}. Clearing the pending migration.");
                                }
                                else
                                {
                                    Log.Info($"Device id migration handshake did not migrate oldDeviceId={oldDeviceIdHash} for newDeviceId={deviceId} (already migrated previously, no row found under the old id, or the row is currently owned by a different account). Not retrying: fotoshare has already run the check once. Clearing the pending migration.");
                                }
                                DeviceId.ClearPendingMigration();
                            }
                            else
                            {
                                Log.Info($"Device id migration handshake sent but fotoshare's response did not include old_device_id_migrated (server does not support it yet): oldDeviceId={oldDeviceIdHash} newDeviceId={deviceId}. Will retry on next check-in.");
                            }
                        }

                        return validateSubscriptionResult;
                    }
                    else
                    {
                        var cfRayValue = GetCfRayValueFromHeaders(response.Headers);

                        Log.Error($"Unable to login to fotoshare. Cf-Ray: {cfRayValue}. Response.StatusCode: {(int)response.StatusCode} - {response.StatusCode}");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unable to login to fotoshare.", ex);
            }

            return validateSubscriptionResult;
        }

        /// <summary>
        /// Asks the legacy-status endpoint whether an email has an account, a licence and an active
        /// licence. The three flags are copied from the JSON only on a 200 reply; other statuses
        /// and exceptions return the result with HasAPICallSucceeded unset.
        /// </summary>
        public static async Task<CheckLegacyStatusResult> CheckLegacyStatus(string email)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "email", email},
                { "app", _appNameForAPICalls},
            });

            var client = FotoShareHttpClientFactory.Standard;
            var checkLegacyStatusResult = new CheckLegacyStatusResult();

            try
            {
                var response = await client.PostAsync(FotoShareAPIBaseUri + "/mobileapi/dslrbooth_legacy_status", content);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    checkLegacyStatusResult.HasAPICallSucceeded = true;
                    var responseString = await response.Content.ReadAsStringAsync();
                    dynamic result = JsonConvert.DeserializeObject(responseString);

                    checkLegacyStatusResult.HasAccount = result.has_account;
                    checkLegacyStatusResult.HasLicense = result.has_license;
                    checkLegacyStatusResult.IsActiveLicense = result.is_active_license;
                    return checkLegacyStatusResult;
                }
                else
                {
                    var cfRayValue = GetCfRayValueFromHeaders(response.Headers);

                    Log.Error($"Unable to login to fotoshare. Cf-Ray: {cfRayValue}. Response.StatusCode: {(int)response.StatusCode} - {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unable to login to fotoshare.", ex);
            }

            return checkLegacyStatusResult;
        }

        /// <summary>
        /// Maps a signed data block onto the result. The JSON is parsed before verification, so
        /// text that is not JSON throws to the caller. A failed signature sets IsSuccess and
        /// IsSignatureValidForData to false and stops. After verification, Data, Signature and the
        /// migration flag are recorded whatever the server's success value; plan, token, quota and
        /// add-on fields are filled only when success is true.
        /// </summary>
        public static void SetValidateSubscriptionResultPropertiesWithDataAndSignature(ValidateSubscriptionResult validateSubscriptionResult, string data, string signature)
        {

            var receivedSignature = signature;
            var receivedData = data;

            dynamic dataJsonObject = JsonConvert.DeserializeObject(receivedData);
            var dataJObject = dataJsonObject as JObject;

            if (!IsSignatureValidForData(receivedSignature, receivedData))
            {
                validateSubscriptionResult.IsSuccess = false;
                validateSubscriptionResult.IsSignatureValidForData = false;

                return;
            }
            else
            {
                validateSubscriptionResult.IsSignatureValidForData = true;
                validateSubscriptionResult.Data = receivedData;
                validateSubscriptionResult.Signature = receivedSignature;
                validateSubscriptionResult.HaveDataAndSignatureBeenSet = true;
                // Presence is tracked apart from the value so that ValidateSubscription can tell
                // "not migrated" from "field not sent".
                if (dataJObject.ContainsKey("old_device_id_migrated"))
                {
                    validateSubscriptionResult.HasOldDeviceIdMigratedField = true;
                    validateSubscriptionResult.OldDeviceIdMigrated = dataJsonObject.old_device_id_migrated;
                }
                if ((bool)dataJsonObject.success)
                {
                    validateSubscriptionResult.IsSuccess = true;
                    validateSubscriptionResult.ForceUpgrade = dataJsonObject.force_upgrade;
                    validateSubscriptionResult.MqttId = dataJsonObject.mqtt_id;
                    validateSubscriptionResult.MqttPassword = dataJsonObject.mqtt_password;
                    // MQTT credentials are pushed into settings at once, before the rest of the
                    // block is read.
                    AppSettings.Instance.SetMqttIdAndPassword(validateSubscriptionResult);

                    validateSubscriptionResult.Email = dataJsonObject.email;
                    validateSubscriptionResult.StorageInGB = (double)dataJsonObject.storage_in_gb;
                    validateSubscriptionResult.PlanName = dataJsonObject.plan_name;
                    validateSubscriptionResult.CognitoIsAuthenticationSuccessful = dataJsonObject.cognito_is_authentication_successful;
                    validateSubscriptionResult.CognitoAppSyncToken = dataJsonObject.cognito_app_sync_token;
                    validateSubscriptionResult.CognitoS3Token = dataJsonObject.cognito_s3_token;
                    validateSubscriptionResult.CognitoRefreshToken = dataJsonObject.cognito_refresh_token;
                    validateSubscriptionResult.CognitoTokenExpirationInSeconds = dataJsonObject.cognito_expires_in;
                    validateSubscriptionResult.UserId = dataJsonObject.user_id;
                    // Legacy serial data is read only when both keys are present. The expiry
                    // becomes a date only for an active serial with a 10-character string, taking
                    // characters 0 to 3 as year, 5 to 6 as month and 8 to 9 as day, as in a
                    // YYYY-MM-DD value. A non-numeric part leaves the date unset.
                    if (dataJObject.ContainsKey("legacy_serial_active") && dataJObject.ContainsKey("legacy_serial_expires"))
                    {
                        validateSubscriptionResult.IsLegacySerialActive = dataJsonObject.legacy_serial_active;
                        string legacySerialExpires = dataJsonObject.legacy_serial_expires;
                        if (validateSubscriptionResult.IsLegacySerialActive && !string.IsNullOrEmpty(legacySerialExpires) &&
                            legacySerialExpires.Length == 10)
                        {
                            string year = legacySerialExpires.Substring(0, 4);
                            string month = legacySerialExpires.Substring(5, 2);
                            string day = legacySerialExpires.Substring(8, 2);
                            if (int.TryParse(year, out int iyear) && int.TryParse(month, out int imonth) && int.TryParse(day, out int iday))
                            {
                                validateSubscriptionResult.LegacySerialExpirationDateTime = new DateTime(iyear, imonth, iday);
                            }
                        }
                    }
                    if (dataJObject.ContainsKey("subscription_direct_expiration_ts"))
                    {
                        // Server timestamps are Unix seconds; multiplying by 1000 gives
                        // milliseconds, so 1700000000 becomes 1700000000000.
                        validateSubscriptionResult.SubscriptionDirectExpirationTSInUnixTimeMilliseconds =
                            (long?)(dataJsonObject.subscription_direct_expiration_ts * 1000);
                    }

                    validateSubscriptionResult.IsSubscriptionDirectActive = dataJsonObject.subscription_direct_active;
                    // Activation counts and above_quota are read only for a direct subscription;
                    // otherwise they keep whatever the result already held.
                    if (validateSubscriptionResult.IsSubscriptionDirectActive)
                    {
                        validateSubscriptionResult.SubscriptionDirectAllowedActivations = dataJsonObject.subscription_direct_allowed_activations;
                        validateSubscriptionResult.AllowedActivations = dataJsonObject.allowed_activations;
                        validateSubscriptionResult.Activations = dataJsonObject.activations;
                        validateSubscriptionResult.IsAboveQuota = dataJsonObject.above_quota;
                    }
                    if (dataJObject.ContainsKey("message"))
                    {
                        validateSubscriptionResult.Message = dataJsonObject.message;
                    }
                    if (dataJObject.ContainsKey("subscription_url"))
                    {
                        validateSubscriptionResult.SubscriptionUrl = dataJsonObject.subscription_url;
                    }

                    if (dataJObject.ContainsKey("fotoshare_api_token"))
                    {
                        validateSubscriptionResult.FotoShareApiToken = dataJsonObject.fotoshare_api_token;
                    }

                    if (dataJObject.ContainsKey("addons"))
                    {
                        // Each add-on is optional. Glambot sets the LamaBot fields, and the
                        // messaging fields are reset to inactive and null before sms is examined,
                        // so an absent sms entry reads as no messaging subscription.
                        var addonsJObject = dataJsonObject.addons as JObject;
                        if (addonsJObject.ContainsKey("glambot"))
                        {
                            validateSubscriptionResult.IsLamaBotSubscriptionActive = dataJsonObject.addons.glambot.active;
                            validateSubscriptionResult.LamaBotExpirationTSInUnixTimeMilliseconds = (long?)(dataJsonObject.addons.glambot.expiration_ts * 1000);
                        }

                        validateSubscriptionResult.IsMessagingSubscriptionActive = false;
                        validateSubscriptionResult.IsMessagingSubscriptionExpired = false;
                        validateSubscriptionResult.MessagingSubscriptionExpirationTSInUnixTimeMilliseconds = null;
                        validateSubscriptionResult.MessagingSubscriptionRenewalTSInUnixTimeMilliseconds = null;
                        if (addonsJObject.ContainsKey("sms"))
                        {
                            var smsJObject = dataJsonObject.addons.sms as JObject;
                            if (smsJObject.ContainsKey("status"))
                            {
                                // Status is compared against active and expired; any other status
                                // leaves both flags false.
                                validateSubscriptionResult.IsMessagingSubscriptionActive = dataJsonObject.addons.sms.status == "active";

                                validateSubscriptionResult.IsMessagingSubscriptionExpired = dataJsonObject.addons.sms.status == "expired";

                                // Null checks keep expiry and renewal times null when the server
                                // sends null, instead of multiplying them.
                                if (dataJsonObject.addons.sms.expiration_ts != null)
                                {
                                    validateSubscriptionResult.MessagingSubscriptionExpirationTSInUnixTimeMilliseconds = (long?)(dataJsonObject.addons.sms.expiration_ts * 1000);
                                }

                                if (dataJsonObject.addons.sms.renews_ts != null)
                                {
                                    validateSubscriptionResult.MessagingSubscriptionRenewalTSInUnixTimeMilliseconds = (long?)(dataJsonObject.addons.sms.renews_ts * 1000);
                                }
                            }
                        }
                    }

                    // Settings are saved only when the Cognito-authenticated user id differs from
                    // the stored one, so an unchanged user causes no write.
                    if (validateSubscriptionResult.CognitoIsAuthenticationSuccessful && AppSettings.Instance.LastSyncUserId != validateSubscriptionResult.UserId)
                    {
                        AppSettings.Instance.LastSyncUserId = validateSubscriptionResult.UserId;
                        AppSettings.Instance.Save();
                    }
                }
                else
                {
                    validateSubscriptionResult.IsSuccess = false;
                }
            }
        }

        /// <summary>
        /// Expects a top-level object with data and signature keys. The data value is turned back
        /// into text with Convert.ToString, and that text is what gets verified and stored. If
        /// either key is missing, IsSuccess is set to false and the signature fields stay
        /// untouched.
        /// </summary>
        public static void SetValidateSubscriptionResultPropertiesWithResponse(ValidateSubscriptionResult validateSubscriptionResult, string responseString)
        {
            dynamic responseJsonObject = JsonConvert.DeserializeObject(responseString);
            var jObject = responseJsonObject as JObject;

            if(jObject.ContainsKey("data") && jObject.ContainsKey("signature"))
            {
                string receivedSignature = responseJsonObject.signature;
                string receivedData = Convert.ToString(responseJsonObject.data);
                SetValidateSubscriptionResultPropertiesWithDataAndSignature(validateSubscriptionResult, receivedData, receivedSignature);
                return;
            }

            validateSubscriptionResult.IsSuccess = false;
        }

        /// <summary>
        /// Joins data and signature with the separator and applies the comment encoding;
        /// ReadLastValidateSubscriptionCache reverses both steps.
        /// </summary>
        public static string EncodeDataAndSignatureInCredentialManagerComment(string data, string signature)
        {
            return EncodeCredentialManagerComment($"{data}{DataAndSignatureSeparator}{signature}");
        }

        public static string EncodeCredentialManagerComment(string data)
        {
            // encoding text with offset + 2 and separated by x to account for windows saving comment as lowercase.
            var offsetNumber = data.Select(c => (int)c + 2);
            // Example: "AB" gives codes 67 and 68, which are reversed and joined as "68x67"; the
            // output holds only digits and x.
            var offsetNumberArray = offsetNumber.ToArray();
            var encodedData = string.Join("x", offsetNumberArray.Reverse());
            return encodedData;
        }

        /// <summary>
        /// Inverse of EncodeCredentialManagerComment: "68x67" splits into 68 and 67, each minus 2
        /// gives B and A, and reversing yields "AB". An empty or non-numeric piece, as from an
        /// empty input, makes int.Parse throw.
        /// </summary>
        public static string DecodeCredentialManagerComment(string encodedData)
        {
            var junk = encodedData.Split('x');
            var submultipliedNumberFormat = junk.Select(s => ((char)(int.Parse(s) - 2))).Reverse();

            return string.Join(string.Empty, submultipliedNumberFormat);
        }

        public static byte[] Compress(byte[] bytes)
        {
            using (var memoryStream = new MemoryStream())
            {
                // The gzip stream is disposed before ToArray so that its final block and footer
                // are flushed into the memory stream; reading it earlier would give incomplete
                // output.
                using (var gzipStream = new GZipStream(memoryStream, CompressionLevel.Optimal))
                {
                    gzipStream.Write(bytes, 0, bytes.Length);
                }
                return memoryStream.ToArray();
            }

        }

        /// <summary>
        /// Inflates a whole gzip buffer into a new array; input that is not gzip data throws.
        /// </summary>
        public static byte[] Decompress(byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                using (var outputStream = new MemoryStream())
                {
                    using (var decompressStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                    {
                        decompressStream.CopyTo(outputStream);
                    }

                    return outputStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Encodes, gzips and base64-encodes the Data and Signature of
        /// AppSettings.LastValidateSubscriptionResult, then splits the text. The last 250
        /// characters become the credential comment, saved with the email and password, and the
        /// rest goes to the subscription cache file. For example, a 1000-character string puts
        /// characters 750 to 999 in the comment and 0 to 749 in the file.
        /// </summary>
        public static void UpdateLastValidateSubscriptionCache(FotoshareCredential fotoShareCredentials)
        {
            var encodedData = Registration.EncodeDataAndSignatureInCredentialManagerComment(AppSettings.Instance.LastValidateSubscriptionResult.Data, AppSettings.Instance.LastValidateSubscriptionResult.Signature);
            var compressedEncodedData = Compress(System.Text.Encoding.UTF8.GetBytes(encodedData));
            var compressedEncodedDataString = Convert.ToBase64String(compressedEncodedData);

            var credentialManagerCacheComment = compressedEncodedDataString.Substring(compressedEncodedDataString.Length - _commentLength);
            Registration.SaveFotoshareCredentialsInCredentialManager(fotoShareCredentials.Email, fotoShareCredentials.Password, credentialManagerCacheComment);

            var writtenCacheFileContents = compressedEncodedDataString.Substring(0, compressedEncodedDataString.Length - _commentLength);
            File.WriteAllText(AppDirectories.SubscriptionCache, writtenCacheFileContents, Encoding.UTF8);

        }

        /// <summary>
        /// Rebuilds the base64 text as the file contents followed by the credential comment,
        /// reversing UpdateLastValidateSubscriptionCache, then decompresses, decodes and splits it
        /// into data and signature. Returns false when the file is missing, the text does not split
        /// into exactly two parts, the signature fails, or any step throws. A verified block is
        /// stored as AppSettings.LastValidateSubscriptionResult even when it reports failure, and
        /// IsSuccess gives the outcome.
        /// </summary>
        public static bool ReadLastValidateSubscriptionCache(FotoshareCredential fotoShareCredentials)
        {
            try
            {
                if (!File.Exists(AppDirectories.SubscriptionCache))
                {
                    Log.Info("Cache not found");
                    return false;
                }

                var writtenCacheFileContents = File.ReadAllText(AppDirectories.SubscriptionCache, Encoding.UTF8);
                var credentialManagerCacheComment = fotoShareCredentials.Comment;
                var compressedEncodedData = Convert.FromBase64String(writtenCacheFileContents + credentialManagerCacheComment);
                var cachedDecompressedString = Registration.Decompress(compressedEncodedData);
                var encodedDataString = Encoding.UTF8.GetString(cachedDecompressedString);
                var decodedDataString = Registration.DecodeCredentialManagerComment(encodedDataString);
                var splitted = decodedDataString.Split(Registration.DataAndSignatureSeparator);
                if (splitted.Length != 2)
                {
                    return false;
                }

                string data = splitted[0];
                string signature = splitted[1];

                if (!Registration.IsSignatureValidForData(signature, data))
                {
                    Log.Info("Invalid signature");
                    return false;
                }

                var validateSubscriptionResult = new ValidateSubscriptionResult()
                {
                    AreFotoshareCredentialsValid = true,
                };
                // Marked as a successful call so the cached result carries the same flags as one
                // built from a 200 reply in ValidateSubscription.
                validateSubscriptionResult.HasAPICallSucceeded = true;
                Registration.SetValidateSubscriptionResultPropertiesWithDataAndSignature(validateSubscriptionResult, data, signature);

                // The signed email must match the stored account, ignoring case; a cache left from
                // another account is reported as unsuccessful.
                if (string.Equals(fotoShareCredentials.Email, validateSubscriptionResult.Email, StringComparison.OrdinalIgnoreCase) == false)
                {
                    Log.Info("Emails don't match");
                    validateSubscriptionResult.IsSuccess = false;
                }

                AppSettings.Instance.LastValidateSubscriptionResult = validateSubscriptionResult;
                return validateSubscriptionResult.IsSuccess;
            }
            catch (Exception)
            {
                Log.Error("Invalid cache.");
                return false;
            }
        }

        /// <summary>
        /// Finds the header by lowercasing each key and returns the first cf-ray value. It returns
        /// an empty string when the header is absent or any error occurs, so the log lines that use
        /// it always get a value.
        /// </summary>
        public static string GetCfRayValueFromHeaders(HttpResponseHeaders headers)
        {
            try
            {
                var cfRayHeader = headers.FirstOrDefault(h => h.Key.ToLower() == "cf-ray");
                if (cfRayHeader.Key != null && cfRayHeader.Value != null && cfRayHeader.Value.Count() > 0)
                {
                    return cfRayHeader.Value.FirstOrDefault() ?? string.Empty;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return string.Empty;
        }
    }
}
