/// <summary>
/// Max and Rate share 1, and Min and Constant share 0.
/// </summary>
public enum ConsumeType
{
	Min = 0,
	Constant = 0,
	Max = 1,
	Rate = 1
}
