/*
 * Passes presses and releases on this collider to InputController, and ignores both while
 * TouchDetect.canPress is false.
 */
using UnityEngine;

public class EatCollider : MonoBehaviour
{
    public void OnPress(bool pressed)
    {
        if (!TouchDetect.Instance.canPress)
        {
            return;
        }
        if (pressed)
        {
            InputController.Instance.OnBribelixPress();
        }
        else
        {
            InputController.Instance.OnBribelixRelease();
        }
    }
}
