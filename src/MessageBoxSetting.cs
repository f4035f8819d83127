/*
 * Plain data for one MessageBox.Show call: the layout type, the texts and optional button
 * callbacks. A null release callback falls back to closing the box.
 */
using UnityEngine;
public class MessageBoxSetting
{
    public enum EMessageBoxType
    {
        NORMAL,
        TWO_BUTTONS,
        MAX
    }

    public EMessageBoxType type;
    public string title = string.Empty;
    public string message = string.Empty;
    public string price = string.Empty;
    public MessageBoxInput.OnButtonPressed onButtonPressed;
    public MessageBoxInput.OnButtonReleased onButtonReleased;
    public MessageBoxInput.OnButtonPressed onNoButtonPressed;
    public MessageBoxInput.OnButtonReleased onNoButtonReleased;
}
