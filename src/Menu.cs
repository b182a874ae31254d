/// <summary>
/// The side menu's choices, raised by MenuController.OnMenuChoice.
/// </summary>
public enum Menu
{
    EditProfile,
    Chat,
    Medicine,
    Privacy,
    Terms,
    Exit,
    Contact
}
