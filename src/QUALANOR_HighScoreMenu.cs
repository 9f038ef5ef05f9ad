/*
 * Keeps a table of high scores in a binary file under the persistent data path, shows it on
 * labels, and lets the player name a new entry when the scene opens with a finished game's score.
 * Start allocates the table, loads or regenerates the file, then reads
 * GameManager.instance.transferData: element 0 marks a pending score, element 1 holds the score
 * and element 2 names the mode, which also picks the scene for playing again. NewScore places the
 * score and locks the rest of the screen while the name is typed. OnSubmit stores the name, saves
 * the whole table and unlocks everything. QUALANOR_HighScorePages and SetGame keep the shown page
 * and the title in step.
 */
using UnityEngine;
using System.IO;

public class QUALANOR_HighScoreMenu : MenuBase
{
	/// <summary>
	/// One table row; the file stores it as an Int32 score followed by a BinaryWriter
	/// length-prefixed string.
	/// </summary>
	public struct HighScore
	{
		public int score;
		public string name;
	}

	/// <summary>
	/// Scene loaded by the EXIT option.
	/// </summary>
	public string mainMenuScene;
    /// <summary>
    /// File name joined to Application.persistentDataPath; the file is read, regenerated and
    /// rewritten as a whole.
    /// </summary>
    public string highScoresFile;
    /// <summary>
    /// Row count for the table and the file. NewScore indexes rows offset to offset + 9, with
    /// offset 10 for sharpened, so the count has to cover row 19 when that mode posts a score.
    /// </summary>
    public int scoresDisplayed;
    public UILabel titleLabel;
    /// <summary>
    /// scoreLabels and nameLabels are indexed by row, the same index as highScores.
    /// </summary>
    public UILabel[] scoreLabels;
    public UILabel[] nameLabels;
    /// <summary>
    /// While a name is typed, NewScore shows only the entry whose index matches the new row;
    /// OnSubmit shows them all again.
    /// </summary>
    public GameObject[] scoreObjects;
	/// <summary>
	/// Its label is pointed at the new row's name label, so typed text appears in place.
	/// </summary>
	public UIInput input;
    public GameObject mainMenuOption;
	public GameObject playAgainOption;
    public GameObject nextButton;
    public GameObject backButton;
    /// <summary>
    /// Both are turned off in Start; NewScore moves lowerBlackout onto the name row being edited.
    /// </summary>
    public GameObject upperBlackout;
    public GameObject lowerBlackout;

    /// <summary>
    /// Marker written first in the file. A file whose first Int32 differs is read as having no
    /// rows, so changing this value makes the next load regenerate every row.
    /// </summary>
    public int highScorePrefix = 1;
    /// <summary>
    /// Number of score pages before the stats pages; QUALANOR_HighScorePages compares page indexes
    /// against it.
    /// </summary>
    public int numGameTypes = 2;

    /// <summary>
    /// Kept ascending inside each block of ten, so the lowest score comes first and is the one
    /// dropped when a new score enters.
    /// </summary>
    private HighScore[] highScores;
    /// <summary>
    /// Chooses which score page object is active; see SetGame.
    /// </summary>
    private ActivationSelector selector;

    public QUALANOR_HighScorePages pages;
    public QUALANOR_StatsMenu statsMenu;

    /// <summary>
    /// Values double as indexes into pages.optionObjects and as curSelection values;
    /// QUALANOR_StatsMenu switches on them too.
    /// </summary>
    public enum HighScoreOptions
    {
    	EXIT,
    	PLAY_AGAIN
    }

    /// <summary>
    /// Row set by NewScore and given its name by OnSubmit.
    /// </summary>
    private int newScoreIndex;
	// Use this for initialization
	void Awake () 
	{
        // Fetched in Awake so SetGame, called from Start, can use it.
        selector = GetComponent<ActivationSelector>();
	}

