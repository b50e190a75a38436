/// <summary>
/// One game table: FileName is the file under Dat/, Load parses its decoded bytes.
/// </summary>
public interface IGameTableLoadStrategy
{
    bool Load(byte[] bytes);
    string FileName { get; }
}
