/// <summary>
/// A view that shows a model: SetModel hands it the model, Reflash redraws from it.
/// </summary>
public interface ISyncUI
{
    void SetModel(object model);
    void Reflash();
}
