namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The account stored in the credential store; its comment holds the end of the subscription
    /// cache.
    /// </summary>
    public class FotoshareCredential
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Comment { get; set; }
    }
}
