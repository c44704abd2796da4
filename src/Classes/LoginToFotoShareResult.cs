namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The outcome of a sign-up or log-in call to the account service.
    /// </summary>
    public class LoginToFotoShareResult
    {
        public bool HasAPICallSucceeded { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string UserId { get; set; }
        public string FotoShareToken { get; set; }
        public JsonWebToken FirebaseCustomToken { get; set; }
    }
}
