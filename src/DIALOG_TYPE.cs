public enum DIALOG_TYPE
{
    OK,
    OK_CANCEL,
    PROGRESS
}
