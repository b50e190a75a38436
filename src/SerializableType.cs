/// <summary>
/// Text form DataUtility writes an object in.
/// </summary>
public enum SerializableType
{
    JSON,
    Binary,
    XML,
}
