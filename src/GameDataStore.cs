/*
 * Lazily created singleton that loads the level-up table from a JSON text file inside the Android
 * package's assets and answers level queries from it. The instance getter creates a host
 * GameObject on first use and sets PathURL on every access, so instance must be used before
 * GetDataWWW builds a URL. LoadLevelUpTable reads the file through GetDataWWW and deserializes it
 * into LevelUpTable; GetLevelFromExp and GetExpToNextLevel need that table loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameDataStore : MonoBehaviour
{
    private static GameDataStore _instance;
    public static string PathURL;
    public LEVEL_DATA[] LevelUpTable;

    public struct LEVEL_DATA
    {
        public int level;
        public long expLevel;
        public long expToNextLevel;
        public int reward;
    }

    public static GameDataStore instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("GameDataStoreContainer").AddComponent<GameDataStore>();
            }
            PathURL = "jar:file://" + Application.dataPath + "!/assets/";
            return _instance;
        }
    }

    public void LoadLevelUpTable()
    {
        // An empty result from a failed or timed-out download leaves any earlier table in place.
        string jsonLevelUp = GetDataWWW("table_level_up.txt");
        if (!string.IsNullOrEmpty(jsonLevelUp))
        {
            LevelUpTable = Newtonsoft.Json.JsonConvert.DeserializeObject<LEVEL_DATA[]>(jsonLevelUp);
        }
    }

    public string GetDataWWW(string fileName)
    {
        string dataString = string.Empty;
        float timeNow = Time.time;
        string url = PathURL + fileName;

        Debug.Log("www start");

        // Start a download of the given URL
        WWW www = new WWW(url);
        // Blocks the calling frame until the download finishes or 30 seconds of real time pass. On
        // an error or a timeout an empty string is returned.
        float timeOut = Time.realtimeSinceStartup + 30f;
        do
        {
            if (Time.realtimeSinceStartup > timeOut)
            {
                break;
            }
        } while (!www.isDone);

        Debug.Log("www is done");
        // isDone is checked again because the loop can also end on the timeout with the download
        // unfinished.
        if (www.isDone && www.error == null)
        {
            Debug.Log("bytes downloaded = " + www.bytesDownloaded);
            Debug.Log("Texts length = " + www.text.Length);
            dataString = www.text;
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }

        www.Dispose();
        Debug.Log("Loading done! elapsed time : " + (Time.time - timeNow));
        return dataString;
    }

    public int GetLevelFromExp(long exp)
    {
        // Picks the row with the highest expLevel not above exp. With expLevel 0, 100, 250 for
        // levels 1 to 3, exp 180 matches 0 and 100 and returns level 2; exp below every row yields
        // the default struct, so level 0.
        IEnumerable<LEVEL_DATA> results = LevelUpTable.Where(l => l.expLevel <= exp).OrderByDescending(l => l.expLevel).Take(1);
        LEVEL_DATA level = results.FirstOrDefault();
        return level.level;
    }

    public long GetExpToNextLevel(int level)
    {
        // Row level-1 is read, so level 1 maps to index 0; a level outside the table throws.
        return LevelUpTable[level - 1].expToNextLevel;
    }
}
