using System;

/// <summary>
/// Codes of the available cloud regions.
/// </summary>
public enum CloudRegionCode
{
    /// <summary>European cloud servers (default).</summary>
    eu = 0,

    /// <summary>US master server.</summary>
    us = 1,

    /// <summary>Asian cloud servers.</summary>
    asia = 2,

    /// <summary>Japanese cloud servers.</summary>
    jp = 3,

    /// <summary>Australian cloud servers.</summary>
    au = 5,

    /// <summary>USA West cloud servers.</summary>
    usw = 6,

    /// <summary>South America cloud servers (brazil).</summary>
    sa = 7,

    /// <summary>Canada East (Quebec) cloud servers.</summary>
    cae = 8,

    /// <summary>South Korean cloud servers.</summary>
    kr = 9,

    /// <summary>India cloud servers.</summary>
    @in = 10,

    /// <summary>
    /// Russian cloud servers.
    /// </summary>
    ru = 11,

    /// <summary>
    /// Russian East cloud servers.
    /// </summary>
    rue = 12,

    /// <summary>
    /// No server selected.
    /// </summary>
    none = 4
}


/// <summary>
/// See CloudRegionCode - this is a flag-version, to support filters.
/// </summary>
[Flags]
public enum CloudRegionFlag
{
    /// <summary>European cloud servers (default).</summary>
    eu = 1 << 0,

    /// <summary>US master server.</summary>
    us = 1 << 1,

    /// <summary>Asian cloud servers.</summary>
    asia = 1 << 2,

    /// <summary>Japanese cloud servers.</summary>
    jp = 1 << 3,

    /// <summary>Australian cloud servers.</summary>
    au = 1 << 4,

    /// <summary>USA West cloud servers.</summary>
    usw = 1 << 5,

    /// <summary>South America cloud servers (brazil).</summary>
    sa = 1 << 6,

    /// <summary>Canada East (Quebec) cloud servers.</summary>
    cae = 1 << 7,

    /// <summary>South Korean cloud servers.</summary>
    kr = 1 << 8,

    /// <summary>India cloud servers.</summary>
    @in = 1 << 9,

    /// <summary>Russia</summary>
    ru = 1 << 10,

    /// <summary>Russia (East)</summary>
    rue = 1 << 11,
}


/// <summary>Lists the connection states of a client.</summary>
public enum ConnectionState
{
    /// <summary>The client is not connected (on any server).</summary>
    Disconnected,

    /// <summary>The client is currently trying to connect.</summary>
    Connecting,

    /// <summary>The client established a connection to the server.</summary>
    Connected,

    /// <summary>The client is disconnecting from a server.</summary>
    Disconnecting,

    /// <summary>The client is initializing the application (this is NOT about any Connection state).</summary>
    InitializingApplication,
}


/// <summary>
/// Supported authentication / custom authentication services for Photon Cloud.
/// </summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use a custom authentification service.</summary>
    Custom = 0,
    /// <summary>Authenticates users by their Steam Account. Set auth values accordingly!</summary>
    Steam = 1,
    /// <summary>Authenticates users by their Facebook Account. Set auth values accordingly!</summary>
    Facebook = 2,
    /// <summary>Authenticates users by their Oculus Account and token.</summary>
    Oculus = 3,
    /// <summary>Authenticates users by their PSN Account and token.</summary>
    PlayStation = 4,
    /// <summary>Authenticates users by their Xbox Account and XSTS token.</summary>
    Xbox = 5,

    /// <summary>Disables custom authentification.</summary>
    None = byte.MaxValue
}
