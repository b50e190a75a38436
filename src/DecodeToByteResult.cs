/// <summary>
/// Decoding outcome, Success, Fail or Error; Success is the default 0.
/// </summary>
public enum DecodeToByteResult
{
	Success,
	Fail,
	Error
}
