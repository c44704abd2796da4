namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// What the account service knows of an email from before subscriptions: an account, an old
    /// licence and whether that licence is still active.
    /// </summary>
    public class CheckLegacyStatusResult
    {
        public bool HasAPICallSucceeded { get; set; }
        public bool HasAccount { get; set; }
        public bool HasLicense { get; set; }
        public bool IsActiveLicense { get; set; }
    }
}
