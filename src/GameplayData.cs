using UnityEngine;
using System.IO;

/// <summary>
/// Sits on the fight result screens and, in the cheat build, appends a snapshot of the player's
/// progress after each fight to gameplay_data.csv under the persistent data folder.
/// </summary>
public class GameplayData : MonoBehaviour
{
	private const string FILE_NAME = "gameplay_data.csv";

	public void SaveData(SaveDataFormat data)
	{
		string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
		try
		{
			File.AppendAllText(path, data.ToString() + "\n");
		}
		catch (IOException e)
		{
			Debug.Log("GameplayData: " + e.Message);
		}
	}
}
