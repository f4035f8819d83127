/*
 * Component exposing a MATURE_NOW method whose body is empty.
 */
using UnityEngine;

public class MatureNow : MonoBehaviour {

    public void MATURE_NOW()
    {
    }
}
