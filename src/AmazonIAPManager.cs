#if UNITY_ANDROID || UNITY_IOS
using UnityEngine;
using UnityEngine.Purchasing;

public class AmazonIAPManager : MenuBaseScreen
{
}
#endif
