/*
 * Empty menu screen type that adds nothing to MenuBaseScreen.
 */
using UnityEngine;

public class StoreKitListener : MenuBaseScreen {
}
