/// <summary>
/// Plain data holder that pairs a ushort title-name ID with an int flag.
/// </summary>
public class ShowTitleNameData {
	public ushort m_TitleNameID;
	public int m_GetFlag;

	public ShowTitleNameData() {
	}
}
