/*
 * Sends food that enters this trigger down the non-mouth hit path, and passes presses to
 * InputController in the same way as EatCollider.
 */
using UnityEngine;
using Parse;

public class FoodHitCollider : MonoBehaviour
{
    public bool isEnabledDuringOpeningMouth = true;

    void Start()
    {
        
    }

    void BuildObjReference()
    {
        
    }

    void OnTriggerEnter(Collider col)
    {
        if (!IsColliderFood(col.gameObject))
        {
            return;
        }
        // When isEnabledDuringOpeningMouth is false, food counts as a hit only while
        // HeadController's current ratio is approximately zero; at any other ratio it is ignored.
        if (!isEnabledDuringOpeningMouth && !Mathf.Approximately(HeadController.Instance.GetCurrentRatio(), 0))
        {
            return;
        }
        col.gameObject.GetComponent<FoodFly>().HitNonMouthCollider();
    }

    bool IsColliderFood(GameObject colObj)
    {
        if (colObj.GetComponent<FoodFly>() == null)
        {
            return false;
        }

        return true;
    }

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
