using System.Net.Http;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The HTTP client for the account service calls. The library makes its own; a caller may
    /// put another in its place (for instance one with a different handler).
    /// </summary>
    public static class FotoShareHttpClientFactory
    {
        public static HttpClient Standard { get; set; } = new HttpClient();
    }
}
