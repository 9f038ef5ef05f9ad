/*
 * Super mode cycles swarmOrder, where OTHER and SPECIAL entries are filled at random from
 * normalTypes and specialTypes. Start records the player's starting speed and turn values. Each
 * kill of that guy raises the guy limit at score milestones, adds speed, sets turn values in
 * proportion to speed progress, and picks the next speed boost from thresholds. Swarms temporarily
 * raise the guy limit and end early after swarmMaxSpawns matching spawns. Boss kills raise both
 * the level and that spawn cap.
 */
using UnityEngine;

public class QUALANOR_GameModeSuper : QUALANOR_GameMode
{
    QUALANOR_OtherGuy.GuyType curSwarmType = QUALANOR_OtherGuy.GuyType.SAD;

    /// <summary>
    /// Score at which the next guy-limit raise happens; it starts at startPointsLevel and grows by
    /// pointsLevel after each raise.
    /// </summary>
    private int curPointsLevel = 0;

    public int startPointsLevel = 1000;
    public int pointsLevel = 6000;
    public int levelCycle;
    public float levelScale = 2.0f;
    public float levelMulti = 1.0f;

    public float[] speedThresholds;
    public float[] speedGains;

    public int swarmLimitIncrease = 10;
    public int swarmMaxSpawns = 15;
    public int swarmMaxSpawnsLevel = 5;
    public float thatGuySwarmMod = -1.0f;
    private int swarmSpawns = 0;
    private int swarmIndex = 0;

    public QUALANOR_OtherGuy.GuyType[] swarmOrder;

    public QUALANOR_OtherGuy.GuyType[] normalTypes;
    public QUALANOR_OtherGuy.GuyType[] specialTypes;
    public QUALANOR_OtherGuy.GuyType[] bossTypes;

    private float thisGuyStartSpeed;
    private float thisGuyStartRotation;
    private float thisGuyStartRotationAccel;
    private float speedRange;
    private float maxSpeedScale;

    public override GameType Type
    {
        get
        {
            return GameType.SUPER;
        }
    }
    /// <summary>
    /// Reads ThisGuy, so the player must already exist when this runs; speedRange is measured from
    /// the player's speed at that moment.
    /// </summary>
    void Start()
    {
        curPointsLevel = startPointsLevel;

        thisGuyStartSpeed = QUALANOR_GameplayManager.ThisGuy.maxSpeed;
        speedRange = maxSpeed - thisGuyStartSpeed;

        // Stored but never read.
        maxSpeedScale = maxSpeed / thisGuyStartSpeed;

        thisGuyStartRotation = QUALANOR_GameplayManager.ThisGuy.maxRotation;
        thisGuyStartRotationAccel = QUALANOR_GameplayManager.ThisGuy.rotationAccelRate;

        curSwarmType = normalTypes[0];
    }

    public override float CalcSwarmDelay()
    {
        return Random.Range(minSwarmDelay, maxSwarmDelay);
    }

    public override QUALANOR_OtherGuy.GuyType CalcSwarmType()
    {
        // Unlike Classic, wrapping leaves curLevel alone; in this mode the level rises only
        // through BossKilled.
        if (swarmIndex >= swarmOrder.Length)
        {
            swarmIndex = 0;
        }

        curSwarmType = swarmOrder[swarmIndex];
        swarmIndex++;

        if (curSwarmType == QUALANOR_OtherGuy.GuyType.OTHER)
        {
            // The int overload of Random.Range excludes its upper bound, so every element can be
            // picked; both arrays must be non-empty.
            return normalTypes[Random.Range(0, normalTypes.Length)];
        }
        else if (curSwarmType == QUALANOR_OtherGuy.GuyType.SPECIAL)
        {
            return specialTypes[Random.Range(0, specialTypes.Length)];
        }

        return curSwarmType;
    }

    public override void KnifedAGuy(QUALANOR_OtherGuy guy, QUALANOR_GameplayManager.CauseOfDeath cause)
    {
        if (guy.IsThatGuy)
        {
            // A loop rather than a single check, so one big score jump grants several raises:
            // start 1000, step 6000, score 14000 passes 1000, 7000 and 13000, giving three raises
            // and leaving curPointsLevel at 19000.
            while (QUALANOR_GameplayManager.instance.baseScore > curPointsLevel )
            {
                QUALANOR_GameplayManager.AddGuyLimit(thatGuyLimit);
                curPointsLevel += pointsLevel;
            }

            QUALANOR_GameplayManager.ThisGuy.AddSpeed(thatGuySpeedBoost, maxSpeed);

            // Fraction of the way from the starting speed to maxSpeed; Mathf.Lerp clamps it to
            // 0..1. Example: start 10, max 20, current 15 gives 0.5, so the turn values land
            // halfway between their start and maximum.
            float speedRatio = (QUALANOR_GameplayManager.ThisGuy.maxSpeed - thisGuyStartSpeed) / speedRange;

            QUALANOR_GameplayManager.ThisGuy.maxRotation = Mathf.Lerp(thisGuyStartRotation, maxTurn, speedRatio);
            QUALANOR_GameplayManager.ThisGuy.rotationAccelRate = Mathf.Lerp(thisGuyStartRotationAccel, maxTurnAccel, speedRatio);

            // Every threshold is checked and the last one met wins, so with ascending thresholds
            // the boost for the highest reached speed applies from the next kill on. speedGains
            // needs at least as many entries as speedThresholds.
            for (int index = 0; index < speedThresholds.Length; index++)
            {
                if (QUALANOR_GameplayManager.ThisGuy.maxSpeed >= speedThresholds[index])
                {
                    thatGuySpeedBoost = speedGains[index];
                }
            }

            if ( QUALANOR_GameplayManager.CurSwarm == QUALANOR_OtherGuy.GuyType.OTHER )
            {
                // Adds thatGuySwarmMod, which defaults to -1, to SwarmTimer.
                QUALANOR_GameplayManager.SwarmTimer += thatGuySwarmMod;
            }
        }
    }

    public override void StartSwarm()
    {
        // EndSwarm subtracts the same amount, so start and end calls must pair for the limit to
        // return to its value. The spawn count restarts for each swarm.
        QUALANOR_GameplayManager.AddGuyLimit(swarmLimitIncrease, true);
        swarmSpawns = 0;
    }

    public override void EndSwarm()
    {
        QUALANOR_GameplayManager.AddGuyLimit(-swarmLimitIncrease, true);
    }

    public override void GuySpawned(QUALANOR_OtherGuy guy)
    {
        // Only spawns that match the current swarm type count toward the cap.
        if ( guy.GetGuyType() == QUALANOR_GameplayManager.CurSwarm)
        {
            swarmSpawns++;

            if ( swarmSpawns >= swarmMaxSpawns )
            {
                QUALANOR_GameplayManager.instance.EndSwarm();
            }
        }
    }

    public override void BossKilled()
    {
        curLevel++;
        // With the defaults the cap goes 15, 20, 25 as bosses are killed.
        swarmMaxSpawns += swarmMaxSpawnsLevel;
    }
}