	void Start()
	{
		// Allocated before LoadHighScores, which fills it by index.
		highScores = new HighScore[scoresDisplayed];

		lowerBlackout.SetActive(false);
		upperBlackout.SetActive(false);

		// Also writes default rows when the file is short or its marker differs.
		LoadHighScores();

		playAgainOption.SetActive(false);
        // Shows the classic page by default; NewScore may still change the labels after this.
        SetGame(QUALANOR_GameMode.GameType.CLASSIC);

		// A pending score needs at least two elements; element 2 is read later by NewScore and by
		// the play-again option.
		if (GameManager.instance.transferData != null &&
		    GameManager.instance.transferData.Length > 1)
		{
			if ((string)GameManager.instance.transferData[0] == "HighScore")
			{
				NewScore((int)GameManager.instance.transferData[1]);

				// now we need to overwrite the old values for the pause menu
				pages.optionObjects = new GameObject[2];
				// Indexed by the enum so curSelection and the shown objects agree.
				pages.optionObjects[(int)HighScoreOptions.EXIT] = mainMenuOption;
				pages.optionObjects[(int)HighScoreOptions.PLAY_AGAIN] = playAgainOption;

				// Replaces the marker so a later Start reading the same transferData does not post
				// the score again.
				GameManager.instance.transferData[0] = "Clear";
			}
		}

        // Called last, after optionObjects has been replaced.
        base.Start();
	}

	public override void OptionSelected(int option)
	{
		ChangeSelected(option);

        // The menu is disabled while a name is typed, and ChangeSelected has already returned
        // early, so neither the selection nor the scene changes.
        if (!enabled)
            return;

        switch (curSelection)
        {
            case (int)HighScoreOptions.EXIT:
                GameManager.instance.LoadLevel(mainMenuScene);
                break;
            case (int)HighScoreOptions.PLAY_AGAIN:
                // The mode comes from transferData[2]; any other string leaves the scene as it is.
                if ((string)GameManager.instance.transferData[2] == "CLASSIC")
                {
                    GameManager.instance.LoadLevel("QUALANOR_Gameplay");
                }
                else if ((string)GameManager.instance.transferData[2] == "SHARPENED")
                {
                    GameManager.instance.LoadLevel("QUALANOR_GameplaySuper");
                }
                break;
        }
	}

	public override void ChangeSelected(int s)
	{
        if (!enabled)
            return;

		// The old selection is remembered because base.ChangeSelected always runs first; the sound
		// plays only when the index actually changed and is not negative.
		int prevSelection = curSelection;
		
		base.ChangeSelected(s);

		if (prevSelection == s || s < 0)
			return;

		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();
	}

	void LoadHighScores()
    {
        // OpenOrCreate makes an empty file when none exists, which reads as having no rows.
        Stream s = new FileStream(Application.persistentDataPath + "/" + highScoresFile, FileMode.OpenOrCreate);
        BinaryReader b = new BinaryReader(s);

        // load up any scores that have been saved
        int i = 0;
        // For an empty file the prefix stays -1, so unless highScorePrefix is -1 no rows are read.
        int prefix = -1;
		if (s.Position < s.Length)
			prefix = b.ReadInt32();

        if (prefix == highScorePrefix)
        {
            // Reads score and name pairs until the end of the stream; i ends as the number of rows
            // read.
            while (s.Position < s.Length)
            {
                highScores[i].score = b.ReadInt32();
                highScores[i].name = b.ReadString();

                i++;
            }
        }

        s.Close();

        // new scores needed
        if (i < scoresDisplayed)
        {
            // Example: an empty file gives i = 0 and every row is regenerated; a full file with
            // the right marker goes straight to the labels.
            WriteNewHighScores(i);
        }
        else
        {
            // Labels are refreshed here only when a full table was read.
            UpdateLabels();
        }
    }

