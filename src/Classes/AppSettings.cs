using System.IO;
using Helpers.Classes;
using Newtonsoft.Json;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The account settings kept between runs. Save writes the sign-in state and
    /// SaveLastSubscriptionData the registration and the last subscription check, each to its own
    /// JSON file in the data folder; both are read back when the settings are first used.
    /// </summary>
    public class AppSettings
    {
        private static string SettingsFile => Path.Combine(AppDirectories.Data, "settings.json");
        private static string SubscriptionDataFile => Path.Combine(AppDirectories.Data, "subscription.json");

        public static AppSettings Instance { get; } = Load();

        public string RegistrationEmail { get; set; } = string.Empty;
        public string FotoshareCredentialEmail { get; set; } = string.Empty;
        public ValidateSubscriptionResult LastValidateSubscriptionResult { get; set; }

        public LoginToFotoShareResult LastLoginToFotoShareResult { get; set; }
        public string LastSyncUserId { get; set; }

        [JsonProperty]
        public string MqttId { get; private set; }

        [JsonProperty]
        public string MqttPassword { get; private set; }

        public void SetMqttIdAndPassword(ValidateSubscriptionResult result)
        {
            MqttId = result.MqttId;
            MqttPassword = result.MqttPassword;
        }

        public void Save()
        {
            File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(new { LastLoginToFotoShareResult, LastSyncUserId, MqttId, MqttPassword }));
        }

        public void SaveLastSubscriptionData()
        {
            File.WriteAllText(SubscriptionDataFile, JsonConvert.SerializeObject(new { RegistrationEmail, FotoshareCredentialEmail, LastValidateSubscriptionResult }));
        }

        private static AppSettings Load()
        {
            var settings = new AppSettings();
            foreach (var file in new[] { SettingsFile, SubscriptionDataFile })
            {
                if (File.Exists(file))
                    JsonConvert.PopulateObject(File.ReadAllText(file), settings);
            }
            return settings;
        }
    }
}
