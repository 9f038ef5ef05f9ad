/*
 * Fills a stats screen once, when it starts, by copying each QUALANOR_Stats value into its label
 * as text, with play times formatted through StringUtility. It also acts as a two-option menu
 * using the QUALANOR_HighScoreMenu.HighScoreOptions indexes. QUALANOR_HighScoreMenu disables this
 * component while a name is typed; both selection methods check enabled, so input has no effect
 * until OnSubmit enables it again.
 */
using UnityEngine;

/// <summary>
/// Shows lifetime totals and per-game bests from QUALANOR_Stats.
/// </summary>
public class QUALANOR_StatsMenu : MenuBase
{
	/// <summary>
	/// Totals: games played, best score and total points.
	/// </summary>
	public UILabel gamesPlayed;
    public UILabel highestScore;
    public UILabel totalScore;
    /// <summary>
    /// Most fields come in pairs: a running total and a most-in-one-game value, each read from the
    /// matching QUALANOR_Stats member.
    /// </summary>
    public UILabel mostThatGuysKnifed;
    public UILabel totalThatGuysKnifed;
    public UILabel mostGuysKnifed;
    public UILabel totalGuysKnifed;
    /// <summary>
    /// Filled with formatted time strings rather than plain numbers.
    /// </summary>
    public UILabel longestGame;
    public UILabel totalPlayTime;
    /// <summary>
    /// Shows QUALANOR_Stats.HighestMulti.
    /// </summary>
    public UILabel multi;
    /// <summary>
    /// Guy types knifed; notThatGuy and mostNotThatGuy read ImpostersKnifed and MostImposters.
    /// </summary>
    public UILabel normalGuys;
    public UILabel mostNormalGuys;
    public UILabel sadGuys;
    public UILabel mostSadGuys;
    public UILabel angryGuys;
    public UILabel mostAngryGuys;
    public UILabel manicGuys;
    public UILabel mostManicGuys;
    public UILabel richGuys;
    public UILabel mostRichGuys;
    public UILabel coolGuys;
    public UILabel mostCoolGuys;
    public UILabel notThatGuy;
    public UILabel mostNotThatGuy;
    /// <summary>
    /// Powerups collected for each colour, each with its per-game best.
    /// </summary>
    public UILabel redPowerups;
    public UILabel mostRed;
    public UILabel orangePowerups;
    public UILabel mostOrange;
    public UILabel yellowPowerups;
    public UILabel mostYellow;
    public UILabel greenPowerups;
    public UILabel mostGreen;
    public UILabel bluePowerups;
    public UILabel mostBlue;
    public UILabel purplePowerups;
    public UILabel mostPurple;
    public UILabel yinyangPowerups;
    public UILabel mostYinYang;
    /// <summary>
    /// Kills by method: thisGuy reads KilledByThisGuy and bombKnife reads KilledByKnife, each with
    /// its best.
    /// </summary>
    public UILabel thisGuy;
    public UILabel mostThisGuy;
    public UILabel bombKnife;
    public UILabel mostBombKnife;
    public UILabel yinYang;
    public UILabel mostYinYangKills;
    public UILabel shockwave;
    public UILabel mostShockwave;
    public UILabel rageKill;
    public UILabel mostRageKill;
    public UILabel dashKill;
    public UILabel mostDashKill;
    /// <summary>
    /// Pickups collected: coins, clocks and dollars.
    /// </summary>
    public UILabel coins;
    public UILabel mostCoins;
    public UILabel clocks;
    public UILabel mostClocks;
    public UILabel dollars;
    public UILabel mostDollars;

	// Use this for initialization
	void Start () 
	{
		// Labels are filled before base.Start runs and only here, so values that change later in
		// the scene are not shown until it starts again.
		SetValues();

		base.Start();
	}
	
