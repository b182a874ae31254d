namespace Views
{
    /// <summary>
    /// A screen that ViewManager shows and hides by name.
    /// </summary>
    public interface View
    {
        void Show();
        void Hide();
    }
}
