using System;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The outcome of a subscription check: the call, the signed data it returned, and the plan,
    /// add-ons and sync details read from that data once its signature holds.
    /// </summary>
    public class ValidateSubscriptionResult
    {
        /// <summary>
        /// Until set, every flag is false, every string null and every number 0, so an unfilled
        /// result reads as an unsuccessful, inactive check.
        /// </summary>
        public bool AreFotoshareCredentialsValid { get; set; }
        public bool HasAPICallSucceeded { get; set; }
        public bool IsSuccess { get; set; }
        /// <summary>
        /// HasOldDeviceIdMigratedField and OldDeviceIdMigrated are separate flags, so "migrated is
        /// false" can be told apart from "no value was set".
        /// </summary>
        public bool HasOldDeviceIdMigratedField { get; set; }
        public bool OldDeviceIdMigrated { get; set; }

        public bool IsSignatureValidForData { get; set; }
        public string Data { get; set; }
        public string Signature { get; set; }
        public bool HaveDataAndSignatureBeenSet { get; set; }

        public bool ForceUpgrade { get; set; }
        public string MqttId { get; set; }
        public string MqttPassword { get; set; }
        public string Email { get; set; }
        public double StorageInGB { get; set; }
        public string PlanName { get; set; }
        public string Message { get; set; }
        public string SubscriptionUrl { get; set; }
        public string FotoShareApiToken { get; set; }

        public bool CognitoIsAuthenticationSuccessful { get; set; }
        public string CognitoAppSyncToken { get; set; }
        public string CognitoS3Token { get; set; }
        public string CognitoRefreshToken { get; set; }
        public int CognitoTokenExpirationInSeconds { get; set; }
        public string UserId { get; set; }

        public bool IsLegacySerialActive { get; set; }
        /// <summary>
        /// A DateTime left unset is DateTime.MinValue, not null.
        /// </summary>
        public DateTime LegacySerialExpirationDateTime { get; set; }

        public bool IsSubscriptionDirectActive { get; set; }
        /// <summary>
        /// Expiration and renewal times are Unix time in milliseconds; they stay null when no value
        /// was set.
        /// </summary>
        public long? SubscriptionDirectExpirationTSInUnixTimeMilliseconds { get; set; }
        public int SubscriptionDirectAllowedActivations { get; set; }
        public int AllowedActivations { get; set; }
        public int Activations { get; set; }
        public bool IsAboveQuota { get; set; }

        public bool IsLamaBotSubscriptionActive { get; set; }
        public long? LamaBotExpirationTSInUnixTimeMilliseconds { get; set; }

        public bool IsMessagingSubscriptionActive { get; set; }
        public bool IsMessagingSubscriptionExpired { get; set; }
        public long? MessagingSubscriptionExpirationTSInUnixTimeMilliseconds { get; set; }
        public long? MessagingSubscriptionRenewalTSInUnixTimeMilliseconds { get; set; }
    }
}
