/*
 * A MenuBaseScreen subclass that has only an empty public constructor.
 */
using UnityEngine;

public class InAppPurchase : MenuBaseScreen
{
	public InAppPurchase(){
	}
}
