/*
 * Holds the tuning values for a game mode (time, multiplier, guy limits, spawn and swarm timing,
 * bombs) and defines virtual hooks for swarm delay, swarm type and duration, kills, spawns and
 * boss kills. The base hooks return zero delay or type OTHER, or do nothing, so subclasses supply
 * the behaviour. The only state is curLevel, which subclasses advance and which is read through
 * CurLevel.
 */
using UnityEngine;

public class QUALANOR_GameMode : MonoBehaviour
{
    /// <summary>
    /// Describes the type of game being played.
    /// </summary>
    public enum GameType
    {
        CLASSIC,
        SUPER,
        OTHER
    }

    /// <summary>
    /// Level counter, read-only to outside code through CurLevel; only subclasses change it.
    /// </summary>
    protected int curLevel = 0;

    public string modeName = "CLASSIC";
    public string statsPrefix = string.Empty;

    public float startTime = 60;

    public float startMulti = 1.0f;

    public float maxSpeed;
    public float maxTurn;
    public float maxTurnAccel;

    public int startGuysLimit = 10;

    public float maxMulti = 100.0f;
    public float maxTime = 10000.0f;
    public int maxGuysLimit = 50;
    public int absoluteMaxGuysLimit = 100;

    public float thatGuyMulti = 0.1f;
    public float notThatGuyMulti = -1.0f;
    public float thatGuyTime = 10.0f;
    public float notThatGuyTime = -5.0f;
    public int thatGuyLimit = 2;
    public int levelGuyLimit = 10;

    public float thatGuySpeedBoost = 0.85f;
    public float thatGuyTurnBoost = 5;

    public float multiDecayDelay = 2.0f;
    public float multiDecayAmount;
    public float multiDecayInterval = 1.0f;

    public float maxSpawnDelay = 2.0f;
    public float minSpawnDelay = 0.5f;
    public int maxLerpSpawn = 10;
    public int minLerpSpawn = 2;
    public float minThatGuyDistance = 15;

    public float minSwarmDelay;
    public float maxSwarmDelay;
    public float minSwarmDuration;
    public float maxSwarmDuration;
    public float swarmLevelMod = 0.8f;
    public float swarmSpawnSpeedMod = 2.0f;
    public int swarmThreshold;

    public float notThatGuyDecay = 0.8f;
    public float notThatGuyDuration = 1.0f;

    public int startingBombs = 3;
    public int maxBombs = 9;


    public int CurLevel
    {
        get
        {
            return curLevel;
        }
    }

    public virtual GameType Type
    {
        get
        {
            return GameType.OTHER;
        }
    }

    /// <summary>
    /// The base delay is zero; Classic and Super override it with a random roll between
    /// minSwarmDelay and maxSwarmDelay.
    /// </summary>
    public virtual float CalcSwarmDelay()
    {
        return 0.0f;
    }

    /// <summary>
    /// The float overload of Random.Range returns a value between the two bounds, both included.
    /// </summary>
    public float CalcSwarmDuration()
    {
        return Random.Range(minSwarmDuration, maxSwarmDuration);
    }

    /// <summary>
    /// Swarms count as enabled when either duration bound is positive, so leaving both at their
    /// default of zero turns swarms off.
    /// </summary>
    public bool SwarmsEnabled()
    {
        return minSwarmDuration > 0.0f || maxSwarmDuration > 0.0f;
    }

    /// <summary>
    /// OTHER is the fallback; the subclasses treat it as a placeholder to be replaced by a concrete
    /// type.
    /// </summary>
    public virtual QUALANOR_OtherGuy.GuyType CalcSwarmType()
    {
        return QUALANOR_OtherGuy.GuyType.OTHER;
    }

    public virtual void KnifedAGuy(QUALANOR_OtherGuy guy, QUALANOR_GameplayManager.CauseOfDeath cause)
    {

    }

    public virtual void StartSwarm()
    {

    }

    public virtual void EndSwarm()
    {

    }

    public virtual void GuySpawned(QUALANOR_OtherGuy guy)
    {

    }

    public virtual void BossKilled()
    {

    }
}
