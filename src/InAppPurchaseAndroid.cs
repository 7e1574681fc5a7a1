/*
 * Empty subclass of MenuBaseScreen that adds nothing to the inherited behavior.
 */
using UnityEngine;


public class InAppPurchaseAndroid : MenuBaseScreen
{
	

}
