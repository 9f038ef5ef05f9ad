/*
 * Keeps a player's lifetime totals and single-game records for each kind of kill, pickup and
 * playtime, and saves them to a binary file. During a run, event methods bump per-game temp
 * counters; GameStart zeroes them and GameEnd folds them into the lifetime totals. GameEnd also
 * checks each per-game value against its stored best, which fills the NewBests, NewAlmosts and
 * TempTable data for display, and then writes the file. Saving and loading go through statTable, a
 * key-to-value Hashtable that StatValueToHash and StatHashToValue copy to and from the static
 * fields. Loading and saving both read statsFile and statsPrefix through the static instance, so
 * Start must run first.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;


public class QUALANOR_Stats : MonoBehaviour
{
	#region Playtime
	/// <summary>
	/// Number of finished games; GameEnd adds one each time it runs.
	/// </summary>
	private static int gamesPlayed;
	public static int GamesPlayed{
		get{return gamesPlayed;}
	}
	/// <summary>
	/// Sum of GameplayManager.GameTime over every finished game; longestGame keeps the largest
	/// single value.
	/// </summary>
	private static float timePlayed;
	public static float TimePlayed{
		get{return timePlayed;}
	}
	private static float longestGame;
	public static float LongestGame{
		get{return longestGame;}
	}
	#endregion
	
	#region Score
	/// <summary>
	/// Best multiplier reached in one game, as reported by GameplayManager.BestMulti.
	/// </summary>
	private static float highestMulti;
	public static float HighestMulti{
		get{return highestMulti;}
	}
	
	private static int highestScore;
	public static int HighestScore{
		get{return highestScore;}
	}
	
	/// <summary>
	/// Running sum of each game's baseScore; it is stored and saved as a uint, not an int like the
	/// other counters.
	/// </summary>
	private static uint totalPointsScored;
	public static uint TotalPointsScored{
		get{ return totalPointsScored; }
	}

	#endregion

	#region Guys Knifed
	/// <summary>
	/// Taken from GameplayManager.GuysKnifed at game end rather than summed from the per-type
	/// counters below, so it need not equal their total.
	/// </summary>
	private static int totalGuysKnifed;
	public static int TotalGuysKnifed{
		get{return totalGuysKnifed;}
	}

	private static int thatGuysKnifed;
	public static int ThatGuysKnifed{
		get{return thatGuysKnifed;}
	}
	private static int mostThatGuysKnifed;
	public static int MostThatGuysKnifed{
		get{return mostThatGuysKnifed;}
	}

	private static int mostGuysKnifed;
	public static int MostGuysKnifed{
		get{return mostGuysKnifed;}
	}

	private static int normalGuysKnifed;
	public static int NormalGuysKnifed{
		get{return normalGuysKnifed;}
	}
	private static int mostNormalGuys;
	public static int MostNormalGuys{
		get{return mostNormalGuys;}
	}

	/// <summary>
	/// Each temp field counts the current game only: GameStart zeroes it, event methods increment
	/// it, and GameEnd adds it to the lifetime total and checks it against the matching
	/// most-per-game field.
	/// </summary>
	private static int tempNormalGuysKnifed;

	private static int sadGuysKnifed;
	public static int SadGuysKnifed{
		get{return sadGuysKnifed;}
	}
	private static int mostSadGuys;
	public static int MostSadGuys{
		get{return mostSadGuys;}
	}

	private static int tempSadGuysKnifed;

	private static int angryGuysKnifed;
	public static int AngryGuysKnifed{
		get{return angryGuysKnifed;}
	}
	private static int mostAngryGuys;
	public static int MostAngryGuys{
		get{return mostAngryGuys;}
	}

	private static int tempAngryGuysKnifed;

	private static int manicGuysKnifed;
	public static int ManicGuysKnifed{
		get{return manicGuysKnifed;}
	}
	private static int mostManicGuys;
	public static int MostManicGuys{
		get{return mostManicGuys;}
	}

	private static int tempManicGuysKnifed;

	private static int richGuysKnifed;
	public static int RichGuysKnifed{
		get{return richGuysKnifed;}
	}	
	private static int mostRichGuys;
	public static int MostRichGuys{
		get{return mostRichGuys;}
	}

	private static int tempRichGuysKnifed;

	private static int coolGuysKnifed;
	public static int CoolGuysKnifed{
		get{return coolGuysKnifed;}
	}
	private static int mostCoolGuys;
	public static int MostCoolGuys{
		get{return mostCoolGuys;}
	}

	private static int tempCoolGuysKnifed;

	/// <summary>
	/// Filled only by ImposterDied, not by the GuyKnifed type switch.
	/// </summary>
	private static int impostersKnifed;
	public static int ImpostersKnifed{
		get{return impostersKnifed;}
	}
	private static int mostImposters;
	public static int MostImposters{
		get{return mostImposters;}
	}

	private static int tempImpostersKnifed;

	private static int smartGuysKnifed;
	public static int SmartGuysKnifed{
		get{return smartGuysKnifed;}
	}
	private static int mostSmartGuys;
	public static int MostSmartGuys{
		get{return mostSmartGuys;}
	}

	private static int tempSmartGuysKnifed;


	#endregion

	#region Cause of Death
	private static int killedByYinYang;
	public static int KilledByYinYang{
		get{return killedByYinYang;}
	}
	private static int tempKilledByYinYang;
	private static int mostKilledByYinYang;
	public static int MostKilledByYinYang{
		get{return mostKilledByYinYang;}
	}
	
	private static int killedByShockwave;
	public static int KilledByShockwave{
		get{return killedByShockwave;}
	}
	private static int tempKilledByShockwave;
	private static int mostKilledByShockwave;
	public static int MostKilledByShockwave{
		get{return mostKilledByShockwave;}
	}

	private static int killedByThisGuy;
	public static int KilledByThisGuy{
		get{return killedByThisGuy;}
	}	
	private static int tempKilledByThisGuy;
	private static int mostKilledByThisGuy;
	public static int MostKilledByThisGuy{
		get{return mostKilledByThisGuy;}
	}
	
	private static int killedByKnife;
	public static int KilledByKnife{
		get{return killedByKnife;}
	}
	private static int tempKilledByKnife;
	private static int mostKilledByKnife;
	public static int MostKilledByKnife{
		get{return mostKilledByKnife;}
	}

    private static int killedInRage;
    public static int KilledInRage
    {
        get { return killedInRage; }
    }
    private static int tempKilledInRage;
    private static int mostKilledInRage;
    public static int MostKilledInRage
    {
        get { return mostKilledInRage; }
    }

    /// <summary>
    /// Slow-motion kills are counted, saved and compared like the others but have no public getter.
    /// </summary>
    private static int killedInSlowmo;
    private static int tempKilledInSlowmo;
    private static int mostKilledInSlowmo;

    private static int killedInDash;
    public static int KilledInDash
    {
        get { return killedInDash; }
    }

    private static int tempKilledInDash;
    private static int mostKilledInDash;
    public static int MostKilledInDash
    {
        get { return mostKilledInDash; }
    }
	#endregion
	
	#region PowerUps
	#region Temp
	/// <summary>
	/// Per-game pickup counts, filled by the colour methods such as RedPowerup.
	/// </summary>
	private static int tempRedPowerups;
	private static int tempGreenPowerups;
	private static int tempBluePowerups;
	private static int tempYellowPowerups;
	private static int tempOrangePowerups;
	private static int tempPurplePowerups;
	private static int tempYinYangPowerups;
	#endregion
	
	#region Lifetime
	private static int redPowerups;
	public static int RedPowerups{
		get{return redPowerups;}
	}
	private static int mostRedPowerups;
	public static int MostRedPowerups{
		get{return mostRedPowerups;}
	}

	private static int greenPowerups;
	public static int GreenPowerups{
		get{return greenPowerups;}
	}
	private static int mostGreenPowerups;
	public static int MostGreenPowerups{
		get{return mostGreenPowerups;}
	}

	private static int bluePowerups;
	public static int BluePowerups{
		get{return bluePowerups;}
	}
	private static int mostBluePowerups;
	public static int MostBluePowerups{
		get{return mostBluePowerups;}
	}

	private static int yellowPowerups;
	public static int YellowPowerups{
		get{return yellowPowerups;}
	}
	private static int mostYellowPowerups;
	public static int MostYellowPowerups{
		get{return mostYellowPowerups;}
	}

	private static int orangePowerups;
	public static int OrangePowerups{
		get{return orangePowerups;}
	}
	private static int mostOrangePowerups;
	public static int MostOrangePowerups{
		get{return mostOrangePowerups;}
	}

	private static int purplePowerups;
	public static int PurplePowerups{
		get{return purplePowerups;}
	}
	private static int mostPurplePowerups;
	public static int MostPurplePowerups{
		get{return mostPurplePowerups;}
	}
	
	private static int yinYangPowerups;
	public static int YinYangPowerups{
		get{return yinYangPowerups;}
	}
	private static int mostYinYangPowerups;
	public static int MostYinYangPowerups{
		get{return mostYinYangPowerups;}
	}
	#endregion
	#endregion
	
	#region Coins, Stopwatches, Dollars
	#region Lifetime
	private static int coinsCollected;
	public static int CoinsCollected{
		get{return coinsCollected;}
	}
	private static int mostCoinsCollected;
	public static int MostCoinsCollected{
		get{return mostCoinsCollected;}
	}
	
	private static int clocksCollected;
	public static int ClocksCollected{
		get{return clocksCollected;}
	}
	private static int mostClocksCollected;
	public static int MostClocksCollected{
		get{return mostClocksCollected;}
	}
	
	private static int dollarsCollected;
	public static int DollarsCollected{
		get{return dollarsCollected;}
	}
	private static int mostDollarsCollected;
	public static int MostDollarsCollected{
		get{return mostDollarsCollected;}
	}
	#endregion
	
	#region Temp
	/// <summary>
	/// Per-game counts of coins, clocks and dollars, filled by CoinCollected, ClockCollected and
	/// DollarCollected.
	/// </summary>
	private static int tempCoins;
	private static int tempClocks;
	private static int tempDollars;
	#endregion
	#endregion
	#region Other
	/// <summary>
	/// Maps a stat key to its value. After StatValueToHash the values are boxed int, float or uint;
	/// entries read from disk by LoadStats hold 4-byte arrays instead.
	/// </summary>
	private static Hashtable statTable;
	public static Hashtable StatTable{
		get{return statTable;}
	}

	/// <summary>
	/// Holds the last game's value for every label passed to SetMax, so a results screen can show
	/// this game's number next to the best.
	/// </summary>
	private static Hashtable tempTable;
	public static Hashtable TempTable{
		get{return tempTable;}
	}


	/// <summary>
	/// Result of comparing one game's value with the stored best; the GetStatComparison overloads
	/// set the thresholds.
	/// </summary>
	public enum StatComparison{
		NEW_BEST,
		ALMOST,
		NONE
	}

	/// <summary>
	/// File name joined to Application.persistentDataPath for both loading and saving.
	/// </summary>
	public string statsFile;

	/// <summary>
	/// Written as the first Int32 of the stats file. On load, a file whose first value differs is
	/// rewritten from the in-memory values instead of being read.
	/// </summary>
	public int statsPrefix = 1;

	/// <summary>
	/// Custom labels for stat keys; keys not listed here get a label built by GetDisplayName.
	/// </summary>
	private static Dictionary<string, string> displayNames;

	/// <summary>
	/// Labels of stats this game beat; newAlmosts holds those it came close to. SetMax adds to both
	/// and GameStart clears them.
	/// </summary>
	private static List<String> newBests;
	public static List<String> NewBests{
		get{return newBests;}
	}

	private static List<String> newAlmosts;
	public static List<String> NewAlmosts{
		get{return newAlmosts;}
	}
	#endregion
	
	public static QUALANOR_Stats instance;
	/// <summary>
	/// The order matters: instance must be set and the tables created before LoadStats, which reads
	/// instance.statsFile and writes into statTable.
	/// </summary>
	void Start(){
		instance = this;

		statTable = new Hashtable ();
		tempTable = new Hashtable ();

		newBests = new List<String> ();
		newAlmosts = new List<String> ();

		SetupDisplayNames();

		LoadStats ();
	}
	
	void Update(){

	}

	/// <summary>
	/// Uses Add, so calling this again on the same dictionary would throw on the first duplicate
	/// key; Start creates a new dictionary first.
	/// </summary>
	static void SetupDisplayNames(){
		displayNames = new Dictionary<string, string> ();
		displayNames.Add ("MostThatGuysKnifed", "THAT GUYS KNIFED");
		displayNames.Add ("MostGuysKnifed", "GUYS KNIFED");
		displayNames.Add ("HighestMulti", "HIGHEST MULTIPLIER");
		displayNames.Add ("MostKilledByThisGuy", "KILLED BY THIS GUY");
		displayNames.Add ("MostKilledByKnife", "THROWING KNIFE KILLS");
        displayNames.Add("MostKilledInRage", "RAGE KILLS");
        displayNames.Add("MostKilledInDash", "DASH KILLS");
        displayNames.Add("MostKilledByYinYang", "YIN YANG KILLS");
        displayNames.Add("MostKilledByShockwave", "SHOCKWAVE KILLS");
		displayNames.Add ("MostNormalGuys", "NORMAL GUYS KILLED");
		displayNames.Add ("MostSadGuys", "SAD GUYS KILLED");
		displayNames.Add ("MostAngryGuys", "ANGRY GUYS KILLED");
		displayNames.Add ("MostManicGuys", "MANIC GUYS KILLED");
		displayNames.Add ("MostRichGuys", "RICH GUYS KILLED");
		displayNames.Add ("MostCoolGuys", "COOL GUYS KILLED");
		displayNames.Add ("MostSmartGuys", "SMART GUYS KILLED");
		displayNames.Add ("MostImposters", "NOT THIS GUYS KILLED");
		displayNames.Add ("MostRedPowerups", "RED POWERUPS");
		displayNames.Add ("MostBluePowerups", "BLUE POWERUPS");
		displayNames.Add ("MostGreenPowerups", "GREEN POWERUPS");
		displayNames.Add ("MostOrangePowerups", "ORANGE POWERUPS");
		displayNames.Add ("MostYellowPowerups", "YELLOW POWERUPS");
		displayNames.Add ("MostPurplePowerups", "PURPLE POWERUPS");
		displayNames.Add ("MostYinYangPowerups", "YIN YANG POWERUPS");
		displayNames.Add ("MostCoinsCollected", "COINS COLLECTED");
		displayNames.Add ("MostClocksCollected", "CLOCKS COLLECTED");
		displayNames.Add ("MostDollarsCollected", "DOLLARS COLLECTED");
	}
	#region Save/Load
	/// <summary>
	/// File layout is one Int32 prefix followed by repeated pairs of a length-prefixed string key
	/// and four value bytes, which is what SaveStats writes.
	/// </summary>
	public static void LoadStats(){
		Stream stream  = 
			new FileStream(Application.persistentDataPath+"/"+instance.statsFile, FileMode.OpenOrCreate);
		BinaryReader reader = new BinaryReader (stream);

		// Seeds statTable with the current field values first. Any key the file lacks keeps this
		// boxed value instead of a byte array.
		StatValueToHash ();
		// -1 stands for an empty file. OpenOrCreate makes a new file of length zero, so the
		// mismatch branch runs on a first launch.
		int prefix = -1;
		if(stream.Position<stream.Length)
			prefix = reader.ReadInt32 ();
		if (prefix == instance.statsPrefix) {
			while (stream.Position < stream.Length) {
				string keyString = reader.ReadString ();
				// Every value is read as exactly four bytes. This matches the int, float and uint
				// that SaveStats writes, each of which takes four bytes.
				byte[] value = reader.ReadBytes (4);
				statTable [keyString] = value;
			}
			stream.Close ();
		} else {
			// The stream is closed before SaveStats reopens the same path with FileMode.Create.
			// The second LoadStats call then finds the matching prefix and reads the freshly
			// written file.
			stream.Close ();
			SaveStats();
			LoadStats ();
		}
		// Turns the byte arrays back into the typed static fields.
		StatHashToValue ();
	}

	/// <summary>
	/// Each line casts an entry to byte[] and decodes it with BitConverter. The unguarded lines
	/// therefore expect their key to have come from the file, because a key that only
	/// StatValueToHash set still holds a boxed number and the cast fails.
	/// </summary>
	static void StatHashToValue(){
		gamesPlayed = BitConverter.ToInt32((byte[])statTable["GamesPlayed"], 0);
		timePlayed = BitConverter.ToSingle((byte[])statTable["TimePlayed"], 0);
		longestGame = BitConverter.ToSingle((byte[])statTable["LongestGame"], 0);
		highestScore = BitConverter.ToInt32((byte[])statTable["HighestScore"], 0);
		totalPointsScored = BitConverter.ToUInt32((byte[])statTable["TotalPoints"], 0);
		highestMulti = BitConverter.ToSingle((byte[])statTable["HighestMulti"], 0);
		
		totalGuysKnifed = BitConverter.ToInt32((byte[])statTable["TotalGuysKnifed"], 0);
		thatGuysKnifed = BitConverter.ToInt32((byte[])statTable["ThatGuysKnifed"], 0);
		normalGuysKnifed = BitConverter.ToInt32((byte[])statTable["NormalGuysKnifed"], 0);
		sadGuysKnifed = BitConverter.ToInt32((byte[])statTable["SadGuysKnifed"], 0);
		angryGuysKnifed = BitConverter.ToInt32((byte[])statTable["AngryGuysKnifed"], 0);
		manicGuysKnifed = BitConverter.ToInt32((byte[])statTable["ManicGuysKnifed"], 0);
		richGuysKnifed = BitConverter.ToInt32((byte[])statTable["RichGuysKnifed"], 0);
		coolGuysKnifed = BitConverter.ToInt32((byte[])statTable["CoolGuysKnifed"], 0);
		// These keys are wrapped so that a file without them loads with the stat at 0 instead of
		// throwing.
		try{
			impostersKnifed = BitConverter.ToInt32((byte[])statTable["ImpostersKnifed"], 0);
		} catch {
			impostersKnifed = 0;
		}
		try{
			smartGuysKnifed = BitConverter.ToInt32((byte[])statTable["SmartGuysKnifed"], 0);
		} catch {
			smartGuysKnifed = 0;
		}
		try{
			mostNormalGuys = BitConverter.ToInt32((byte[])statTable["MostNormalGuys"], 0);
		} catch {
			mostNormalGuys = 0;
		}
		try{
			mostSadGuys = BitConverter.ToInt32((byte[])statTable["MostSadGuys"], 0);
		} catch {
			mostSadGuys = 0;
		}
		try{
			mostAngryGuys = BitConverter.ToInt32((byte[])statTable["MostAngryGuys"], 0);
		} catch {
			mostAngryGuys = 0;
		}
		try{
			mostManicGuys = BitConverter.ToInt32((byte[])statTable["MostManicGuys"], 0);
		} catch {
			mostManicGuys = 0;
		}
		try{
			mostRichGuys = BitConverter.ToInt32((byte[])statTable["MostRichGuys"], 0);
		} catch {
			mostRichGuys = 0;
		}
		try{
			mostCoolGuys = BitConverter.ToInt32((byte[])statTable["MostCoolGuys"], 0);
		} catch {
			mostCoolGuys = 0;
		}
		try{
			mostImposters = BitConverter.ToInt32((byte[])statTable["MostImposters"], 0);
		} catch {
			mostImposters = 0;
		}
		try{
			mostSmartGuys = BitConverter.ToInt32((byte[])statTable["MostSmartGuys"], 0);
		} catch {
			mostSmartGuys = 0;
		}
		mostGuysKnifed = BitConverter.ToInt32((byte[])statTable["MostGuysKnifed"], 0);
		mostThatGuysKnifed = BitConverter.ToInt32((byte[])statTable["MostThatGuysKnifed"], 0);
		
		redPowerups = BitConverter.ToInt32((byte[])statTable["RedPowerups"], 0);
		mostRedPowerups = BitConverter.ToInt32((byte[])statTable["MostRedPowerups"], 0);
		greenPowerups = BitConverter.ToInt32((byte[])statTable["GreenPowerups"], 0);
		mostGreenPowerups = BitConverter.ToInt32((byte[])statTable["MostGreenPowerups"], 0);
		bluePowerups = BitConverter.ToInt32((byte[])statTable["BluePowerups"], 0);
		mostBluePowerups = BitConverter.ToInt32((byte[])statTable["MostBluePowerups"], 0);
		yellowPowerups = BitConverter.ToInt32((byte[])statTable["YellowPowerups"], 0);
		mostYellowPowerups = BitConverter.ToInt32((byte[])statTable["MostYellowPowerups"], 0);
		orangePowerups = BitConverter.ToInt32((byte[])statTable["OrangePowerups"], 0);
		mostOrangePowerups = BitConverter.ToInt32((byte[])statTable["MostOrangePowerups"], 0);
		purplePowerups = BitConverter.ToInt32((byte[])statTable["PurplePowerups"], 0);
		mostPurplePowerups = BitConverter.ToInt32((byte[])statTable["MostPurplePowerups"], 0);
		yinYangPowerups = BitConverter.ToInt32((byte[])statTable["YinYangPowerups"], 0);
		mostYinYangPowerups = BitConverter.ToInt32((byte[])statTable["MostYinYangPowerups"], 0);
		
		
		coinsCollected = BitConverter.ToInt32((byte[])statTable["CoinsCollected"], 0);
		mostCoinsCollected = BitConverter.ToInt32((byte[])statTable["MostCoinsCollected"], 0);
		clocksCollected = BitConverter.ToInt32((byte[])statTable["ClocksCollected"], 0);
		mostClocksCollected = BitConverter.ToInt32((byte[])statTable["MostClocksCollected"], 0);
		dollarsCollected = BitConverter.ToInt32((byte[])statTable["DollarsCollected"], 0);
		mostDollarsCollected = BitConverter.ToInt32((byte[])statTable["MostDollarsCollected"], 0);
		
		killedByYinYang = BitConverter.ToInt32((byte[])statTable["KilledByYinYang"], 0);
		killedByShockwave = BitConverter.ToInt32((byte[])statTable["KilledByShockwave"], 0);
		killedByThisGuy = BitConverter.ToInt32((byte[])statTable["KilledByThisGuy"], 0);
		killedByKnife= BitConverter.ToInt32((byte[])statTable["KilledByKnife"], 0);
		mostKilledByYinYang = BitConverter.ToInt32((byte[])statTable["MostKilledByYinYang"], 0);
		mostKilledByShockwave = BitConverter.ToInt32((byte[])statTable["MostKilledByShockwave"], 0);
		mostKilledByThisGuy = BitConverter.ToInt32((byte[])statTable["MostKilledByThisGuy"], 0);
		mostKilledByKnife = BitConverter.ToInt32((byte[])statTable["MostKilledByKnife"], 0);

        killedInRage = BitConverter.ToInt32((byte[])statTable["KilledInRage"], 0);
        killedInSlowmo = BitConverter.ToInt32((byte[])statTable["KilledInSlowmo"], 0);
        killedInDash = BitConverter.ToInt32((byte[])statTable["KilledInDash"], 0);
        mostKilledInRage = BitConverter.ToInt32((byte[])statTable["MostKilledInRage"], 0);
        mostKilledInSlowmo = BitConverter.ToInt32((byte[])statTable["MostKilledInSlowmo"], 0);
        mostKilledInDash = BitConverter.ToInt32((byte[])statTable["MostKilledInDash"], 0);


	}

	/// <summary>
	/// Boxes every static field into statTable under its save key. The boxed type (int, float or
	/// uint) decides which BinaryWriter overload SaveStats picks.
	/// </summary>
	static void StatValueToHash(){
		
		statTable["GamesPlayed"] = gamesPlayed;
		statTable["TimePlayed"] = timePlayed;
		statTable["LongestGame"] = longestGame;
		statTable["HighestScore"] = highestScore;
		// The save key here is "TotalPoints", not the property name TotalPointsScored;
		// StatHashToValue reads the same key.
		statTable["TotalPoints"] = totalPointsScored;
		statTable["HighestMulti"] = highestMulti;

		
		statTable["TotalGuysKnifed"] = totalGuysKnifed;
		statTable["ThatGuysKnifed"] = thatGuysKnifed;
		statTable["NormalGuysKnifed"] = normalGuysKnifed;
		statTable["SadGuysKnifed"] = sadGuysKnifed;
		statTable["AngryGuysKnifed"] = angryGuysKnifed;
		statTable["ManicGuysKnifed"] = manicGuysKnifed;
		statTable["RichGuysKnifed"] = richGuysKnifed;
		statTable["CoolGuysKnifed"] = coolGuysKnifed;
		statTable["ImpostersKnifed"] = impostersKnifed;
		statTable["SmartGuysKnifed"] = smartGuysKnifed;
	
		
		statTable["MostNormalGuys"] = mostNormalGuys;
		statTable["MostSadGuys"] = mostSadGuys;
		statTable["MostAngryGuys"] = mostAngryGuys;
		statTable["MostManicGuys"] = mostManicGuys;
		statTable["MostRichGuys"] = mostRichGuys;
		statTable["MostCoolGuys"] = mostCoolGuys;
		statTable["MostImposters"] = mostImposters;
		statTable["MostSmartGuys"] = mostSmartGuys;

		statTable["MostGuysKnifed"] = mostGuysKnifed;
		statTable["MostThatGuysKnifed"] = mostThatGuysKnifed;
		
		statTable["RedPowerups"] = redPowerups;
		statTable["MostRedPowerups"] = mostRedPowerups;
		statTable["GreenPowerups"] = greenPowerups;
		statTable["MostGreenPowerups"] = mostGreenPowerups;
		statTable["BluePowerups"] = bluePowerups;
		statTable["MostBluePowerups"] = mostBluePowerups;
		statTable["YellowPowerups"] = yellowPowerups;
		statTable["MostYellowPowerups"] = mostYellowPowerups;
		statTable["OrangePowerups"] = orangePowerups;
		statTable["MostOrangePowerups"] = mostOrangePowerups;
		statTable["PurplePowerups"] = purplePowerups;
		statTable["MostPurplePowerups"] = mostPurplePowerups;
		statTable["YinYangPowerups"] = yinYangPowerups;
		statTable["MostYinYangPowerups"] = mostYinYangPowerups;
		
		statTable["CoinsCollected"] = coinsCollected;
		statTable["MostCoinsCollected"] = mostCoinsCollected;
		statTable["ClocksCollected"] = clocksCollected;
		statTable["MostClocksCollected"] = mostClocksCollected;
		statTable["DollarsCollected"] = dollarsCollected;
		statTable["MostDollarsCollected"] = mostDollarsCollected;
		
		statTable["KilledByYinYang"] = killedByYinYang;
		statTable["KilledByShockwave"] = killedByShockwave;
		statTable["KilledByThisGuy"] = killedByThisGuy;
		statTable["KilledByKnife"] = killedByKnife;
		statTable["MostKilledByYinYang"] = mostKilledByYinYang;
		statTable["MostKilledByShockwave"] = mostKilledByShockwave;
		statTable["MostKilledByThisGuy"] = mostKilledByThisGuy;
		statTable["MostKilledByKnife"] = mostKilledByKnife;

        statTable["KilledInRage"] = killedInRage;
        statTable["KilledInSlowmo"] = killedInSlowmo;
        statTable["KilledInDash"] = killedInDash;
        statTable["MostKilledInRage"] = mostKilledInRage;
        statTable["MostKilledInSlowmo"] = mostKilledInSlowmo;
        statTable["MostKilledInDash"] = mostKilledInDash;
	}
	#endregion

	/// <summary>
	/// Refreshes statTable from the fields first, so whatever they hold now is what gets written.
	/// </summary>
	public static void SaveStats(){
		StatValueToHash ();

		// FileMode.Create truncates an existing file, so the file holds only what this call
		// writes.
		Stream stream = new FileStream (Application.persistentDataPath + "/" + instance.statsFile, FileMode.Create);
		BinaryWriter writer = new BinaryWriter (stream);
		
		writer.Write(instance.statsPrefix);
		// Hashtable order is not fixed, but LoadStats finds values by key, so the order of pairs
		// in the file does not matter.
		foreach (DictionaryEntry kv in statTable) {
			writer.Write((string)kv.Key);
			// Only float, int and uint values are written. Each is four bytes, matching the fixed
			// ReadBytes(4) in LoadStats.
			if(kv.Value.GetType().Equals(typeof(float)))
				writer.Write((float)kv.Value);
			else if(kv.Value.GetType().Equals(typeof(int)))
				writer.Write((int)kv.Value);
			else if(kv.Value.GetType().Equals(typeof(uint)))
				writer.Write((uint)kv.Value);
		}
		
		stream.Close ();
	}

	#region Powerups
	/// <summary>
	/// Each pickup method only bumps this game's counter; GameEnd moves it into the lifetime
	/// totals.
	/// </summary>
	public static void RedPowerup(){tempRedPowerups++; }
	public static void OrangePowerup(){tempOrangePowerups++;}
	public static void YellowPowerup(){tempYellowPowerups++;}
	public static void GreenPowerup(){tempGreenPowerups++;}
	public static void BluePowerup(){tempBluePowerups++;}
	public static void PurplePowerup(){tempPurplePowerups++;}
	public static void YinYangPowerup(){tempYinYangPowerups++;}
	#endregion
	#region Coins, Stopwatches, Dollars
	public static void CoinCollected(){tempCoins++;}
	public static void DollarCollected(){tempDollars++;}
	public static void ClockCollected(){tempClocks++;}

	#endregion
	#region GameOver
	/// <summary>
	/// Records one kill twice, once under the guy's type and once under the cause. Rage,
	/// slow-motion and dash kills are further counts that overlap with the cause counts.
	/// </summary>
	public static void GuyKnifed(QUALANOR_OtherGuy guy, QUALANOR_GameplayManager.CauseOfDeath cause){
		//increment the guy
		switch(guy.GetGuyType ())
		{
		case(QUALANOR_OtherGuy.GuyType.ANGRY):
			tempAngryGuysKnifed++;
			break;
		case(QUALANOR_OtherGuy.GuyType.COOL):
			tempCoolGuysKnifed++;
			break;
		case(QUALANOR_OtherGuy.GuyType.MANIC):
			tempManicGuysKnifed++;
			break;
		case(QUALANOR_OtherGuy.GuyType.NORMAL):
			tempNormalGuysKnifed++;
			break;
		case(QUALANOR_OtherGuy.GuyType.RICH):
			tempRichGuysKnifed++;
			break;
		case(QUALANOR_OtherGuy.GuyType.SAD):
			tempSadGuysKnifed++;
			break;
		case(QUALANOR_OtherGuy.GuyType.SMART):
			tempSmartGuysKnifed++;
			break;
		}
		switch(cause){
		case(QUALANOR_GameplayManager.CauseOfDeath.KNIFE):
			tempKilledByKnife++;
			break;
		case(QUALANOR_GameplayManager.CauseOfDeath.SHOCKWAVE):
			tempKilledByShockwave++;
			break;
		case(QUALANOR_GameplayManager.CauseOfDeath.THIS_GUY):
			tempKilledByThisGuy++;
                // A kill by the player character counts as a dash kill too when that character's
                // DashStateTimer is above zero at the moment of the kill.
                if (QUALANOR_GameplayManager.instance.thisGuy.DashStateTimer > 0)
                {
                    tempKilledInDash++;
                }
			break;
		case(QUALANOR_GameplayManager.CauseOfDeath.YIN_YANG):
			tempKilledByYinYang++;
			break;
		}
        // Rage kills are counted only for knife kills, while slow-motion kills below are counted
        // for any cause.
        if (QUALANOR_GameplayManager.instance.InRage() && cause == QUALANOR_GameplayManager.CauseOfDeath.KNIFE)
        {
            tempKilledInRage++;
        }
        if (QUALANOR_GameplayManager.instance.InSlowdown() == true)
        {
            tempKilledInSlowmo++;
        }
	}

	/// <summary>
	/// Adds to this game's imposter count; GameEnd folds it into impostersKnifed and mostImposters.
	/// </summary>
	public static void ImposterDied(){
		tempImpostersKnifed++;
	}

	#region Play NEW
	/// <summary>
	/// Must be called before each game. Otherwise the temp counters carry over and the newBests and
	/// newAlmosts labels pile up across games.
	/// </summary>
	public static void GameStart(){
		//Reset the variables
		tempYinYangPowerups=tempPurplePowerups=
			tempOrangePowerups=tempYellowPowerups=
				tempGreenPowerups=tempBluePowerups=
					tempRedPowerups=0;

		tempSmartGuysKnifed =tempCoolGuysKnifed=
			tempRichGuysKnifed=tempManicGuysKnifed=
				tempAngryGuysKnifed=tempSadGuysKnifed=
					tempNormalGuysKnifed=tempImpostersKnifed =0;

		tempKilledByThisGuy=tempKilledByKnife=
			tempKilledByShockwave=tempKilledByYinYang =
                tempKilledInSlowmo = 
                tempKilledInRage=tempKilledInDash=0;

		tempDollars=tempClocks=tempCoins=0;

		newBests.Clear ();
		newAlmosts.Clear ();
	}

	/// <summary>
	/// Adds this game's numbers to the lifetime totals, runs SetMax for each per-game record, and
	/// saves. SetMax compares only this game's value, so adding to the totals before or after it
	/// gives the same result.
	/// </summary>
	public static void GameEnd(){
		gamesPlayed ++;

		// Score, multiplier and game length come straight from the gameplay manager rather than
		// from temp counters.
		SetMax (ref highestScore, QUALANOR_GameplayManager.instance.baseScore, "HighestScore");

		SetMax (ref highestMulti, QUALANOR_GameplayManager.instance.BestMulti, "HighestMulti");

		SetMax (ref longestGame, QUALANOR_GameplayManager.GameTime, "LongestGame");
		
		// Lifetime pickup totals grow by this game's counts before the per-game records are
		// checked.
		redPowerups+=tempRedPowerups;
		orangePowerups+=tempOrangePowerups;
		yellowPowerups+=tempYellowPowerups;
		greenPowerups+=tempGreenPowerups;
		bluePowerups+=tempBluePowerups;
		purplePowerups+=tempPurplePowerups;
		yinYangPowerups+=tempYinYangPowerups;


		// Each SetMax may raise the stored best and add the label to newBests or newAlmosts.
		SetMax (ref mostRedPowerups, tempRedPowerups, "MostRedPowerups");
		SetMax (ref mostBluePowerups, tempBluePowerups, "MostBluePowerups");
		SetMax (ref mostGreenPowerups, tempGreenPowerups, "MostGreenPowerups");
		SetMax (ref mostOrangePowerups, tempOrangePowerups, "MostOrangePowerups");
		SetMax (ref mostYellowPowerups, tempYellowPowerups, "MostYellowPowerups");
		SetMax (ref mostPurplePowerups, tempPurplePowerups, "MostPurplePowerups");
		SetMax (ref mostYinYangPowerups, tempYinYangPowerups, "MostYinYangPowerups");


		normalGuysKnifed+=tempNormalGuysKnifed;
		sadGuysKnifed+=tempSadGuysKnifed;
		angryGuysKnifed+=tempAngryGuysKnifed;
		manicGuysKnifed+=tempManicGuysKnifed;
		richGuysKnifed+=tempRichGuysKnifed;
		coolGuysKnifed+=tempCoolGuysKnifed;
		impostersKnifed+=tempImpostersKnifed;
		smartGuysKnifed+=tempSmartGuysKnifed;


		SetMax (ref mostNormalGuys, tempNormalGuysKnifed, "MostNormalGuys");
		SetMax (ref mostSadGuys, tempSadGuysKnifed, "MostSadGuys");
		SetMax (ref mostAngryGuys, tempAngryGuysKnifed, "MostAngryGuys");
		SetMax (ref mostManicGuys, tempManicGuysKnifed, "MostManicGuys");
		SetMax (ref mostRichGuys, tempRichGuysKnifed, "MostRichGuys");
		SetMax (ref mostCoolGuys, tempCoolGuysKnifed, "MostCoolGuys");
		SetMax (ref mostImposters, tempImpostersKnifed, "MostImposters");
		SetMax (ref mostSmartGuys, tempSmartGuysKnifed, "MostSmartGuys");


		coinsCollected+=tempCoins;
		dollarsCollected+=tempDollars;
		clocksCollected+=tempClocks;

		SetMax (ref mostCoinsCollected, tempCoins, "MostCoinsCollected");
		SetMax (ref mostClocksCollected, tempClocks, "MostClocksCollected");
		SetMax (ref mostDollarsCollected, tempDollars, "MostDollarsCollected");


		killedByKnife+=tempKilledByKnife;
		killedByThisGuy+=tempKilledByThisGuy;
		killedByShockwave+=tempKilledByShockwave;
		killedByYinYang+=tempKilledByYinYang;
        killedInDash += tempKilledInDash;
        killedInRage += tempKilledInRage;
        killedInSlowmo += tempKilledInSlowmo;


		SetMax (ref mostKilledByKnife, tempKilledByKnife, "MostKilledByKnife");
		SetMax (ref mostKilledByThisGuy, tempKilledByThisGuy, "MostKilledByThisGuy");
		SetMax (ref mostKilledByShockwave, tempKilledByShockwave, "MostKilledByShockwave");
		SetMax (ref mostKilledByYinYang, tempKilledByYinYang, "MostKilledByYinYang");

        SetMax(ref mostKilledInDash, tempKilledInDash, "MostKilledInDash");
        SetMax(ref mostKilledInRage, tempKilledInRage, "MostKilledInRage");
        SetMax(ref mostKilledInSlowmo, tempKilledInSlowmo, "MostKilledInSlowmo");


		// baseScore is cast to uint and added to the unsigned running total.
		totalPointsScored+=(uint)QUALANOR_GameplayManager.instance.baseScore;

		// Total and that-guy counts come from the gameplay manager's own counters for the game.
		totalGuysKnifed += QUALANOR_GameplayManager.GuysKnifed;
		thatGuysKnifed += QUALANOR_GameplayManager.ThatGuysKnifed;

		timePlayed += QUALANOR_GameplayManager.GameTime;

		SetMax (ref mostGuysKnifed, QUALANOR_GameplayManager.GuysKnifed, "MostGuysKnifed");
		SetMax (ref mostThatGuysKnifed, QUALANOR_GameplayManager.ThatGuysKnifed, "MostThatGuysKnifed");
		// Saving here makes the new totals persist even if the app closes right after a game.
		SaveStats ();
	}
	#endregion

	/// <summary>
	/// Returns the custom label if one exists. Otherwise it puts a space before each capital after
	/// the first letter and uppercases the result, so "HighestScore" becomes "HIGHEST SCORE".
	/// </summary>
	public static string GetDisplayName(string key){
		if (displayNames.ContainsKey (key))
			return displayNames [key];
		else {
			string workingString = key;
			int counter = 1;//account for .insert change to string;
			// For "KilledInSlowmo", counter is 6 at the 'I', which turns the string into "Killed
			// InSlowmo". At the 'S', counter is 9 and the result is "Killed In Slowmo", which this
			// method returns as "KILLED IN SLOWMO".
			for(int i = 1; i<key.Length;i++)
			{
				if(char.IsUpper(key[i])){
					workingString = workingString.Insert(counter, " ");
					counter++;
				}
				counter++;
			}
			workingString = workingString.ToUpper ();
			return workingString;
		}
	}

	/// <summary>
	/// A value strictly above the best is NEW_BEST, so a tie is never a new best. A positive value
	/// within 1 of the best, or at least 80% of it, is ALMOST: best 10 with 10 or 9 is ALMOST by
	/// the first test, 8 by the second (0.8), and 7 is NONE.
	/// </summary>
	static StatComparison GetStatComparison(int curMax, int temp){
		if(curMax<temp)
			return StatComparison.NEW_BEST;
		// With both values 0, the first test fails on temp>0, and 0f/0 is NaN, which fails >=0.8,
		// so the result is NONE.
		if((curMax-temp<=1 && temp>0) || ((float)temp/curMax>=0.8f))
			return StatComparison.ALMOST;
		return StatComparison.NONE;
	}

	/// <summary>
	/// Same thresholds on floats. Best 30.5 with 30 is ALMOST because 0.5 is within 1.
	/// </summary>
	static StatComparison GetStatComparison(float curMax, float temp){
		if(curMax<temp)
			return StatComparison.NEW_BEST;
		if((curMax-temp<=1 && temp>0) || (temp/curMax>=0.8f))
			return StatComparison.ALMOST;
		return StatComparison.NONE;
	}
	
	/// <summary>
	/// The first test returns whenever temp exceeds curMax, so curMax-temp here never drops below
	/// zero and cannot wrap around.
	/// </summary>
	static StatComparison GetStatComparison(uint curMax, uint temp){
		if(curMax<temp)
			return StatComparison.NEW_BEST;
		if((curMax-temp<=1 && temp>0) || ((float)temp/curMax>=0.8f))
			return StatComparison.ALMOST;
		return StatComparison.NONE;
	}

	/// <summary>
	/// Updates the stored best through ref only on NEW_BEST and logs the label to newBests or
	/// newAlmosts. Whatever the outcome, it records this game's value in tempTable under the label.
	/// </summary>
	static void SetMax(ref int curMax, int temp, string statLabel){
		StatComparison comp = GetStatComparison (curMax, temp);
		if (comp == StatComparison.NEW_BEST) {
			curMax = temp;	
			newBests.Add(statLabel);
		}
		else if(comp == StatComparison.ALMOST)
			newAlmosts.Add(statLabel);
		tempTable [statLabel] = temp;
	}

	/// <summary>
	/// Float version, used for the multiplier and game length.
	/// </summary>
	static void SetMax(ref float curMax, float temp, string statLabel){
		StatComparison comp = GetStatComparison (curMax, temp);
		if (comp == StatComparison.NEW_BEST) {
			curMax = temp;
			newBests.Add(statLabel);
		}
		else if(comp == StatComparison.ALMOST)
			newAlmosts.Add(statLabel);
		tempTable [statLabel] = temp;
	}

	/// <summary>
	/// Same steps as the int version, for unsigned stats.
	/// </summary>
	static void SetMax(ref uint curMax, uint temp, string statLabel){
		StatComparison comp = GetStatComparison (curMax, temp);
		if (comp == StatComparison.NEW_BEST) {
			curMax = temp;
			newBests.Add(statLabel);
		}
		else if(comp == StatComparison.ALMOST)
			newAlmosts.Add(statLabel);
		tempTable [statLabel] = temp;
	}
	#endregion
}
