/*
 * Holds the saved game in static fields and copies them to and from PlayerPrefs. Awake resets
 * every static to its default. It then loads the stored values when the stored gameStarted flag is
 * 1, and otherwise writes the defaults out. After that, other code reads and changes the statics
 * and calls Save to persist them. Miner data is stored per name under keys such as the name plus
 * "Ammount", and store items under their key plus "Bought" as 1 or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSavingAndLoading : MonoBehaviour
{
    public static int gameStarted;
    public static Dictionary<string, int> minerAmmount;
    public static Dictionary<string, int> periodLevel;
    public static Dictionary<string, int> hashingLevel;
    public static int mouseClickLevel;
    public static float millionsOfBitcoins;
    public static Dictionary<string, bool> storeItemBought;
    public static string currentCore;
    /// <summary>
    /// These six names decide which per-miner keys are saved and loaded.
    /// </summary>
    public static List<string> minerNames;

    /// <summary>
    /// When set, every PlayerPrefs entry is wiped first, so startup then sees no started game and
    /// writes defaults.
    /// </summary>
    public bool deleteAllOnStart;

    void Awake()
    {
        if (deleteAllOnStart)
        {
            PlayerPrefs.DeleteAll();
        }

        gameStarted = 0;

        mouseClickLevel = 1;

        millionsOfBitcoins = 0f;

        currentCore = "BitcoinCore";

        // The dictionaries must be rebuilt before Load or Initialize, which index them by these
        // names.
        minerNames = new List<string> {"CPU", "GPU", "FPGA", "ASIC", "MP", "CC"};

        storeItemBought = new Dictionary<string, bool>();

        storeItemBought.Add("BitcoinCore", true);
        storeItemBought.Add("ClassicCore", false);
        storeItemBought.Add("GoldenCore", false);
        storeItemBought.Add("OverclockedCore", false);
        storeItemBought.Add("GreenEnergyCore", false);
        storeItemBought.Add("StrangeMatterCore", false);

        minerAmmount = new Dictionary<string, int>();
        periodLevel = new Dictionary<string, int>();
        hashingLevel = new Dictionary<string, int>();

        foreach(string name in minerNames)
        {
            minerAmmount.Add(name, 0);
            periodLevel.Add(name, 1);
            hashingLevel.Add(name, 1);
        }
        
        if(GetGameStarted())
        {
            Load();
        }
        
        else
        {
            Initialize();
        }
    }

    public static void Initialize()
    {  
        // Clears the started flag but writes the other statics as they currently stand. It does
        // not call PlayerPrefs.Save, so flushing is left to a later Save.
        gameStarted = 0;
        PlayerPrefs.SetInt("gameStarted", gameStarted);

        PlayerPrefs.SetInt("mouseClickLevel", mouseClickLevel);

        PlayerPrefs.SetFloat("millionsOfBitcoins", millionsOfBitcoins);

        foreach(string name in minerNames)
        {
            PlayerPrefs.SetInt(name + "Ammount", minerAmmount[name]);
            PlayerPrefs.SetInt(name + "PeriodLevel", periodLevel[name]);
            PlayerPrefs.SetInt(name + "HashingLevel", hashingLevel[name]);
        }

        foreach (KeyValuePair<string, bool> it in storeItemBought)
        {
            int i = 0;

            if(it.Value)
            {
                i = 1;
            }

            PlayerPrefs.SetInt(it.Key + "Bought", i);
        }

        PlayerPrefs.SetString("currentCore", currentCore);
    }

    public static bool GetGameStarted()
    {
        // A missing key reads as 0, so a first run counts as not started.
        if(PlayerPrefs.GetInt("gameStarted") == 1)
        {
            return true;
        }

        return false;
    }

    public static void Load()
    {   
        gameStarted = PlayerPrefs.GetInt("gameStarted");

        mouseClickLevel = PlayerPrefs.GetInt("mouseClickLevel");

        millionsOfBitcoins = PlayerPrefs.GetFloat("millionsOfBitcoins");

        foreach(string name in minerNames)
        {            
            minerAmmount[name] = PlayerPrefs.GetInt(name + "Ammount");
            periodLevel[name] = PlayerPrefs.GetInt(name + "PeriodLevel");
            hashingLevel[name] = PlayerPrefs.GetInt(name + "HashingLevel");
        }

        // The loop walks a copy, so assigning into storeItemBought never changes the collection
        // being enumerated.
        Dictionary<string, bool> storeItemBoughtCopy = new Dictionary<string, bool>();

        foreach (KeyValuePair<string, bool> it in storeItemBought)
        {
            storeItemBoughtCopy.Add(it.Key, it.Value);
        }

        foreach (KeyValuePair<string, bool> it in storeItemBoughtCopy)
        {
            // Only a stored 1 counts as bought; a missing key reads 0 and gives false.
            int i = PlayerPrefs.GetInt(it.Key + "Bought");

            if (i == 1)            
            {
                storeItemBought[it.Key] = true;
            }

            else
            {
                storeItemBought[it.Key] = false;
            }
        }

        // A missing key gives an empty string here.
        currentCore = PlayerPrefs.GetString("currentCore");
    }

    public static void Save()
    {   
        PlayerPrefs.SetInt("gameStarted", gameStarted);

        PlayerPrefs.SetInt("mouseClickLevel", mouseClickLevel);

        PlayerPrefs.SetFloat("millionsOfBitcoins", millionsOfBitcoins);

        foreach(string name in minerNames)
        {            
            PlayerPrefs.SetInt(name + "Ammount", minerAmmount[name]);
            PlayerPrefs.SetInt(name + "PeriodLevel", periodLevel[name]);
            PlayerPrefs.SetInt(name + "HashingLevel", hashingLevel[name]);
        }

        foreach (KeyValuePair<string, bool> it in storeItemBought)
        {
            int i = 0;

            if(it.Value)
            {
                i = 1;
            }

            PlayerPrefs.SetInt(it.Key + "Bought", i);
        }

        PlayerPrefs.SetString("currentCore", currentCore);

        // Flushes the written values to storage.
        PlayerPrefs.Save();
    }
}
