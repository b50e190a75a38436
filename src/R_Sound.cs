using System.Runtime.InteropServices;

/// <summary>
/// Row of the sound table: ID is the eSoundItem value, FileName the clip name in its sound
/// bundle, Type 0 for music and anything else for an effect. A struct, so a missing row reads
/// as an empty one.
/// </summary>
public struct R_Sound
{
    public ushort ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string FileName;
    public byte Type;
}
