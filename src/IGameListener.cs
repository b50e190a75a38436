/// <summary>
/// Receiver of GameListener messages; observer is the message number.
/// </summary>
public interface IGameListener
{
    void OnMessage(int observer);
}