	/// <summary>
	/// Each label is set from its QUALANOR_Stats member, with counts converted by ToString.
	/// </summary>
	void SetValues()
	{
		gamesPlayed.text = QUALANOR_Stats.GamesPlayed.ToString();
		highestScore.text = QUALANOR_Stats.HighestScore.ToString();
		totalScore.text = QUALANOR_Stats.TotalPointsScored.ToString();
		mostThatGuysKnifed.text = QUALANOR_Stats.MostThatGuysKnifed.ToString();
		totalThatGuysKnifed.text = QUALANOR_Stats.ThatGuysKnifed.ToString();
		mostGuysKnifed.text = QUALANOR_Stats.MostGuysKnifed.ToString();
		totalGuysKnifed.text = QUALANOR_Stats.TotalGuysKnifed.ToString();
		multi.text = QUALANOR_Stats.HighestMulti.ToString();
		// Total play time is formatted in hours and the longest game in minutes.
		totalPlayTime.text = StringUtility.TimeToStringHours(QUALANOR_Stats.TimePlayed);
		longestGame.text = StringUtility.TimeToStringMinutes(QUALANOR_Stats.LongestGame);
		normalGuys.text = QUALANOR_Stats.NormalGuysKnifed.ToString();
		sadGuys.text = QUALANOR_Stats.SadGuysKnifed.ToString();
		angryGuys.text = QUALANOR_Stats.AngryGuysKnifed.ToString();
		manicGuys.text = QUALANOR_Stats.ManicGuysKnifed.ToString();
		richGuys.text = QUALANOR_Stats.RichGuysKnifed.ToString();
		coolGuys.text = QUALANOR_Stats.CoolGuysKnifed.ToString();
		notThatGuy.text = QUALANOR_Stats.ImpostersKnifed.ToString();
		mostNormalGuys.text = QUALANOR_Stats.MostNormalGuys.ToString();
		mostSadGuys.text = QUALANOR_Stats.MostSadGuys.ToString();
		mostAngryGuys.text = QUALANOR_Stats.MostAngryGuys.ToString();
		mostManicGuys.text = QUALANOR_Stats.MostManicGuys.ToString();
		mostRichGuys.text = QUALANOR_Stats.MostRichGuys.ToString();
		mostCoolGuys.text = QUALANOR_Stats.MostCoolGuys.ToString();
		mostNotThatGuy.text = QUALANOR_Stats.MostImposters.ToString();
		redPowerups.text = QUALANOR_Stats.RedPowerups.ToString();
		orangePowerups.text = QUALANOR_Stats.OrangePowerups.ToString();
		yellowPowerups.text = QUALANOR_Stats.YellowPowerups.ToString();
		greenPowerups.text = QUALANOR_Stats.GreenPowerups.ToString();
		bluePowerups.text = QUALANOR_Stats.BluePowerups.ToString();
		purplePowerups.text = QUALANOR_Stats.PurplePowerups.ToString();
		yinyangPowerups.text = QUALANOR_Stats.YinYangPowerups.ToString();
		mostRed.text = QUALANOR_Stats.MostRedPowerups.ToString();
		mostOrange.text = QUALANOR_Stats.MostOrangePowerups.ToString();
		mostYellow.text = QUALANOR_Stats.MostYellowPowerups.ToString();
		mostGreen.text = QUALANOR_Stats.MostGreenPowerups.ToString();
		mostBlue.text = QUALANOR_Stats.MostBluePowerups.ToString();
		mostPurple.text = QUALANOR_Stats.MostPurplePowerups.ToString();
		mostYinYang.text = QUALANOR_Stats.MostYinYangPowerups.ToString();
		thisGuy.text = QUALANOR_Stats.KilledByThisGuy.ToString();
		mostThisGuy.text = QUALANOR_Stats.MostKilledByThisGuy.ToString();
		bombKnife.text = QUALANOR_Stats.KilledByKnife.ToString();
		mostBombKnife.text = QUALANOR_Stats.MostKilledByKnife.ToString();
		yinYang.text = QUALANOR_Stats.KilledByYinYang.ToString();
		mostYinYangKills.text = QUALANOR_Stats.MostKilledByYinYang.ToString();
		shockwave.text = QUALANOR_Stats.KilledByShockwave.ToString();
		mostShockwave.text = QUALANOR_Stats.MostKilledByShockwave.ToString();
		rageKill.text = QUALANOR_Stats.KilledInRage.ToString();
		mostRageKill.text = QUALANOR_Stats.MostKilledInRage.ToString();
		dashKill.text = QUALANOR_Stats.KilledInDash.ToString();
		mostDashKill.text = QUALANOR_Stats.MostKilledInDash.ToString();
		coins.text = QUALANOR_Stats.CoinsCollected.ToString();
		mostCoins.text = QUALANOR_Stats.MostCoinsCollected.ToString();
		clocks.text = QUALANOR_Stats.ClocksCollected.ToString();
		mostClocks.text = QUALANOR_Stats.MostClocksCollected.ToString();
		dollars.text = QUALANOR_Stats.DollarsCollected.ToString();
		mostDollars.text = QUALANOR_Stats.MostDollarsCollected.ToString();
	}

	public override void ChangeSelected(int s)
	{
		if (!enabled)
            return;
		
		// Same order as QUALANOR_HighScoreMenu.ChangeSelected: the base call always runs, and the
		// sound plays only when the index changed and is not negative.
		int prevSelection = curSelection;
		
		base.ChangeSelected(s);
		
		if (prevSelection == s || s < 0)
			return;

        audio.clip = QUALANOR_SoundBank.instance.changeSelect;
        audio.Play();
	}

    public override void OptionSelected(int option)
    {
        ChangeSelected(option);

        // ChangeSelected has already returned early when disabled, so no scene loads while a name
        // is being entered.
        if (!enabled)
            return;

        // EXIT loads the main menu, and PLAY_AGAIN loads QUALANOR_Gameplay whichever mode was
        // played.
        switch (curSelection)
        {
            case (int)QUALANOR_HighScoreMenu.HighScoreOptions.EXIT:
                GameManager.instance.LoadLevel("QUALANOR_MainMenu");
                break;
            case (int)QUALANOR_HighScoreMenu.HighScoreOptions.PLAY_AGAIN:
                GameManager.instance.LoadLevel("QUALANOR_Gameplay");
                break;
        }
    }
}
