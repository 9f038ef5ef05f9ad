/*
 * Gameplay HUD singleton. Awake registers the instance and caches child components. Start hides
 * the end-game, pause, highlight and overlay objects and shows either the classic or the joystick
 * controls, based on QUALANOR_GameplayManager.UseJoystick. Each Update polls the gameplay manager
 * to drive the time bar, the dash and bomb cooldown fills, the countdown label and the bar colour,
 * and turns joystick input into turn calls on the player character. Gameplay code calls the public
 * methods to set score and multiplier, pulse or shake widgets, pause, toggle overlays and show
 * knife messages.
 */
using UnityEngine;

public class QUALANOR_UI : MonoBehaviour 
{
	public enum KnifeMessages { CORRECT, WRONG, RED, ORANGE, YELLOW, GREEN, BLUE, PURPLE, BLACK, WHITE, RAGE, YIN_YANG, IMPOSTER_KILL, 
			CHALLENGER_APPEARS, CHALLENGER_WINS, THIS_GUY_WINS, MAX_SPEED };
		
	public static QUALANOR_UI instance;
		
	public UILabel[] scoreLabels;
	
	public GameObject scoreObject;
	
	public UILabel[] multiLabels;
	
	public GameObject multiObject;
	
	public GameObject timeBarObject;
	
	public UIFilledSprite timeBar;
	
	public GameObject timeBarHighlight;
	
	public GameObject timeBarScale;
	
	public UIFilledSprite dashFill;
	
	public GameObject dashCD;
	
	public UIFilledSprite dashPowerupFill;
	
	public LayerLabel countdownLabels;
	
	public QUALANOR_EndGameUI endGameUI;
	
	public GameObject pauseMenu;
	
	public GameObject gameplayUI;
	
	private UIAnchor[] gameplayAnchors;
	
	public GameObject bombCount;
	
	private UIFilledSprite bombCountFill;
	
	public Color[] lifeBarColors;
	
	public float[] lifeBarThresholds;
	
	public GameObject[] startupTips;
			
	public GameObject bombTip;
	
	public GameObject joystickTip;
	
	private VirtualJoystick joystick;
	
	private ObjectSelector knifeMessage;
	
	public GameObject rageOverlay;
	
	public GameObject slowdownOverlay;
	
	public GameObject[] joystickControls;
	public GameObject[] classicControls;
	
	public float maxDisplayedTime = 60.0f;

	void Awake()
	{
		// The static ShowKnifeMessage and ShakeUI go through this field, so they need a HUD whose
		// Awake has run.
		instance = this;
		knifeMessage = GetComponentInChildren<ObjectSelector>();
		gameplayAnchors = gameplayUI.GetComponentsInChildren<UIAnchor>();
		// The joystick comes from the first joystick control object; Update and SetPause rely on
		// it even in classic mode.
		joystick = joystickControls[0].GetComponentInChildren<VirtualJoystick>();
	}
		
	// Use this for initialization
	void Start () 
	{
		endGameUI.gameObject.SetActive(false);
		
		pauseMenu.SetActive(false);
		
		bombCountFill = bombCount.GetComponentInChildren<UIFilledSprite>();
		timeBarHighlight.SetActive(false);
		
		knifeMessage.DeactivateAll();
		
		ShowRageOverlay(false);
		ShowSlowdownOverlay(false);
		
		timeBarScale.SetActive(false);
		
		for(int i = 0; i < classicControls.Length; i++)
		{
			classicControls[i].SetActive(!QUALANOR_GameplayManager.UseJoystick);
		}
		
		for(int i = 0; i < joystickControls.Length; i++)
		{
			joystickControls[i].SetActive(QUALANOR_GameplayManager.UseJoystick);
		}
		
		if(QUALANOR_GameplayManager.UseJoystick)
		{
			// In joystick mode the dash fills are taken from the joystick's child sprites: the
			// Radial360 one becomes dashFill and the other becomes dashPowerupFill. This expects
			// at least two.
			UIFilledSprite[] components = joystick.GetComponentsInChildren<UIFilledSprite>();
			
			if(components[0].fillDirection == UIFilledSprite.FillDirection.Radial360)
			{
				dashFill = components[0];
				dashPowerupFill = components[1];
			}
			else
			{
				dashFill = components[1];
				dashPowerupFill = components[0];
			}
			
			// The Controls setting is stored as bytes; its first four are read as an Int32.
			int controls = System.BitConverter.ToInt32((byte[])GameManager.SettingsTable["Controls"], 0);
			if(controls == (int)QUALANOR_Options.Controls.JOYSTICK_LEFT)
			{
				// Swaps sides: the joystick moves under the bomb's parent with its x mirrored,
				// e.g. 300 becomes -300. The bomb takes the dash cooldown's local position under
				// the joystick's old parent, and each tip follows its widget.
				Vector3 newPosJoy = joystickControls[0].transform.localPosition;
				Transform tempParent = joystickControls[0].transform.parent;
				
				joystickControls[0].transform.parent = bombCount.transform.parent;
				newPosJoy.x *= -1;
				joystickControls[0].transform.localPosition = newPosJoy;
				
				joystickTip.transform.parent = joystickControls[0].transform.parent;
				joystickTip.transform.localPosition = joystickControls[0].transform.localPosition;
				
				bombCount.transform.parent = tempParent;
				bombCount.transform.localPosition = dashCD.transform.localPosition;
				
				bombTip.transform.parent = tempParent;
				bombTip.transform.localPosition = bombCount.transform.localPosition;
			}
		}
	}
	
