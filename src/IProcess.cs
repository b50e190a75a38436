/// <summary>
/// Marks a class that does ongoing work.
/// </summary>
public interface IProcess
{
}
