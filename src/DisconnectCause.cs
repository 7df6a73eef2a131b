/// <summary>Reasons for a disconnect.</summary>
public enum DisconnectCause
{
    /// <summary>Live client limit reached. No connections available.</summary>
    MaxCcuReached = 32757,

    /// <summary>The requested region is not available.</summary>
    InvalidRegion = 32756,

    /// <summary>Authentication was rejected.</summary>
    InvalidAuthentication = 32767,

    /// <summary>Exception while connected.</summary>
    Exception = 1026,

    /// <summary>Exception while establishing the connection.</summary>
    ExceptionOnConnect = 1023,

    /// <summary>Timeout-disconnect by server (no sign of client for too long).</summary>
    DisconnectByServerTimeout = 1041,

    /// <summary>Disconnect initiated by server logic.</summary>
    DisconnectByServerLogic = 1043,

    /// <summary>Disconnect initiated by server (due to a server's user limit being reached).</summary>
    DisconnectByServerUserLimit = 1042,

    /// <summary>Timeout-disconnect by client (no activity).</summary>
    DisconnectByClientTimeout = 1040,

    /// <summary>Exception in the receive-loop.</summary>
    InternalReceiveException = 1039,

    /// <summary>Security exception (preventing a connection in the first place).</summary>
    SecurityExceptionOnConnect = 1022,

    /// <summary>Authentication ticket expired. Handle this by connecting again (including an authentication procedure).</summary>
    AuthenticationTicketExpired = 32753,
}