	void Update () 
	{
		UpdateTimeBar();
		
		dashFill.fillAmount = QUALANOR_GameplayManager.instance.thisGuy.dashCD.InvertNormalize();
		dashPowerupFill.fillAmount = QUALANOR_GameplayManager.instance.GetDashPowerupNorm();
		Color c = dashFill.color;
		// Half-dims the dash fill while it is recharging and shows it fully opaque when ready.
		c.a = (dashFill.fillAmount < 1.0f) ? 0.6f : 1;
		dashFill.color = c;
		
		bombCountFill.fillAmount = QUALANOR_GameplayManager.instance.bombCD.InvertNormalize();
		c = bombCountFill.color;
		// The bomb widget is also dimmed when no bombs remain, even with the cooldown done.
		c.a = (bombCountFill.fillAmount < 1.0f || QUALANOR_GameplayManager.CurBombs <= 0) ? 0.6f : 1;
		bombCountFill.color = c;
		
		if(QUALANOR_GameplayManager.GetGameplayState == QUALANOR_GameplayManager.GameplayState.COUNTDOWN)
		{
			string old = countdownLabels.text;
			countdownLabels.text = Mathf.CeilToInt(QUALANOR_GameplayManager.instance.countdownTimer).ToString();
			// Tweens and plays the tick only when the shown whole number changes; 2.7 and 2.1 both
			// show 3.
			if(old != countdownLabels.text)
			{
				countdownLabels.gameObject.GetComponent<TweenScaleTo>().Activate();
				countdownLabels.audio.Play();
			}
		}
		
		// Expects thresholds in descending order and at least as many thresholds as colours. Every
		// threshold at or above the fill matches, and the last match wins. Example: thresholds
		// [1.0, 0.5, 0.2] and fill 0.35 give t = (0.35-0.2)/(0.5-0.2) = 0.5 at i=1, so the colour
		// is midway between colours 1 and 2.
		for(int i = 0; i < lifeBarColors.Length; i++)
		{
			if(timeBar.fillAmount <= lifeBarThresholds[i])
			{
				if(i == lifeBarColors.Length - 1)
				{
					timeBar.color = lifeBarColors[i];
				}
				else
				{
					timeBar.color = Color.Lerp(lifeBarColors[i + 1], lifeBarColors[i], 
						(timeBar.fillAmount - lifeBarThresholds[i + 1]) / (lifeBarThresholds[i] - lifeBarThresholds[i + 1]));
				}
			}
		}
		
		
		if(QUALANOR_GameplayManager.UseJoystick)
		{
			if(joystick.InputVector == Vector2.zero)
			{
				QUALANOR_GameplayManager.ThisGuy.CancelTurn();
			}
			else
			{
				// Maps the stick onto the world XZ plane and compares it with the player's right
				// axis, with a ±0.1 dead zone. The input isn't normalised, so a small push turns
				// less readily; e.g. (0.5, 0.5) with right = (1,0,0) gives 0.5, which means
				// TurnRight.
				Vector3 newDir = Vector3.zero;
				newDir.z = joystick.InputVector.y;
				newDir.x = joystick.InputVector.x;
			
				float dot = Vector3.Dot(QUALANOR_GameplayManager.ThisGuy.transform.right, newDir);
			
				if(dot > 0.1f)
				{
					QUALANOR_GameplayManager.ThisGuy.TurnRight();
				}
				else if(dot < -0.1f)
				{
					QUALANOR_GameplayManager.ThisGuy.TurnLeft();
				}
				else
				{
					QUALANOR_GameplayManager.ThisGuy.CancelTurn();
				}
			}
		}
	}
	
	public void EndGameScreen()
	{
		endGameUI.ShowEndGame();
	}
	
	public static void ShowKnifeMessage(KnifeMessages msg)
	{
		// BLACK and WHITE first activate the parent of whichever message is currently selected,
		// before switching the selection.
		if(msg == KnifeMessages.BLACK || msg == KnifeMessages.WHITE)
		{
			instance.knifeMessage.GetSelectedObject().transform.parent.gameObject.SetActive(true);
		}
		instance.knifeMessage.Select((int)msg);
	}
	
