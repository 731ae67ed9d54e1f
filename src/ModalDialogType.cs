/// <summary>
/// Dialogs opened over the game.
/// </summary>
public enum ModalDialogType {
    GamePaused,
    CourseClear
}
