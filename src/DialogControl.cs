using UnityEngine.UI;

/// <summary>
/// A dialog over the screens: a caption and the buttons its type has.
/// </summary>
public class DialogControl : ScreenControl
{
    public delegate void OnActionDelegate(DialogControl dialog);

    public Text caption;
    public Button okButton;
    public Button cancelButton;

    protected CanvasSwitcher switcher;
    protected DIALOG_TYPE type;
    protected OnActionDelegate onOk;
    protected OnActionDelegate onCancel;

    /// <summary>
    /// Opening over a progress dialog closes that one.
    /// </summary>
    public void show(CanvasSwitcher switcher, DIALOG_TYPE type, string caption, OnActionDelegate onOk, OnActionDelegate onCancel)
    {
        DialogControl below = CanvasSwitcher.getCurrentScreen() as DialogControl;
        if (below != null && below.type == DIALOG_TYPE.PROGRESS)
            switcher.closeScreen(below);

        this.switcher = switcher;
        this.type = type;
        this.caption.text = caption;
        this.onOk = onOk;
        this.onCancel = onCancel;
        okButton.gameObject.SetActive(type != DIALOG_TYPE.PROGRESS);
        cancelButton.gameObject.SetActive(type == DIALOG_TYPE.OK_CANCEL);
    }

    public void ok()
    {
        switcher.closeScreen(this);
        if (onOk != null)
            onOk(this);
    }

    public void cancel()
    {
        switcher.closeScreen(this);
        if (onCancel != null)
            onCancel(this);
    }

    /// <summary>
    /// Back cancels; an OK dialog takes it as OK, and a progress dialog ignores it.
    /// </summary>
    public override void escapePressed()
    {
        if (type == DIALOG_TYPE.OK)
            ok();
        else if (type == DIALOG_TYPE.OK_CANCEL)
            cancel();
    }
}
