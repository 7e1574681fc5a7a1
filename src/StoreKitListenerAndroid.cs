/*
 * Empty subclass of MenuBaseScreen with no added members or behavior.
 */
using UnityEngine;
using UnityEngine.Purchasing;


public class StoreKitListenerAndroid : MenuBaseScreen
{

}
