/*
 * End-of-game results screen that ShowEndGame activates and fills in. It reads the final score,
 * game time and bonuses from QUALANOR_GameplayManager. Each stat shown gets a ToggleLabel state: 0
 * when QUALANOR_Stats lists it in NewBests, 1 when it is in NewAlmosts, 2 otherwise. Option 0
 * loads the high scores scene and option 1 loads the gameplay scene.
 */
using UnityEngine;

public class QUALANOR_EndGameUI : MenuBase 
{
	public UISprite bgSprite;
	
	public GameObject scoreObject;
	
	public GameObject timeObject;
	
	public GameObject[] generalStatObjects;
	
	public string[] checkKeys;
	
	private float streakCounter;
	
	private float timeCounter;
	
	private float scoreCounter;
	
	private float streakStart;
	
	private float timeStart;
	
	private float scoreStart;
	
	public float initialDelay = 1.0f;
	
	public float countRate = 500.0f;
	
	private QUALANOR_GameplayManager gm;
	
	void Start()
	{
		// Stops the game manager's music as soon as this screen starts.
		GameManager.instance.audio.Stop();
		
		base.Start();
	}
	
	public void ShowEndGame()
	{
		gameObject.SetActive(true);
		
		gm = QUALANOR_GameplayManager.instance;
		
		streakCounter = streakStart = gm.GetStreakBonus();
		timeCounter = timeStart = gm.GetTimeBonus();
		scoreCounter = scoreStart = gm.baseScore;
	
		scoreObject.GetComponent<NameValuePair>().SetNameValue("FINAL SCORE:", QUALANOR_GameplayManager.instance.baseScore.ToString());
		if(QUALANOR_Stats.NewBests.Contains("HighestScore"))
		{
			scoreObject.GetComponentInChildren<ToggleLabel>().SetLabel(0);
		}
		else if(QUALANOR_Stats.NewAlmosts.Contains("HighestScore"))
		{
			scoreObject.GetComponentInChildren<ToggleLabel>().SetLabel(1);
		}
		else
		{
			scoreObject.GetComponentInChildren<ToggleLabel>().SetLabel(2);
		}
		
		timeObject.GetComponent<NameValuePair>().SetNameValue("TIME:", StringUtility.TimeToStringMinutes(QUALANOR_GameplayManager.GameTime));
		if(QUALANOR_Stats.NewBests.Contains("LongestGame"))
		{
			timeObject.GetComponentInChildren<ToggleLabel>().SetLabel(0);
		}
		else if(QUALANOR_Stats.NewAlmosts.Contains("LongestGame"))
		{
			timeObject.GetComponentInChildren<ToggleLabel>().SetLabel(1);
		}
		else
		{
			timeObject.GetComponentInChildren<ToggleLabel>().SetLabel(2);
		}
		
		GetEndGameStats();
	}
	
	/// <summary>
	/// Fills generalStatObjects in three passes, each stopping once every slot is used. First come
	/// NewBests keys, with values from StatTable and label 0. Next come NewAlmosts keys, with
	/// values from TempTable and label 1. Any remaining slots get keys in neither list, in
	/// checkKeys order, with label 2. Example: 3 slots and keys A, B, C, D, where B is a best and D
	/// an almost: the slots become B, D, A.
	/// </summary>
	private void GetEndGameStats()
	{
		int usedCount = 0;
		
		for(int i = 0; i < checkKeys.Length && usedCount < generalStatObjects.Length; i++)
		{
			if(QUALANOR_Stats.NewBests.Contains(checkKeys[i]))
			{
				generalStatObjects[usedCount].GetComponent<NameValuePair>().SetNameValue(QUALANOR_Stats.GetDisplayName(checkKeys[i]) + ":", QUALANOR_Stats.StatTable[checkKeys[i]].ToString());
				generalStatObjects[usedCount].GetComponentInChildren<ToggleLabel>().SetLabel(0);
				usedCount++;
			}
		}
		
		if(usedCount >= generalStatObjects.Length)
			return;
		
		for(int j = 0; j < checkKeys.Length && usedCount < generalStatObjects.Length; j++)
		{
			if(QUALANOR_Stats.NewAlmosts.Contains(checkKeys[j]))
			{
				generalStatObjects[usedCount].GetComponent<NameValuePair>().SetNameValue(QUALANOR_Stats.GetDisplayName(checkKeys[j]) + ":", QUALANOR_Stats.TempTable[checkKeys[j]].ToString());
				generalStatObjects[usedCount].GetComponentInChildren<ToggleLabel>().SetLabel(1);
				usedCount++;
			}
		}
		
		if(usedCount >= generalStatObjects.Length)
			return;
		
		int lastKeyIndex = -1;
		
		// If no unused key is left, lastKeyIndex stays as it was and that stat is shown again; with
		// none at all the remaining slots are left as they are.
		for(int k = usedCount; k < generalStatObjects.Length; k++)
		{
			// The scan starts after the key used for the previous slot, so each unlisted key
			// appears at most once.
			for(int j = lastKeyIndex + 1; j < checkKeys.Length; j++)
			{
				if(!QUALANOR_Stats.NewBests.Contains(checkKeys[j]) && !QUALANOR_Stats.NewAlmosts.Contains(checkKeys[j]))
				{
					lastKeyIndex = j;
					break;
				}
			}
			// Stays -1 only if no key outside both lists exists, so the remaining slots are left
			// untouched.
			if(lastKeyIndex < 0)
				break;
			generalStatObjects[k].GetComponent<NameValuePair>().SetNameValue(QUALANOR_Stats.GetDisplayName(checkKeys[lastKeyIndex]) + ":", QUALANOR_Stats.TempTable[checkKeys[lastKeyIndex]].ToString());
			generalStatObjects[k].GetComponentInChildren<ToggleLabel>().SetLabel(2);
		}
	}
		
	public override void OptionSelected (int option)
	{
		ChangeSelected(option);
		
		// Assigning the clip and calling Play replaces whatever this source was playing, unlike
		// the PlayOneShot used in the credits menu.
		audio.clip = QUALANOR_SoundBank.instance.confirmSelect;
		audio.Play();
		
		// Any other selection only plays the confirm sound.
		switch(curSelection)
		{
		case 0: GameManager.instance.LoadLevel("QUALANOR_HighScores");
			break;
		case 1: GameManager.instance.LoadLevel("QUALANOR_Gameplay");
			break;
		}
	}
	
	public override void ChangeSelected(int s)
	{
		if(s == curSelection || s < 0)
			return;
		
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();
		
		base.ChangeSelected(s);
	}
}
