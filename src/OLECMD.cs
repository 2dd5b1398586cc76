/// <summary>
/// Holds a command identifier and its status flags, as filled in by QueryStatus.
/// </summary>
public struct OLECMD{public uint cmdID;public uint cmdf;}
