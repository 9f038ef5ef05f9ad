using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Acts as a Manager itself and owns the others. Startup, Shutdown and Reset are forwarded to each
/// entry of managers in array order.
/// </summary>
public class GameManager : Manager
{
	public Manager[] managers;
	public string loadingScene;
	int gameState;
	public static GameManager instance;
	public object[] transferData;
	
	public string levelToLoad;
	
	public AudioUtility audioUtility;
	
	// Settings stuff
	public string settingsFile;
	public Hashtable settingsTable;
	public int settingsPrefix = 1;
	
	// Accessor for Settings Table
	public static Hashtable SettingsTable
	{
		get
		{
			return instance.settingsTable;
		}
		set
		{
			instance.settingsTable = value;
		}
	}

	// Use this for initialization
	void Awake () 
	{
	
		settingsTable = new Hashtable();
		
	}
	
	void Start ()
	{
		// Only the first GameManager to start becomes instance. The static accessors always go
		// through that first one.
		if ( instance == null )
		{
           instance = this;
   	    } 
   	    //dont destroy
   	    if ( audioUtility == null )
   	    {
   	       audioUtility = GetComponent<AudioUtility>();
   	    }  
   	    // Keeps this object, its AudioUtility and its AudioSource alive across scene loads.
   	    DontDestroyOnLoad( gameObject );
   	    
   	    // Runs after instance is set, so the managers can already reach GameManager.instance in
   	    // their Startup.
   	    Startup();
   	    
   	    // Needs AudioUtility.Awake to have run, which Unity does before any Start. This object's
   	    // AudioSource becomes the source that FadeSwitchMusic fades out.
   	    AudioUtility.CurMusicSource = audio;
   	    
   	    Application.targetFrameRate = 35;
   	}
	
	// Update is called once per frame
	void Update () 
	{
		
		
	}
	
	public override void Startup ()
	{ 
		foreach( Manager m in managers )
		{
			m.Startup();
		}
	}
	
	public override void Shutdown ()
	{
		foreach( Manager m in managers )
		{
			m.Shutdown();
		}
	}
	
	public override void Reset ()
	{
		foreach( Manager m in managers )
		{
			m.Reset();
		}
	}
	
	/// <summary>
	/// levelToLoad is stored before switching so the loading scene can read it. With no
	/// loadingScene the level loads directly.
	/// </summary>
	public void LoadLevel( string level )
	{
		levelToLoad = level;
		
		if ( loadingScene != string.Empty )
		{
			Application.LoadLevel( loadingScene );
		}
		else
		{
			Application.LoadLevel( level );
		}
	}
	
	void OnLevelWasLoaded()
	{
		// Reapplies the stored volume after every load, so a mute carries across scenes.
		AudioListener.volume = AudioUtility.UniversalVolume;
	}
	
	// LoadSettings reads a settings file and parses its contents into the settings table
	// Returns - true on success,
	//			 false if the file is empty or has an invalid header
	public static bool LoadSettings()
	{
		Stream fileStream = new FileStream( Application.persistentDataPath + "/" + instance.settingsFile, FileMode.OpenOrCreate );
		BinaryReader fileIn = new BinaryReader( fileStream );
		
		int prefix = -1;
		// A new or empty file (OpenOrCreate creates it) leaves prefix at -1, which fails the
		// header check.
		if ( fileStream.Position < fileStream.Length )
		{
			prefix = fileIn.ReadInt32();	
		}
		
		// Each record is a length-prefixed string followed by exactly 4 bytes. Values come back as
		// raw byte[] whatever type was saved, so callers convert them.
		if ( prefix == instance.settingsPrefix ) // File is valid
		{
			// Parse file according to user settings format
			// Add name/value pair to hash table when 4 bytes long
			while( fileStream.Position < fileStream.Length )
			{
				string name = fileIn.ReadString();
				
				byte[] val = fileIn.ReadBytes( 4 );
				
				instance.settingsTable[name] = val;
			}
			
			fileStream.Close();
			return true;
		}
		
		// Default to returning false
		fileStream.Close();
		return false;
	}
	
	public static void SaveSettings()
	{
		Stream fileStream = new FileStream( Application.persistentDataPath + "/" + instance.settingsFile, FileMode.Create );
		BinaryWriter fileOut = new BinaryWriter( fileStream );
		
		// The header must equal settingsPrefix for LoadSettings to accept the file. float, int and
		// UInt32 each write 4 bytes, and a byte[] value must also be 4 bytes long to be read back.
		fileOut.Write( instance.settingsPrefix );
		foreach( DictionaryEntry pair in instance.settingsTable )
		{
			fileOut.Write( (string)pair.Key );
			
			if ( pair.Value.GetType().Equals( typeof(float) ) )
			{
				fileOut.Write( (float)pair.Value );
			}
			else if ( pair.Value.GetType().Equals( typeof(int) ) )
			{
				fileOut.Write( (int)pair.Value );
			}
			else if ( pair.Value.GetType().Equals( typeof(System.UInt32) ) )
			{
				fileOut.Write( (System.UInt32)pair.Value );
			}
			else
			{
				fileOut.Write( (byte[])pair.Value );
			}
		}
		
		fileStream.Close();
	}
}
