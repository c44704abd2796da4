using NanoidDotNet;

namespace dslrBooth.Core.Classes
{
    public static class Asset
    {
        /// <summary>
        /// A new 21-character URL-safe id, as layouts and screens of version 7 carry.
        /// </summary>
        public static string GetNewV7NanoId()
        {
            return Nanoid.Generate();
        }
    }
}
