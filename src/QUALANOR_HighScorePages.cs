/*
 * Steps through the high score tables and the stats pages, keeping highScorePage, the base class's
 * selector and the high score menu's title in step. Pages below highScoreMenu.numGameTypes are
 * score tables and the rest are stats pages.
 */
using UnityEngine;

public class QUALANOR_HighScorePages : PageMenu 
{
	public QUALANOR_HighScoreMenu highScoreMenu;
	public int highScorePage;
	public int numPages;

	/// <summary>
	/// Each press is handled once until buttonPress is cleared. Example with numGameTypes 2 and
	/// numPages 3: from page 1, Next moves to page 2 and shifts the selector; from page 2 it shifts
	/// again and wraps to page 0, where SetGame(SUPER) also selects entry 0.
	/// </summary>
	public override void Next()
    {
		if (buttonPress)
			return;

        highScorePage++;

        if (highScorePage >= highScoreMenu.numGameTypes)
            selector.ShiftSelection(1);

        if (highScorePage >= numPages)
            highScorePage = 0;

        // Page 0 is the sharpened table and page 1 the classic one; the stats page sets no game.
        highScoreMenu.SetGame(highScorePage == 0 ? QUALANOR_GameMode.GameType.SUPER : highScorePage == 1 ? QUALANOR_GameMode.GameType.CLASSIC : QUALANOR_GameMode.GameType.OTHER);
        
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
        audio.Play();
        numPresses++;
        if (debugLabel)
            debugLabel.text = "PRESS " + numPresses;

		buttonPress = true;
    }

	public override void Back()
	{
		if (buttonPress)
			return;

        // The shift depends on the page being left, checked before the decrement, mirroring Next.
        // Leaving page 0 wraps to the last page and shifts one more step back.
        if (highScorePage >= highScoreMenu.numGameTypes)
            selector.ShiftSelection(-1);

        highScorePage--;

        if (highScorePage < 0)
        {
            highScorePage = numPages - 1;
            selector.ShiftSelection(-1);
        }

        highScoreMenu.SetGame(highScorePage == 0 ? QUALANOR_GameMode.GameType.SUPER : highScorePage == 1 ? QUALANOR_GameMode.GameType.CLASSIC : QUALANOR_GameMode.GameType.OTHER);
        
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();

        numPresses++;
        if (debugLabel)
            debugLabel.text = "PRESS " + numPresses;

		buttonPress = true;
	}
}
