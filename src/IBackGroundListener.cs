/// <summary>
/// Told by BackGround when its picture changes.
/// </summary>
public interface IBackGroundListener
{
    void PicID();
}
