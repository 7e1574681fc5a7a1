/*
 * After a 0.1 s delay, loads the grade1_garage scene asynchronously, or its _ld variant when
 * Globals.IsLDDevice is set.
 */
using UnityEngine;

public class NavigateScene : MonoBehaviour
{
    private AsyncOperation ao;

    // Use this for initialization
    void Start()
    {
        Invoke("LoadLevel", 0.1f);
    }

    private void LoadLevel()
    {
        string loadLevelName = "grade1_garage";

        if (Globals.IsLDDevice)
            loadLevelName += "_ld";
        
        ao = Application.LoadLevelAsync(loadLevelName);
       
    }
}
