/// <summary>
/// What UIManager needs of every screen it switches between.
/// </summary>
public interface IUIController
{
    void Show();
    void Hide(bool immediately = false);
}
