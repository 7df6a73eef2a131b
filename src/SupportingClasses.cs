/// <summary>
/// Options for authentication modes.
/// </summary>
public enum AuthModeOption
{
    Auth = 0,
    AuthOnce = 1,
    AuthOnceWss = 2
}

/// <summary>
/// Byte-sized codes with gaps: 0x08 and 0x09 are unused, and the three values from 0x01 to 0x03 are
/// marked obsolete.
/// </summary>
public enum EventCaching : byte
{
    DoNotCache = 0,
    [System.Obsolete] MergeCache = 0x01,
    [System.Obsolete] ReplaceCache = 0x02,
    [System.Obsolete] RemoveCache = 0x03,
    AddToRoomCache = 0x04,
    AddToRoomCacheGlobal = 0x05,
    RemoveFromRoomCache = 0x06,
    RemoveFromRoomCacheForActorsLeft = 0x07,
    SliceIncreaseIndex = 0x0A,
    SliceSetIndex = 0x0B,
    SlicePurgeIndex = 0x0C,
    SlicePurgeUpToIndex = 0x0D
}
