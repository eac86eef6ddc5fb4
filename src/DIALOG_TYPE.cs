/// <summary>
/// The buttons a dialog shows: OK; OK and Cancel; none while a progress dialog waits.
/// </summary>
public enum DIALOG_TYPE
{
    OK,
    OK_CANCEL,
    PROGRESS
}