    /// <summary>
    /// FileMode.Create truncates, so the file ends up holding the marker and exactly
    /// scoresDisplayed rows, in the order LoadHighScores reads them.
    /// </summary>
    void WriteHighScores()
	{
		Stream s = new FileStream(Application.persistentDataPath + "/" + highScoresFile, FileMode.Create);
		BinaryWriter w = new BinaryWriter(s);

        w.Write(highScorePrefix);
        for (int i = 0; i < scoresDisplayed; i++)
        {
            w.Write(highScores[i].score);
            w.Write(highScores[i].name);
        }

		s.Close();
	}

    /// <summary>
    /// Writes the prefix and the records, keeping the loaded ones and giving the rest default scores
    /// and the current label text as names.
    /// </summary>
    void WriteNewHighScores(int startIndex)
    {
        Stream s = new FileStream(Application.persistentDataPath + "/" + highScoresFile, FileMode.Create);
        BinaryWriter w = new BinaryWriter(s);

        // Default score multiplier: rows from startIndex get 10000, 20000 and so on up to 100000,
        // then restart at 10000, so each block of ten is ascending. With startIndex 0 and 20 rows,
        // rows 0 to 9 and rows 10 to 19 both hold 10000 to 100000.
        int val = 1;

        w.Write(highScorePrefix);
        for (int i = 0; i < scoresDisplayed; i++)
        {
            // Rows already loaded are written back unchanged and keep their place.
            if (i < startIndex)
            {
                w.Write(highScores[i].score);
                w.Write(highScores[i].name);
            }
            else
            {
                w.Write(val * 10000);
                highScores[i].score = val * 10000;

                w.Write(nameLabels[i].text);
                highScores[i].name = nameLabels[i].text;

                val++;

                if (val > 10)
                    val = 1;
            }
        }

        s.Close();
    }

    /// <summary>
    /// Writes every row to its labels, the blocks of both modes included.
    /// </summary>
    void UpdateLabels()
    {
        for (int i = 0; i < scoresDisplayed; i++)
        {
            nameLabels[i].text = highScores[i].name;
            scoreLabels[i].text = highScores[i].score.ToString();
        }
    }

    /// <summary>
    /// Finds the highest row in the mode's block of ten that the score beats, walking up from the
    /// lowest row and stopping at the first row it does not beat. Example with rows of 10000 to
    /// 100000 and a score of 35000: rows 0, 1 and 2 are beaten, row 3 (40000) stops the walk, and
    /// newIndex is 2.
    /// </summary>
    public void NewScore(int score)
    {
        int newIndex = -1;
        int offset = 0;

        if ((string)GameManager.instance.transferData[2] == "SHARPENED")
            offset = 10;

        for (int i = offset; i < offset + 10; i++)
        {
            if (score > highScores[i].score)
            {
                newIndex = i;
            }
            else
            {
                break;
            }
        }

        // A score that beats nothing in its block only reveals the play-again option.
        if (newIndex < 0)
        {
        	playAgainOption.SetActive(true);
            return;
        }

        titleLabel.text = "NEW   HIGH   SCORE!";

        // Disabling this menu and the stats menu makes their selection methods return early until
        // OnSubmit.
        enabled = false;

        statsMenu.enabled = false;

        mainMenuOption.SetActive(false);
        playAgainOption.SetActive(false);
        pages.cursor.SetActive(false);

        // Shifts rows offset + 1 through newIndex down one place, dropping the row at offset.
        // Continuing the example, row 0 takes 20000 and row 1 takes 30000, then row 2 is set to
        // 35000; its name is replaced in OnSubmit.
        for (int i = offset; i < newIndex && i < offset + 10; i++)
        {
            highScores[i].score = highScores[i + 1].score;
            highScores[i].name = highScores[i + 1].name;
        }

        newScoreIndex = newIndex;
        highScores[newIndex].score = score;

        UpdateLabels();

        // Mouse and touch input on the UI camera are turned off so only the text field takes
        // input.
        UICamera.mainCamera.GetComponent<UICamera>().useMouse = false;
        UICamera.mainCamera.GetComponent<UICamera>().useTouch = false;

        lowerBlackout.SetActive(true);
        lowerBlackout.transform.position = nameLabels[newIndex].transform.position;

        for (int i = 0; i < scoreObjects.Length; i++)
        {
            scoreObjects[i].SetActive(i == newIndex);
        }

        // Typing goes straight into the new row's name label.
        input.label = nameLabels[newIndex];
        input.selected = true;

        pages.enabled = false;
        // Page buttons are disabled and hidden so the page cannot change while the name is being
        // entered.
        nextButton.collider.enabled = backButton.collider.enabled = false;
        nextButton.GetComponentInChildren<UISprite>().enabled = false;
        backButton.GetComponentInChildren<UISprite>().enabled = false;
    }

