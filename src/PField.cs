using System.Reflection;

/// <summary>
/// One field of an object and the memory measured behind it (ObjectGatherer).
/// </summary>
public struct PField
{
    public FieldInfo Field;
    public long Size;
}
