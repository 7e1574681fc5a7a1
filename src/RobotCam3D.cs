using UnityEngine;

public class RobotCam3D : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Keeps this GameObject alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
