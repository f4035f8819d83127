/*
 * Lets the head eat food that enters its trigger. The food's collider is turned off, then the
 * nearest HeadController found through the parents decides through Eat, and refused food goes down
 * the non-mouth hit path. Presses are passed to InputController as the other colliders do.
 */
using UnityEngine;

public class HeadCollision : MonoBehaviour
{
    HeadController _controller;

    void Start()
    {
        BuildObjReference();
    }

    void BuildObjReference()
    {
        _controller = NGUITools.FindInParents<HeadController>(gameObject);
    }
    
    void OnTriggerEnter(Collider col)
    {
        if (IsColliderFood(col.gameObject))
        {
            // Turning the collider off first stops the same piece of food from firing further
            // trigger events.
            col.collider.enabled = false;
            bool isAllowEat = _controller.Eat(col.gameObject);
            if (!isAllowEat)
            {
                col.gameObject.GetComponent<FoodFly>().HitNonMouthCollider();
            }
        }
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
