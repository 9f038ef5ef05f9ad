/*
 * Runs one round of the knife game: a countdown zooms the camera out, the main phase drains a time
 * bar while spawning guys and choosing a target guy, and an end countdown zooms back in and fades
 * the music before the score is handed to GameManager. Update steps through GameplayState and
 * counts down every powerup timer, undoing each effect when its timer reaches zero. KnifedAGuy is
 * the hub for deaths, routing them to time, points, multiplier, streak and floor-tile powerups.
 * The static instance is set in Start, so the static accessors only work after that. otherGuys is
 * the shared roster used by spawning, target picking and speed changes, and RemoveGuy takes guys
 * out of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class QUALANOR_GameplayManager : Manager
{
	public QUALANOR_OtherGuy[] startingGuys;
	
	/// <summary>
	/// Seconds left on the time bar. Running out in MAIN ends the round.
	/// </summary>
	public float curTime = 0;
	
	public Camera particleCam = null;
	
	/// <summary>
	/// Its duration is recomputed by GetSpawnDelay after every spawn.
	/// </summary>
	public Cooldown spawnCD = null;
	public Cooldown bombCD = null;
	
	public RandomObject guyPrefabs = null;
	
	public RandomPointInBounds randomPoint = null;
	public RandomPointInBounds swarmPoint = null;
	public GameObject thatGuyArrow = null;

    private FlockManager flockManager = null;
	
	/// <summary>
	/// Running score. EndGame copies it into totalScore unchanged.
	/// </summary>
	public int baseScore = 0;
    private int totalScore = 0;
	
	//Gameplay Control
	
	public float minMulti = 1;
	public float curMulti = 1;
	
    /// <summary>
    /// Counts down to the next multiplier decay step. A correct kill resets it to
    /// mode.multiDecayDelay, which holds the decay off.
    /// </summary>
    private float decayTimer = 0;

	
	public int curGuysLimit = 10;
	public int timePointsBonus = 1;
	public int accuracyBonus = 10;
	public int streakBonus = 100;
	
	//Skill Control
	
	public float countdown = 5;
	public float endCountdown = 7;
	
	public float rageDuration = 5;

	public float dashDuration = 5;

	public float slowdownScale = 0.1f;
	public float slowdownDuration = 5;
	/// <summary>
	/// Time.timeScale from before a pause, restored on unpause. It is only saved while the scale is
	/// above zero, so pausing twice keeps the real value.
	/// </summary>
	private float backupTimeScale = 1;

	public int startingFOV = 25;
	public int finalFOV = 65;

	public float yinYangDamping = 0.6f;

	private float bestMulti = 1;
	
	//Singletons
	
	public static QUALANOR_GameplayManager instance = null;
	
	public QUALANOR_ThisGuy thisGuy = null;
	public QUALANOR_ThisGuyImposter imposter = null;

	private List<QUALANOR_OtherGuy> otherGuys = null;
	private QUALANOR_OtherGuy thatGuy = null;

	public QUALANOR_GameMode mode = null;

	public GameObject particlePanel = null;
	
	//Gameplay
	
	public enum GameplayState
	{
		COUNTDOWN,
		MAIN,
		END_COUNTDOWN,
		END,
		PAUSED,
	}
	
	private GameplayState gameplayState = GameplayState.COUNTDOWN;
	/// <summary>
	/// State to return to on unpause. It is only saved when not already paused, so it never becomes
	/// PAUSED itself.
	/// </summary>
	private GameplayState backupState = GameplayState.COUNTDOWN;

	public QUALANOR_Floor floor = null;
	
	//Fun Stuff
	
	public float countdownTimer = 0;
	
	private float rageTimer = 0;
	private float dashTimer = 0;
	/// <summary>
	/// Window in which repeated wrong kills keep stacking. When it runs out, notThatGuyStacks
	/// resets to 0.
	/// </summary>
	private float notThatGuyTimer = 0;
	private float notThatGuyStacks = 0;
	private float slowdownTimer = 0;

	/// <summary>
	/// Halves of the yin-yang combo, set by black and white tile kills while dashing. When both are
	/// set they trigger YinYang and are cleared together.
	/// </summary>
	private bool yin = false;
	private bool yang = false;
	
	private NoiseEffect noise = null;
	private ColorCorrectionCurves curves = null;
	
	public float startingMusicVolume = 0.1f;
	
	public GameObject coin = null;
	public GameObject timePickup = null;
	public GameObject pointsPopup = null;
	public GameObject yinYangEffect = null;
	public GameObject shockwaveEffect = null;
	public GameObject throwingKnifeEffect = null;
	
	public ParticleSystem rageFlame = null;
	
	public AudioSource rageMusic = null;
	public AudioSource slowmoMusic = null;
	
	public enum CauseOfDeath
	{
		THIS_GUY,
		KNIFE,
		YIN_YANG,
		SHOCKWAVE,
		IMPOSTER,
		EXPLOSION
	}
	
	//Statistics
	
	private int guysKnifed = 0;
	
	private int thatGuysKnifed = 0;
	private int bestStreak = 0;
	private int curStreak = 0;
	private int dashKills = 0;
	
	//Bombs
	
	private int curBombs = 0;
	
	//Auto turning
	
	private bool turnLeft = false;
	private bool turnRight = false;
	

	
	/// <summary>
	/// These static accessors read the instance assigned in Start and assume that exactly one
	/// manager is live.
	/// </summary>
	public static float CurTime { get { return instance.curTime; } }
	public FlockManager FlockManager { get { return flockManager; } set { flockManager = value; } }

	public static QUALANOR_ThisGuy ThisGuy { get { return instance.thisGuy; } }
	public static QUALANOR_OtherGuy ThatGuy { get { return instance.thatGuy; } }
	
	public static GameplayState GetGameplayState { get { return instance.gameplayState; } }

	public float BestMulti { get { return bestMulti; } set { bestMulti = value; } }

	public static int CurBombs { get { return instance.curBombs; } }
	
	public static QUALANOR_GameMode Mode { get { return instance.mode; } }
	public static QUALANOR_OtherGuy.GuyType CurSwarm { get { return instance.curSwarm; } }
	public static float SwarmTimer { get { return instance.swarmTimer; } set { instance.swarmTimer = value; } }
	public static bool UseJoystick { get { return instance.useJoystick; } }

	public int BestStreak { get { return bestStreak; } }
	public static int GuysKnifed { get { return instance.guysKnifed; } }
	public static int ThatGuysKnifed { get { return instance.thatGuysKnifed; } }

	/// <summary>
	/// Fraction of all knifed guys that were the target, from 0 to 1. Returns 0 before any kill so
	/// the division cannot be by zero.
	/// </summary>
	public float GetAccuracy()
	{
		if(guysKnifed == 0)
		{
			return 0;
		}
		return (float)thatGuysKnifed / (float)guysKnifed;
	}
	
	public static float GameTime { get { return instance.gameTime;} }

	// Use this for initialization
	void Start ()
	{
		instance = this;
		
		gameplayState = GameplayState.COUNTDOWN;
		
		// Round values come from the active mode asset, so each mode tunes its own start time,
		// multiplier, bombs and guy limit.
		curTime = mode.startTime;
		curMulti = mode.startMulti;

		otherGuys = new List<QUALANOR_OtherGuy>();
		otherGuys.AddRange(startingGuys);
		
		// Guys stay disabled through the countdown. StartGame re-enables them.
		EnableAllGuys(false);
		
		Time.timeScale = 1;

		// Billboards need the main camera to face it. SpawnGuy does the same for each new guy.
		foreach(QUALANOR_OtherGuy guy in otherGuys)
		{
			guy.GetComponentInChildren<Billboard>().m_Camera = Camera.mainCamera;
		}
		
		floor.Setup(16);

		countdownTimer = countdown;
		
		curBombs = mode.startingBombs;
		
		QUALANOR_UI.instance.UpdateBomb(curBombs);

		QUALANOR_UI.instance.SetScore(0);
		QUALANOR_UI.instance.SetMulti(1);
		
		curGuysLimit = mode.startGuysLimit;
		
		noise = Camera.mainCamera.GetComponentInChildren<NoiseEffect>();
		curves = Camera.mainCamera.GetComponentInChildren<ColorCorrectionCurves>();
		
		rageFlame.gameObject.SetActive(false);
		imposter.gameObject.SetActive(false);

        flockManager = GetComponentInChildren<FlockManager>();

		AudioUtility.CurMusicSource = GameManager.instance.audio;
		GameManager.instance.audio.pitch = 1;

		// The first four bytes of the stored Controls setting are read as an int, and any positive
		// value selects joystick input, which turns off the keyboard turning in ReceiveInput.
		useJoystick = System.BitConverter.ToInt32((byte[])GameManager.SettingsTable["Controls"], 0) > 0;
	}
	
	private bool initialUpdate = true;

	private float gameTime = 0;
	
	// Update is called once per frame
	void Update ()
	{
		// The music starts on the first frame instead of in Start, and fades in over the same
		// length as the countdown.
		if(initialUpdate)
		{
			initialUpdate = false;
			GameManager.instance.audio.clip = QUALANOR_SoundBank.instance.gameplayLoopMusic;
			GameManager.instance.audio.Play();
			AudioUtility.FadeIn(GameManager.instance.audio, countdown);
		}
		
		if(gameplayState == GameplayState.COUNTDOWN)
		{
			countdownTimer -= Time.deltaTime;
			// The zoom steps once per whole second, because the timer is rounded up. With FOVs of
			// 25 and 65 and a countdown of 5, a timer of 4.3 rounds to 5 and gives 25, a timer of
			// 3.2 rounds to 4 and gives 33, and 0 gives 65.
			Camera.mainCamera.fieldOfView = finalFOV - Mathf.Ceil(countdownTimer) * (finalFOV - startingFOV)/countdown;
			particleCam.fieldOfView = Camera.mainCamera.fieldOfView;
			if(countdownTimer <= 0)
			{
				StartGame();
			}
		}
		else if(gameplayState == GameplayState.MAIN)
		{
			// Dividing by timeScale turns scaled frame time back into real seconds. PAUSED, the
			// only state with a zero scale, never reaches this branch, so there is no division by
			// zero.
			curTime -= Time.deltaTime / Time.timeScale;
			gameTime += Time.deltaTime / Time.timeScale;
			
			if(rageTimer > 0)
			{
				rageTimer -= Time.deltaTime / Time.timeScale;
				
				// When rage ends, the music goes back to the slow-motion track if a slowdown is
				// still running, and to the main loop otherwise.
				if(rageTimer < 0)
				{
					rageTimer = 0;
					rageFlame.Pause();
					rageFlame.gameObject.SetActive(false);
					QUALANOR_UI.instance.ShowRageOverlay(false);

					if(slowdownTimer > 0)
					{
						GameManager.instance.audioUtility.FadeSwitchMusic(rageMusic, slowmoMusic, 1);
					}
					else
					{
						GameManager.instance.audioUtility.FadeSwitchMusic(rageMusic, GameManager.instance.audio, 1);
					}
				}
			}
			
			if(dashTimer > 0)
			{
				dashTimer -= Time.deltaTime / Time.timeScale;
				
				if(dashTimer < 0)
				{
					thisGuy.DashingUnlimited = false;
					dashTimer = 0;
					QUALANOR_UI.instance.DashShake(false);
				}
			}
			
			if(slowdownTimer > 0)
			{
				slowdownTimer -= Time.deltaTime / Time.timeScale;
				
				// ChangeSpeedEffect refills slowdownTimer, so the zero must be written after it or
				// the slowdown would restart.
				if(slowdownTimer < 0)
				{
					ChangeSpeedEffect(1/slowdownScale);
					slowdownTimer = 0;
				}
			}

			if(notThatGuyTimer > 0)
			{
				notThatGuyTimer -= Time.deltaTime;
				if(notThatGuyTimer <= 0)
				{
					notThatGuyStacks = 0;
				}
			}
			
			// When time runs out, any slowdown is undone first so that guy speeds are restored,
			// then the end countdown starts and the player dies.
			if(curTime <= 0)
			{
				if(slowdownTimer > 0)
				{
					ChangeSpeedEffect(1/slowdownScale);
					slowdownTimer = 0;
				}
				gameplayState = GameplayState.END_COUNTDOWN;
				countdownTimer = endCountdown;
				QUALANOR_UI.instance.DashShake(false);
				thisGuy.Die();

				if(imposter != null && imposter.gameObject.activeSelf && imposter.Alive)
				{
					ImposterWins();
				}
			}
			
			if(spawnCD.isCool())
			{
				SpawnGuy();
				spawnCD.cooldownDuration = GetSpawnDelay();
				spawnCD.Activate();
			}

			// A positive interval turns decay on. Adding the interval instead of resetting keeps a
			// steady cadence even when a frame overshoots.
			if(mode.multiDecayInterval > 0)
			{
				decayTimer -= Time.deltaTime;
				
				if(decayTimer < 0)
				{
					AddMulti(mode.multiDecayAmount);
					decayTimer += mode.multiDecayInterval;
				}
			}

			if(mode.SwarmsEnabled())
			{
				// The swarm timer is frozen while the imposter is in play, so the next swarm
				// cannot start during a duel.
				if(!imposter.gameObject.activeSelf)
				{
					swarmTimer -= Time.deltaTime;
				}

				if(swarmTimer <= 0)
				{
					if(curSwarm != QUALANOR_OtherGuy.GuyType.OTHER)
					{
						EndSwarm();
					}
					else
					{
						// A swarm only starts if at least swarmThreshold slots are free. Otherwise
						// the timer stays at or below zero and the check repeats every frame.
						if(curGuysLimit - otherGuys.Count >= mode.swarmThreshold)
						{
							StartSwarm();
						}
					}
				}
			}
		}	
		else if(gameplayState == GameplayState.END_COUNTDOWN)
		{
			countdownTimer -= Time.deltaTime;
			// The zoom back in uses three one-second steps. With FOVs of 25 and 65, half a second
			// in gives 65 - 13.3 = 51.7, and two or more seconds in gives 25. The music volume
			// drops in the same steps to startingMusicVolume.
			Camera.mainCamera.fieldOfView = finalFOV - Mathf.Ceil(Mathf.Clamp(endCountdown - countdownTimer, 0, 3)) * (finalFOV - startingFOV) / 3;
			particleCam.fieldOfView = Camera.mainCamera.fieldOfView;
			GameManager.instance.audio.volume = 1-(Mathf.Ceil(Mathf.Clamp(endCountdown - countdownTimer, 0, 3))) * (1-startingMusicVolume) / 3;
			
			if(countdownTimer <= 0)
			{
				EndGame();
			}
		}
		else if(gameplayState == GameplayState.PAUSED)	
		{
			AudioListener.pause = true;
		}

		ReceiveInput();

		// Keeps the arrow four units along the target's billboard up axis every frame.
		if(thatGuy)
		{
			thatGuyArrow.transform.position = thatGuy.GetBillboard.transform.position + 4 * thatGuy.GetBillboard.transform.up;
		}
	}
	
	private void StartGame()
	{
		gameplayState = GameplayState.MAIN;
		
		EnableAllGuys(true);
		
		// The state is set to MAIN first, because GetNewThatGuy does nothing in any other state.
		GetNewThatGuy();
		
		QUALANOR_UI.instance.countdownLabels.gameObject.SetActive(false);
		QUALANOR_UI.instance.ShowTips(false);

		spawnCD.Activate();

		decayTimer = mode.multiDecayDelay;

		if(mode.SwarmsEnabled())
		{
			swarmTimer = mode.CalcSwarmDelay();
		}

		QUALANOR_Stats.GameStart();
	}
	
	private void EndGame()
	{
		QUALANOR_Stats.GameEnd();
		
		gameplayState = GameplayState.END;
		
		QUALANOR_UI.instance.EndGameScreen();

		// transferData carries a tag, the score and the mode name in that order, for GameManager
		// to read.
		totalScore = baseScore;

		GameManager.instance.transferData = new object[3];
		GameManager.instance.transferData[0] = "HighScore";
		GameManager.instance.transferData[1] = totalScore;
		GameManager.instance.transferData[2] = mode.modeName;
	}
	
	private void ImposterWins()
	{
		QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.CHALLENGER_WINS);

		// When the clock runs out while the imposter lives, the imposter turns on the player.
		imposter.Target = thisGuy.transform;
	}
	
	/// <summary>
	/// Called when the imposter dies. It awards the imposter's points with the multiplier and
	/// raises the guy limit through the level path, which may pass the normal cap.
	/// </summary>
	public static void ThisGuyWins()
	{
		QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.THIS_GUY_WINS);
		QUALANOR_Stats.ImposterDied();
		QUALANOR_GameplayManager.AddPoints(instance.imposter.pointValue, true);
		QUALANOR_GameplayManager.AddGuyLimit(instance.mode.levelGuyLimit, true);
		instance.mode.BossKilled();
	}
	
	/// <summary>
	/// A finished round ignores pause requests. Unpausing restores the saved state and time scale
	/// and also resumes the audio that Update paused.
	/// </summary>
	public void SetPause(bool pause)
	{
		if(gameplayState == GameplayState.END)
		{
			return;
		}
		
		if(pause)
		{
			if(gameplayState != GameplayState.PAUSED)
			{
				backupState = gameplayState;
			}
			gameplayState = GameplayState.PAUSED;
			
			if(Time.timeScale > 0)
			{
				backupTimeScale = Time.timeScale;
			}
			
			Time.timeScale = 0;
		}
		else
		{
			gameplayState = backupState;
			Time.timeScale = backupTimeScale;
			AudioListener.pause = false;
		}

		QUALANOR_UI.instance.SetPause(pause);
	}

	void OnApplicationPause()
	{
		SetPause(true);
	}

	public void PauseToggle()
	{
		if(gameplayState == GameplayState.PAUSED)
		{
			SetPause(false);
		}
		else
		{
			SetPause(true);
		}
	}
	
	private void EnableAllGuys(bool e)
	{
		thisGuy.enabled = e;
		
		foreach(QUALANOR_OtherGuy guy in otherGuys)
		{
			guy.enabled = e;
		}
	}
	
	private void PauseAllGuys(bool p)
	{
		thisGuy.Pause(p);

		foreach(QUALANOR_OtherGuy guy in otherGuys)
		{
			guy.Pause(p);
		}
	}
	
	private bool useJoystick = true;
	
	/// <summary>
	/// Keyboard turning only applies in MAIN without a joystick. With both turn flags held, none of
	/// the three branches runs and the current turn carries on.
	/// </summary>
	private void ReceiveInput()
	{
		if(gameplayState == GameplayState.MAIN && !useJoystick)
		{
			if(turnRight && turnLeft == false)
			{
				thisGuy.TurnRight();
			}
			else if(turnLeft && turnRight == false)
			{
				thisGuy.TurnLeft();
			}
			else if(turnRight == false && turnLeft == false)
			{
				thisGuy.CancelTurn();
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
		{
			PauseToggle();
		}
		
		if(Input.GetKeyDown(KeyCode.C))
		{
			thisGuy.ActivateClones();
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			BombPressed();
		}
	}
	
	public void KnifedAGuy(QUALANOR_OtherGuy guy)
	{
		KnifedAGuy(guy, CauseOfDeath.THIS_GUY);
	}
	
	/// <summary>
	/// Central death handler. A guy that is already dead is ignored, so a second report of the same
	/// death changes nothing. A wrong guy hit by the player during invulnerability is not killed at
	/// all.
	/// </summary>
	public void KnifedAGuy(QUALANOR_OtherGuy guy, CauseOfDeath cause)
	{
		if(!guy.Alive)
		{
			return;
		}
		
		if(!guy.IsThatGuy && cause == CauseOfDeath.THIS_GUY)
		{
			if(thisGuy.IsInvuln())
			{
				return;
			}
		}
		
		guy.Die(cause);
		guysKnifed++;
		
		// The current sound stops first, and a new clip is set by the branch taken. It only plays
		// at the end for player kills or target deaths.
		audio.Stop();
		
		if(guy.IsThatGuy)
		{
			if(cause != CauseOfDeath.IMPOSTER)
			{
				
				AddTime(mode.thatGuyTime);

				AddPoints(guy.pointValue, true);

				AddMulti(mode.thatGuyMulti);
				
				decayTimer = mode.multiDecayDelay;

				// The speed is saved before the mode reacts, so the message shows only on the kill
				// that first reaches mode.maxSpeed.
				float thisGuySpeed = thisGuy.maxSpeed;

				mode.KnifedAGuy(guy, cause);

				if(thisGuySpeed < mode.maxSpeed && thisGuy.maxSpeed >= mode.maxSpeed)
				{
					QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.MAX_SPEED);
				}

				// Correct kills made while dashing trigger the powerup of the tile the guy stood
				// on, in place of the plain correct message.
				if(thisGuy.DashStateTimer > 0 && cause == CauseOfDeath.THIS_GUY)
				{
					DoTileEffect(guy);
					dashKills++;
				}
				else
				{
					QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.CORRECT);
				}

				thatGuysKnifed++;

				if(cause == CauseOfDeath.THIS_GUY)
				{
					thisGuy.SetInvuln();
				}
				
				audio.clip = QUALANOR_SoundBank.instance.correctSound;
			}
			else
			{
				if(gameplayState == GameplayState.MAIN)
				{
					QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.IMPOSTER_KILL);
				}
			}
			
			// A new target is chosen whatever killed the old one, and the streak counts the
			// imposter's target kills as well.
			SpawnGuy();

			thatGuyArrow.SetActive(false);

			GetNewThatGuy();			
			
			curStreak++;
			if(curStreak > bestStreak)
			{
				bestStreak = curStreak;
			}
		}
		else
		{
			if(cause == CauseOfDeath.THIS_GUY)
			{
				if(rageTimer > 0)
				{
					QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.RAGE);
					AddPoints(guy.pointValue, true);
				}
				else
				{
					// Each wrong kill inside the window scales the time change by decay to the
					// power of the stack count. With a base of 2 and a decay of 0.5 this gives 2,
					// then 1, then 0.5. The decay value also sets the length of the window.
					AddTime(mode.notThatGuyTime * Mathf.Pow(mode.notThatGuyDecay, notThatGuyStacks));
					notThatGuyTimer = mode.notThatGuyDecay;
					notThatGuyStacks ++;

					AddMulti(mode.notThatGuyMulti);

					curStreak = 0;

					audio.clip = QUALANOR_SoundBank.instance.wrongSound;

					QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.WRONG);
				}
			}
		}
		
		// Imposter kills are credited to the imposter and kept out of the player's stats.
		if(cause != CauseOfDeath.IMPOSTER)
		{
			thisGuy.KnifedAGuy(guy, cause == CauseOfDeath.THIS_GUY);
			QUALANOR_Stats.GuyKnifed(guy, cause);
		}
		else
		{
			audio.clip = QUALANOR_SoundBank.instance.imposterKillSound;
			imposter.KnifedAGuy(guy);
		}

		if(cause == CauseOfDeath.THIS_GUY || guy.IsThatGuy)
		{
			audio.Play();
		}
	}
	
	public void GetNewThatGuy()
	{
		if(gameplayState != GameplayState.MAIN)
		{
			return;
		}
		
		// Picks the randomSkip-th eligible guy, walking forward from index 1 and wrapping, so guy
		// 0 is checked last. With five eligible guys and a skip of 3, the walk stops at index 3.
		// Eligible means present, enabled, alive and allowed to be the target.
		int randomSkip = Random.Range(1, otherGuys.Count);
		
		int index = 0;
		
		thatGuy = otherGuys[0];
		
		bool pickMade = false;
		bool ignoreDistance = false;
		
		int i = 0;
		while(i < randomSkip)
		{
			index ++;
			if(index >= otherGuys.Count)
			{
				// If a full pass finds nobody far enough from the player and the imposter, the
				// distance rule is dropped so that some guy can still be chosen.
				if(!pickMade)
				{
					ignoreDistance = true;
				}
				index = 0;
			}
			
			if(otherGuys[index] && otherGuys[index].enabled && otherGuys[index].Alive && otherGuys[index].canBeThatGuy)
			{
				if(!ignoreDistance)
				{
					if((otherGuys[index].transform.position - thisGuy.transform.position).magnitude < mode.minThatGuyDistance)
					{
						// The loop continues without counting this guy, so guys that are too close
						// are skipped without using up the skip.
						continue;
					}

					if(imposter.gameObject.activeSelf)
					{
						if((otherGuys[index].transform.position - imposter.transform.position).magnitude < mode.minThatGuyDistance)
						{
							continue;
						}
					}
				}
				
				pickMade = true;
				i++;
			}
		}

		thatGuy = otherGuys[index];
		thatGuy.IsThatGuy = true;
		
		thisGuy.compass.target = thatGuy.transform;
		
		AttachArrow(thatGuy.transform);
		
		if(imposter != null)
		{
			// The imposter always chases the current target.
			imposter.Target = thatGuy.transform;
		}
	}
	
	public void SpawnGuy()
	{
		// Nothing spawns at or above the limit. The new guy is added to otherGuys, which counts
		// toward that limit.
		if(otherGuys.Count >= curGuysLimit)
		{
			return;
		}
		
		GameObject newGuy = guyPrefabs.GetRandomObject();

		Vector3 guyPosition;
		Quaternion guyOrientation;

		// Guys of the swarm type spawn at the swarm point aimed ahead of the player. At a distance
		// of 20 and a speed of 5 the guy needs 4 s, so a player moving at 2 units per second is
		// led by 8 units. The y value is zeroed to keep the facing level.
		if(newGuy.GetComponent<QUALANOR_OtherGuy>().GetGuyType() == curSwarm)
		{
			guyPosition = swarmPoint.GetRandomPoint();

			Vector3 projectedThisPos = thisGuy.transform.position;

			float guyDistance = (projectedThisPos - guyPosition).magnitude;

			float guySpeed = newGuy.GetComponent<QUALANOR_OtherGuy>().maxSpeed;

			float timeToGo = guyDistance / guySpeed;

			projectedThisPos += thisGuy.rigidbody.velocity * timeToGo;

			Vector3 guyDir = projectedThisPos - guyPosition;
			
			guyDir.y = 0;
			
			guyOrientation = Quaternion.LookRotation(guyDir);
		}
		else
		{
			guyPosition = randomPoint.GetRandomPoint();
			guyOrientation = Quaternion.LookRotation(VectorUtility.GetRandomVectorNorm(1, 0, 1));
		}
		
		GameObject spawned = Factory.Instantiate(newGuy, guyPosition, guyOrientation);
		
		spawned.GetComponentInChildren<Billboard>().m_Camera = Camera.mainCamera;
		
		QUALANOR_OtherGuy guy = spawned.GetComponent<QUALANOR_OtherGuy>();
		
		guy.StartSpawn();

		// Guys that spawn during a slowdown start slowed like the rest.
		if(slowdownTimer > 0)
		{
			guy.ChangeSpeed(slowdownScale);
		}
		
		otherGuys.Add(guy);

		UpdateSpawnWeight(newGuy, true);
		
		mode.GuySpawned(guy);
	}

	/// <summary>
	/// Sets a prefab's spawn weight to one minus the share of its pool in use, so a pool 75% active
	/// gets 0.25. The current swarm type gets 50 while its pool has room. Prefabs without a cache
	/// get 1.
	/// </summary>
	private void UpdateSpawnWeight(GameObject guy, bool prefab)
	{
		QUALANOR_OtherGuy otherGuy = guy.GetComponent<QUALANOR_OtherGuy>();
		ObjectCache cache;

		if(prefab)
		{
			cache = Factory.GetCacheFromPrefab(guy);
		}
		else
		{
			cache = Factory.GetCacheFromInstance(guy);
		}

		if(cache != null)
		{
			if(otherGuy.GetGuyType() == curSwarm && cache.GetPercentActive() < 1)
			{
				guyPrefabs.SetWeightMod(cache.prefab, 50);
			}
			else
			{
				guyPrefabs.SetWeightMod(cache.prefab, 1 - cache.GetPercentActive());
			}
		}
		else
		{
			guyPrefabs.SetWeightMod(guy, 1);
		}
	}

	/// <summary>
	/// Refreshes the weight of the first prefab of this type, so a new swarm type gets its boost
	/// right away.
	/// </summary>
	private void UpdateSpawnWeight(QUALANOR_OtherGuy.GuyType type)
	{
		for(int i=0; i<guyPrefabs.objectSet.Length; i++)
		{
			if(guyPrefabs.objectSet[i].GetComponent<QUALANOR_OtherGuy>().GetGuyType() == type)
			{
				UpdateSpawnWeight(guyPrefabs.objectSet[i], true);
				break;
			}
		}
	}
	
	private void AttachArrow(Transform guy)
	{
		thatGuyArrow.SetActive(true);
	}
	
	public void DoTileEffect(QUALANOR_OtherGuy guy)
	{
		guy.Tile.ActivateOutline();
		
		// The tile colour picks the powerup. Black and white only show their own message while the
		// other half is missing, because completing the pair clears both flags and shows the
		// yin-yang message.
		switch(guy.Tile.TileColor)
		{
		case QUALANOR_Floor.FloorColor.BLACK:
			Yin();
			if(yin && !yang)
			{
				QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.BLACK);
			}
			break;
			
		case QUALANOR_Floor.FloorColor.WHITE:
			Yang();
			if(yang && !yin)
			{
				QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.WHITE);
			}
			break;
			
		case QUALANOR_Floor.FloorColor.RED:
			Rage();
			QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.RED);
			break;
			
		case QUALANOR_Floor.FloorColor.ORANGE:
			Dashing();
			QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.ORANGE);
			break;
			
		case QUALANOR_Floor.FloorColor.YELLOW:
			Coins(guy.transform.position);
			QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.YELLOW);
			break;
		
		case QUALANOR_Floor.FloorColor.GREEN:
			DropTime(guy.transform.position);
			QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.GREEN);
			break;
			
		case QUALANOR_Floor.FloorColor.BLUE:
			ChangeSpeedEffect(slowdownScale);
			QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.BLUE);
			break;
			
		case QUALANOR_Floor.FloorColor.PURPLE:
			QUALANOR_Stats.PurplePowerup();
			AddBomb(1);
			QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.PURPLE);
			break;
		}
	}
	
	private void Coins(Vector3 position)
	{
		GameObject newCoin = Instantiate(coin, position, Quaternion.identity) as GameObject;
		// Pickups are parented beside the manager, not under it.
		newCoin.transform.parent = transform.parent;
		QUALANOR_Stats.YellowPowerup();
	}
	
	private void DropTime(Vector3 position)
	{
		QUALANOR_Stats.GreenPowerup();
		GameObject newPickup = Instantiate(timePickup, position, Quaternion.identity) as GameObject;
		newPickup.transform.parent = transform.parent;
	}
	
	private void Rage()
	{
		// Rage refreshes to the full duration on every red tile. While it lasts, wrong kills by
		// the player score points in place of the penalty.
		rageTimer = rageDuration;
		rageFlame.gameObject.SetActive(true);
		rageFlame.Play();
		QUALANOR_UI.instance.ShowRageOverlay(true);
		GameManager.instance.audioUtility.FadeSwitchMusic(rageMusic, 0.75f);
		QUALANOR_Stats.RedPowerup();
	}
	
	private void Dashing()
	{
		dashTimer = dashDuration;
		thisGuy.DashingUnlimited = true;
		QUALANOR_UI.instance.DashShake(true);
		QUALANOR_Stats.OrangePowerup();
	}
	
	private void Yang()
	{
		// A repeat of the same colour does nothing, and only a first hit can complete the pair.
		if(!yang)
		{
			yang = true;
			
			if(yin && yang)
			{
				YinYang();
			}
		}
	}
	
	private void Yin()
	{
		if(!yin)
		{
			yin = true;
			
			if(yin && yang)
			{
				YinYang();
			}
		}
	}
	
	private void YinYang()
	{
		yin = yang = false;
		QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.YIN_YANG);
		
		thisGuy.ActivateClones();
		
		AudioSource.PlayClipAtPoint(QUALANOR_SoundBank.instance.yinYangGong, Vector3.zero);
		
		QUALANOR_Stats.YinYangPowerup();
	}

	private void YinYangEnd()
	{
	}
	
	/// <summary>
	/// A scale below 1 slows everyone, and its inverse undoes that. A second slowdown during an
	/// active one only refreshes the timer, so speeds are not scaled twice. Every call sets the
	/// timer, so callers that end the effect must zero it afterwards.
	/// </summary>
	private void ChangeSpeedEffect(float scale)
	{
		if(scale < 1 && slowdownTimer > 0)
		{
			QUALANOR_Stats.BluePowerup();
			slowdownTimer = slowdownDuration;
		}
		else
		{
			slowdownTimer = slowdownDuration;
			
			for(int i=0; i<otherGuys.Count; i++)
			{
				otherGuys[i].ChangeSpeed(scale);
			}
			
			if(scale < 1)
			{
				QUALANOR_UI.instance.ShowSlowdownOverlay(true);
				GameManager.instance.audioUtility.FadeSwitchMusic(slowmoMusic, 0.75f);
				QUALANOR_Stats.BluePowerup();
			}
			else
			{
				QUALANOR_UI.instance.ShowSlowdownOverlay(false);
				// On leaving slow motion, the music returns to the rage track if rage is still on,
				// and to the main loop otherwise.
				if(rageTimer > 0)
				{
					GameManager.instance.audioUtility.FadeSwitchMusic(slowmoMusic, rageMusic, 1);
				}
				else
				{
					GameManager.instance.audioUtility.FadeSwitchMusic(slowmoMusic, GameManager.instance.audio, 1);
				}
			}
		}
	}
	
	public static void AddPoints(int amount, bool multi)
	{	
		// No score is given after the player dies. The multiplier result is truncated, so 25 at
		// ×1.3 gives 32.
		if(!instance.thisGuy.Alive)
		{
			return;
		}
		
		if(multi)
		{

			amount = (int)(amount * instance.curMulti);
		}

		instance.baseScore += amount;

		GameObject newPoints = Factory.Instantiate(instance.pointsPopup, instance.thisGuy.transform.position, Quaternion.identity);
		newPoints.GetComponent<LayerLabel>().text = "+" + amount.ToString();
		newPoints.GetComponent<Billboard>().m_Camera = Camera.mainCamera;

		QUALANOR_UI.instance.SetScore(instance.baseScore, amount);
	}
	
	public void AddTime(float time)
	{
		if(!thisGuy.Alive)
		{
			return;
		}
		
		// Time is clamped to 0 through mode.maxTime. Negative changes also shake the bar.
		curTime = Mathf.Clamp(curTime + time, 0, mode.maxTime);
		QUALANOR_UI.instance.HighlightLifeBar(time > 0);
		
		if(time < 0)
		{
			QUALANOR_UI.instance.TimeBarShake();
		}
	}
	
	public void AddMulti(float multi)
	{
		// The multiplier never drops below 1 or rises above mode.maxMulti. bestMulti keeps the
		// peak.
		curMulti = Mathf.Clamp(curMulti + multi, 1, mode.maxMulti);
		QUALANOR_UI.instance.SetMulti(curMulti, multi);
		
		if(curMulti > bestMulti)
		{
			bestMulti = curMulti;
		}
	}
	
	public static void AddGuyLimit(int amount)
	{
		AddGuyLimit(amount, false);
	}
	
	/// <summary>
	/// Ordinary increases only apply while under maxGuysLimit and are clamped to it, so 18 + 5 with
	/// a cap of 20 gives 20. Level increases may go up to absoluteMaxGuysLimit.
	/// </summary>
	public static void AddGuyLimit(int amount, bool level)
	{
		if(!level && instance.curGuysLimit < instance.mode.maxGuysLimit)
		{
			instance.curGuysLimit = Mathf.Clamp(instance.curGuysLimit + amount, 0, instance.mode.maxGuysLimit);
		}
		else if(level)
		{
			instance.curGuysLimit = Mathf.Clamp(instance.curGuysLimit + amount, 0, instance.mode.absoluteMaxGuysLimit);
		}
	}
	
	public void AddBomb(int amount)
	{
		// Only the upper cap is enforced here. BombPressed checks for a bomb before taking one
		// away.
		curBombs += amount;
		
		if(curBombs > mode.maxBombs)
		{
			curBombs = mode.maxBombs;
		}
		
		QUALANOR_UI.instance.UpdateBomb(curBombs);
		
		if(amount > 0)
		{
			QUALANOR_UI.instance.BombScale();
			AudioSource.PlayClipAtPoint(QUALANOR_SoundBank.instance.getBomb, Vector3.zero);
		}
	}
	
	public int GetTimeBonus()
	{
		return Mathf.FloorToInt(gameTime) * timePointsBonus;
	}
	
	public int GetAccuracyBonus()
	{
		// Accuracy is floored to whole percent, so 0.873 with a bonus of 10 gives 870.
		return Mathf.FloorToInt(GetAccuracy() * 100) * accuracyBonus;
	}

	public int GetStreakBonus()
	{
		return bestStreak * streakBonus;
	}
	
	public float GetDashPowerupNorm()
	{
		return dashTimer / dashDuration;
	}
	
	public void RemoveGuy(QUALANOR_OtherGuy guy)
	{
		// Weights are recomputed from the instance's cache, because a slot in that pool has just
		// been freed.
		otherGuys.Remove(guy);
		UpdateSpawnWeight(guy.gameObject, false);
	}

	private float GetSpawnDelay()
	{
		// Free slots beyond minLerpSpawn move the delay from the maximum toward the minimum, and
		// Mathf.Lerp clamps the factor. With a limit of 10, 4 guys, and lerp bounds of 2 and 6,
		// the factor is 4/4 and the delay is minSpawnDelay. Non-imposter swarms divide the delay
		// further.
		int freeSlots = curGuysLimit - otherGuys.Count - mode.minLerpSpawn;

		if(freeSlots < 0)
		{
			freeSlots = 0;
		}

		float lerpRange = mode.maxLerpSpawn - mode.minLerpSpawn;

		float delay = Mathf.Lerp(mode.maxSpawnDelay, mode.minSpawnDelay, (float)freeSlots/lerpRange);

		if(curSwarm != QUALANOR_OtherGuy.GuyType.OTHER && curSwarm != QUALANOR_OtherGuy.GuyType.IMPOSTER)
		{
			delay /= mode.swarmSpawnSpeedMod;
		}
		
		return delay;
	}
	
	public bool InSlowdown()
	{
		return slowdownTimer > 0;
	}
	
	public bool InRage()
	{
		return rageTimer > 0;
	}

	//This class assumes imposter is a member of otherGuys

	private QUALANOR_OtherGuy.GuyType curSwarm = QUALANOR_OtherGuy.GuyType.OTHER;

	private float swarmTimer = 0;
	
	private void StartSwarm()
	{
		curSwarm = mode.CalcSwarmType();
		
		Debug.Log (curSwarm.ToString() + " swarm started");

		swarmTimer = mode.CalcSwarmDuration();

		// Each swarm comes from a new random point.
		swarmPoint.transform.position = randomPoint.GetRandomPoint();

		if(curSwarm == QUALANOR_OtherGuy.GuyType.IMPOSTER)
		{
			StartImposter();
		}
		else
		{
			UpdateSpawnWeight(curSwarm);
		}

		mode.StartSwarm();
	}

	public void EndSwarm()
	{
		Debug.Log (curSwarm.ToString() + " swarm ended");

		curSwarm = QUALANOR_OtherGuy.GuyType.OTHER;

		swarmTimer = mode.CalcSwarmDelay();
		
		mode.EndSwarm();
	}

	private void StartImposter()
	{
		// The imposter joins otherGuys, so it counts toward the guy limit and can be slowed,
		// picked over and removed like the rest.
		imposter.gameObject.SetActive(true);

		if(slowdownTimer > 0)
		{
			imposter.ChangeSpeed(slowdownScale);
		}

		QUALANOR_UI.ShowKnifeMessage(QUALANOR_UI.KnifeMessages.CHALLENGER_APPEARS);
		
		imposter.StartSpawn();

		otherGuys.Add(imposter);
	}

	//New toys
	
	public static void ExplodeThisGuy()
	{
		// Applies the same time change as a first wrong kill, without stacking.
		instance.AddTime(instance.mode.notThatGuyTime);
		QUALANOR_UI.ShakeUI();
	}
	
	private void RightPressed(bool press)
	{
		turnRight = press;
	}
	
	private void LeftPressed(bool press)
	{
		turnLeft = press;
	}
	
	private void BombPressed()
	{
		if(gameplayState == GameplayState.MAIN)
		{
			// Without a bomb or while on cooldown, the UI shows a cancel and nothing is used up.
			if(curBombs > 0 && bombCD.isCool())
			{
				thisGuy.Bomb();
				AddBomb(-1);
				
				bombCD.Activate();
			}
			else
			{
				QUALANOR_UI.instance.BombCancel();
			}
		}
	}
	
	public void DashPressed(Vector3 point, bool directHit)
	{
		if(gameplayState == GameplayState.MAIN)
		{
			if(thisGuy.dashCD.isCool())
			{	
				// A direct hit grants invulnerability before the dash, so the wrong guys passed
				// through on the way are spared.
				if(directHit)
				{
					thisGuy.SetInvuln();
				}
				
				thisGuy.Dash(point);
			}
			else
			{
				QUALANOR_UI.instance.DashCancel();
			}
		}
	}
}