	public void UpdateBomb(int bombs)
	{
		bombCount.GetComponentInChildren<LayerLabel>().text = bombs.ToString();
	}
	
	private void DashScale()
	{
		// In joystick mode the dash display is the joystick's own fill, so dashCD isn't pulsed.
		if(QUALANOR_GameplayManager.UseJoystick)
			return;
		
		dashCD.GetComponent<TweenScaleTo>().Activate();
	}
	
	public void BombScale()
	{
		bombCount.GetComponent<TweenScaleTo>().Activate();
	}
	
	private void UpdateTimeBar()
	{
		// Fraction of maxDisplayedTime remaining, clamped: 30 of 60 gives 0.5, and 90 gives 1.
		timeBar.fillAmount = Mathf.Clamp(QUALANOR_GameplayManager.CurTime / maxDisplayedTime, 0, 1);
	}
	
	public void SetPause(bool pause)
	{
		pauseMenu.SetActive(pause);
		// Disabling the joystick collider stops stick input while the pause menu is up.
		// PauseToggle below flips only the menu.
		joystick.collider.enabled = !pause;
	}
	
	public void PauseToggle()
	{
		pauseMenu.SetActive(!pauseMenu.activeSelf);
	}
	
	public void SetScore(int score)
	{
		SetScore(score, 0);
	}
	
	public void SetScore(int score, int change)
	{
		foreach(UILabel label in scoreLabels)
		{
			label.text = score.ToString();
		}
		// Only a positive change pulses the widget; the one-argument overload passes 0.
		if(change > 0)
			scoreObject.GetComponent<TweenScaleTo>().Activate();
	}
	
	public void SetMulti(float multi)
	{
		SetMulti(multi, 0);
	}
	
	public void SetMulti(float multi, float change)
	{
		foreach(UILabel label in multiLabels)
		{
			label.text = multi.ToString();
		}
		if(change > 0)
			multiObject.GetComponent<TweenScaleTo>().Activate();
	}
	
	public void DashShake(bool shake)
	{
		if(shake)
		{
			dashCD.GetComponent<RandomSpin>().Activate();
			
		}
		else
		{
			dashCD.GetComponent<RandomSpin>().Deactivate();
		}
	}
	
	public static void ShakeUI()
	{
		// Anchors are turned off so the shake can move the UI; ShakeUICallback turns them back on,
		// and until then they stay off.
		foreach(UIAnchor c in instance.gameplayAnchors)
			c.enabled = false;
		instance.gameplayUI.GetComponent<Shake>().Activate();
	}
	
	public void ShakeUICallback()
	{
		
		foreach(UIAnchor c in gameplayAnchors)
			c.enabled = true;
	}
	
	public void TimeBarShake()
	{
		timeBarObject.GetComponent<Shake>().Activate();
	}
	
	public void DashCancel()
	{
		dashCD.GetComponent<Shake>().Activate();
		dashCD.audio.Play();
	}
	
	public void BombCancel()
	{
		bombCount.GetComponent<Shake>().Activate();
		bombCount.audio.Play();
	}
	
	public void PausePressed()
	{
		QUALANOR_GameplayManager.instance.PauseToggle();
	}
	
	public void HighlightLifeBar(bool good)
	{
		// Refreshes the fill first so the sweep ends at the current time.
		UpdateTimeBar();
	
		timeBarHighlight.SetActive(true);
		
		// Sweeps from the bar's left edge to the end of the fill, inset by half the highlight's
		// width. Example: bar at x 0, width 400, fill 0.5, highlight 40 gives start 20 and end
		// 200. A good change moves toward the end and a bad one moves back, and DeactivateLocation
		// gets the destination.
		Vector3 start = timeBar.transform.localPosition;
		start.x += timeBarHighlight.transform.localScale.x / 2;
		start.y = timeBarHighlight.transform.localPosition.y;
		Vector3 end = start;
		end.x += timeBar.transform.localScale.x * timeBar.fillAmount - timeBarHighlight.transform.localScale.x / 2;
		
		if(good)
		{
			timeBarHighlight.GetComponent<LinearMove>().MoveFromTo(start, end);
			timeBarHighlight.GetComponent<DeactivateLocation>().position = end;
		}
		else
		{
			timeBarHighlight.GetComponent<LinearMove>().MoveFromTo(end, start);
			timeBarHighlight.GetComponent<DeactivateLocation>().position = start;
		}
	}
	
	public void ShowTips(bool on)
	{
		for(int i = 0; i < startupTips.Length; i++)
			startupTips[i].SetActive(on);
	}
	
	public void ShowRageOverlay(bool on)
	{
		rageOverlay.SetActive(on);
	}
	
	public void ShowSlowdownOverlay(bool on)
	{
		slowdownOverlay.SetActive(on);
	}
}
