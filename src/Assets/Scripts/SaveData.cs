using System.IO;
using UnityEngine;

//This class allows our game to be saved and loaded from either a file or a data variable

public class SaveData : MonoBehaviour
{
	// First Index: 0 = SLOW DOWN, 1 = SPLIT, 2 = SHIELD
	public static bool firstTime = true;

	public static int[] splitUpgrade = { 2, 3, 4, 5 };
	public static int[] slowDownUpgrade = { 25, 30, 35, 40, 45, 50 };
	public static int[] shieldUpgrade = { 5, 8, 11, 14, 17, 20 };

	public static PlayerData data = new PlayerData();
	private static SaveData instance = null;

	/// <summary>
	/// Keeps one persistent instance across scene loads. Later copies destroy themselves.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			return; //Exit the Awake function
		}

		if (instance != this)//If it gets here it means an instance already exists, so destroy this one
		{
			Destroy(gameObject);
			return; //Exit the Awake function
		}
	}

	private void Start()
	{
		// Replaces the static data with the file contents, or with defaults when no file exists.
		data = Load();

		// The key is removed by DeleteAll on R, so the next start counts as a first run again.
		if (PlayerPrefs.HasKey("firstTime"))
        {
			firstTime = false;
        } else
        {
			PlayerPrefs.SetInt("firstTime", 1);
			firstTime = true;
		}
    }

	private void Update()
	{
        // GetKey is true on every frame the key is held, so the reset and save repeat each frame.
        if (Input.GetKey(KeyCode.R))
        {
			data = new PlayerData();
			PlayerPrefs.DeleteAll();
			SaveData.Save(data);
			Debug.Log("Data reset!");
		}

        if (Input.GetKey(KeyCode.S))
        {
			SaveData.Save(data);
        }

		if (Input.GetKey(KeyCode.L))
        {
			data = SaveData.Load();
			Debug.Log("upgraded" + data.GetUpgradedValue(0));
			Debug.Log("highscore: " + data.highScore);
			Debug.Log("coins: " + data.coins);
		}
	}

	//Used for saving the player data as JSON to a file
	public static void Save(PlayerData data)
	{
		// Overwrites the whole file each time.
		File.WriteAllText(Application.persistentDataPath + "/player.dat", JsonUtility.ToJson(data));
	}

	//Used to load the player data file and convert it back from JSON
	// then return that saved value
	public static PlayerData Load()
	{
		string save_file = Application.persistentDataPath + "/player.dat";
		if (File.Exists(save_file))
		{
			return JsonUtility.FromJson<PlayerData>(File.ReadAllText(save_file));
		}
		else
		{
			Debug.LogError("Save file not found in " + save_file);
			return new PlayerData();
		}
	}
}
