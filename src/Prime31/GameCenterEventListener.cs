#if UNITY_IOS
using UnityEngine;


namespace Prime31
{
    public class GameCenterEventListener : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
#endif
