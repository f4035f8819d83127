/*
 * Button handler that calls onButtonPressed on press and onButtonReleased on release, each only
 * when set. MessageBox assigns them, and Clear drops both.
 */
using UnityEngine;

public class MessageBoxInput : MonoBehaviour
{
    public delegate void OnButtonPressed();

    public delegate void OnButtonReleased();

    public OnButtonPressed onButtonPressed;
    public OnButtonReleased onButtonReleased;

    public void OnPress(bool isPressed)
    {
        if (onButtonPressed != null && isPressed)
            onButtonPressed();
        else if (onButtonReleased != null && !isPressed)
            onButtonReleased();
    }

    public void Clear()
    {
        onButtonPressed = null;
        onButtonReleased = null;
    }
}
