using UnityEngine;

/// <summary>
/// Reads and writes one value across three stores. Reads try the game server, then Unity
/// PlayerPrefs, then the local file; writes go to the server and PlayerPrefs only.
/// </summary>
public class CustomPlayerPref {

	public CustomPlayerPref ()
	{		
	}                                                            

    /// <summary>
    /// The default is returned only when no store has the key. A value found locally that differs
    /// from the default is copied up to the server, so later reads take the server path.
    /// </summary>
    public static int GetInt(string key, int defaultVal)
    {
        int result = defaultVal;

        if (ServerCodeWrapper.Instance.HasKey(key))
        {
            result = ServerCodeWrapper.Instance.GetInt(key); 
        }
        else
        {
            if (PlayerPrefs.HasKey(key))
            {
                result = PlayerPrefs.GetInt(key, defaultVal);
            }
            else
            {
                // Do the last check in local file
                string retVal = FileSystem.Instance.GetValue(key);
                // A non-numeric file value makes int.Parse throw.
                if (!string.IsNullOrEmpty(retVal))
                {
                    // Seems like value present in file, set it to default
                    result = int.Parse(retVal);
                }
            }

            // In case of default value or differences in static default assignment, set to ServerCodeWrapper
            if (result != defaultVal)
            {
                ServerCodeWrapper.Instance.SetInt(key, result);
            }
        }

        return result;
    }

    public static float GetFloat(string key, float defaultVal)
    {
        float result = defaultVal;

        if (ServerCodeWrapper.Instance.HasKey(key))
        {
            result = ServerCodeWrapper.Instance.GetFloat(key);
        }
        else
        {
            if (PlayerPrefs.HasKey(key))
            {
                result = PlayerPrefs.GetFloat(key, defaultVal);
            }
            else
            {
                // Do the last check in local file
                string retVal = FileSystem.Instance.GetValue(key);
                if (!string.IsNullOrEmpty(retVal))
                {
                    // Seems like value present in file, set it to default
                    result = float.Parse(retVal);
                }
            }

            // In case of default value or differences in static default assignment, set to ServerCodeWrapper
            if (result != defaultVal)
            {
                ServerCodeWrapper.Instance.SetFloat(key, result);
            }
        }

        return result;
    }

    public static string GetString(string key, string defaultVal)
    {
        string result = defaultVal;

        if (ServerCodeWrapper.Instance.HasKey(key))
        {
            result = ServerCodeWrapper.Instance.GetString(key);
        }
        else
        {
            if (PlayerPrefs.HasKey(key))
            {
                result = PlayerPrefs.GetString(key, defaultVal);
            }
            else
            {
                // Do the last check in local file
                string retVal = FileSystem.Instance.GetValue(key);
                if (!string.IsNullOrEmpty(retVal))
                {
                    // Seems like value present in file, set it to default
                    result = retVal;
                }
            }

            // In case of default value or differences in static default assignment, set to ServerCodeWrapper
            if (result != defaultVal)
            {
                ServerCodeWrapper.Instance.SetString(key, result);
            }
        }

        return result;
    }

    /// <summary>
    /// The local file is not written; it is only read as a last fallback, so values set here never
    /// reach it.
    /// </summary>
    public static void SetInt(string key, int value)
    {
        ServerCodeWrapper.Instance.SetInt(key, value);
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetFloat(string key, float value)
    {
        ServerCodeWrapper.Instance.SetFloat(key, value);
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetString(string key, string value)
    {
        ServerCodeWrapper.Instance.SetString(key, value);
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Clears the server data, PlayerPrefs, the local file and the platform save snapshot, so the
    /// whole saved profile is lost.
    /// </summary>
    public static void DeleteAll()
    {
        ServerCodeWrapper.Instance.DeleteAllKeys();
        PlayerPrefs.DeleteAll();
        FileSystem.Instance.DeleteAll();
        CustomAuthentication.Instance.DeleteSnapshot();
    }

    public static void DeleteKey(string key)
    {
        if (ServerCodeWrapper.Instance.HasKey(key))
        {
            ServerCodeWrapper.Instance.DeleteKey(key);
        }
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
        // FileSystem.Instance can be null here, so it is checked before use; the server and
        // PlayerPrefs are assumed present.
        if (FileSystem.Instance != null && FileSystem.Instance.HasKey(key))
        {
            FileSystem.Instance.Delete(key);
        }
    }

    public static bool HasKey(string key)
    {
        bool bHasKey = false;
        
        bHasKey = ServerCodeWrapper.Instance.HasKey(key);
        if (!bHasKey)
        {
            bHasKey = PlayerPrefs.HasKey(key);
            if (!bHasKey)
            {
                if (FileSystem.Instance != null)
                    bHasKey = FileSystem.Instance.HasKey(key);
            }
        }

        return bHasKey;
    }
}
