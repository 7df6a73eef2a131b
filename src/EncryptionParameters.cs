/// <summary>
/// Defines the possible modes of payload encryption that can be negotiated by peers.
/// </summary>
public enum EncryptionMode
{
    /// <summary>
    /// The value 0 indicates regular communication with payload encryption.
    /// </summary>
    PayloadEncryption = 0,

    /// <summary>
    /// The value 10 indicates communication with datagram encryption, that means the whole datagram is encrypted.
    /// </summary>
    DatagramEncryption = 10
};

/// <summary>
/// Parameter keys used for encryption negotiation
/// </summary>
public static class EncryptionDataParameters
{
    /// <summary>
    /// Byte value key containing the <see cref="EncryptionMode"/>
    /// </summary>
    public const byte Mode = 0;

    /// <summary>
    /// Byte array value containing the secret 1
    /// </summary>
    public const byte Secret1 = 1;

    /// <summary>
    /// Byte array value containing the secret 2
    /// </summary>
    public const byte Secret2 = 2;
}