    /// <summary>
    /// Reverses what NewScore set up once a name is submitted. An empty name becomes NOBODY, and a
    /// few specific names, compared in upper case, are rewritten to fixed text before being stored.
    /// </summary>
    void OnSubmit(string inputString)
    {
        input.selected = false;

        if(inputString == string.Empty)
        {
        	inputString = "NOBODY";
        	input.label.text = inputString;
        }

        if (inputString.ToUpper() == "VOLDEMORT")
        {
            inputString = "YOUKNOWWHO";
            input.label.text = inputString;
        }

        if (inputString.ToUpper() == "BILLY MAYS")
        {
            inputString = "BILLY MAYS";
            input.label.text = inputString;
        }

        // Only the name changes here; NewScore already placed the score.
        highScores[newScoreIndex].name = inputString;                

        playAgainOption.SetActive(true);
        mainMenuOption.SetActive(true);

        // Saves the whole table, both modes included.
        WriteHighScores();

        enabled = true;
        statsMenu.enabled = true;

        UICamera.mainCamera.GetComponent<UICamera>().useMouse = true;
        UICamera.mainCamera.GetComponent<UICamera>().useTouch = true;

        for (int i = 0; i < scoreObjects.Length; i++)
        {
            scoreObjects[i].SetActive(true);
        }

        // Returns the view to the classic page and title, replacing the new high score heading.
        SetGame(QUALANOR_GameMode.GameType.CLASSIC);

        lowerBlackout.SetActive(false);
        upperBlackout.SetActive(false);

        pages.enabled = true;
        nextButton.collider.enabled = backButton.collider.enabled = true;
        nextButton.GetComponentInChildren<UISprite>().enabled = true;
        backButton.GetComponentInChildren<UISprite>().enabled = true;

        pages.cursor.SetActive(true);

        // For this one entered name, every UILabel in the scene whose text differs from that name
        // is overwritten with fixed text.
        if (inputString.ToUpper() == "ZALGO")
        {
            UILabel[] LabelArray = FindObjectsOfType(typeof(UILabel)) as UILabel[];

            for (int i = 0; i < LabelArray.Length; i++)
            {
                if (LabelArray[i].text.ToUpper() != "ZALGO")
                {
                    LabelArray[i].text = "HE COMES";
                }
            }
        }
    }

    /// <summary>
    /// SUPER maps to selector entry 0 and page 0, CLASSIC to entry 1 and page 1. Any other type,
    /// such as OTHER from the stats page, leaves the title, selector and page unchanged.
    /// </summary>
    public void SetGame(QUALANOR_GameMode.GameType type)
    {
        switch (type)
        {
            case QUALANOR_GameMode.GameType.SUPER:
                titleLabel.text = "SHARPENED";
                selector.SetSelected(0);
                pages.highScorePage = 0;
                break;
            case QUALANOR_GameMode.GameType.CLASSIC:
                titleLabel.text = "CLASSIC";
                selector.SetSelected(1);
                pages.highScorePage = 1;
                break;
        }
    }
}
