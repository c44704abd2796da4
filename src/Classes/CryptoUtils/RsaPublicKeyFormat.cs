namespace dslrBooth.Core.Classes.CryptoUtils
{
    /// <summary>
    /// Specify the format of the key to be encoded/decoded
    /// </summary>
    public enum RsaPublicKeyFormat
    {
        /// <summary>
        /// Corresponds to ASN.1 structure RSAPublicKey
        /// </summary>
        RsaPublicKey,
        /// <summary>
        /// Corresponds to ASN.1 structure X.509 SubjectPublicKeyInfo
        /// </summary>
        SubjectPublicKeyInfo
    }
}
