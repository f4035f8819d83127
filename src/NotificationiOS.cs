/*
 * Declares an empty MonoBehaviour, so no broadcast finds a handler here.
 */
using UnityEngine;

public class NotificationiOS : MonoBehaviour 
{
}
