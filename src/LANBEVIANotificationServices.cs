/*
 * Declares an empty class that holds no state and no methods.
 */
using UnityEngine;
using MiniJSON;

public class LANBEVIANotificationServices
{
	
}
