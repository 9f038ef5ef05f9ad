/*
 * Classic mode steps through swarmTypes in order and raises curLevel each time the list wraps,
 * which shrinks later swarm delays geometrically. An OTHER entry is swapped for a randomly chosen
 * eligible entry from the same list. Killing that guy raises the player's speed, turn rate and the
 * guy limit, and kills during an OTHER swarm shift the swarm timer.
 */
using UnityEngine;

public class QUALANOR_GameModeClassic : QUALANOR_GameMode
{
    QUALANOR_OtherGuy.GuyType curSwarmType = QUALANOR_OtherGuy.GuyType.SAD;

    public float thatGuySwarmMod = 0.0f;

    /// <summary>
    /// Must hold at least one entry, since Start reads element 0.
    /// </summary>
    public QUALANOR_OtherGuy.GuyType[] swarmTypes;

    int swarmIndex = 0;

    public override GameType Type
    {
        get
        {
            return GameType.CLASSIC;
        }
    }

    void Start()
    {
        // Sets the starting swarm type from the first configured entry.
        curSwarmType = swarmTypes[0];
    }

    public override float CalcSwarmDelay()
    {
        // Every level scales the delay by swarmLevelMod. At 0.8 and curLevel 3 the factor is
        // 0.8^3 = 0.512, so a 10 s roll becomes about 5.1 s.
        return Random.Range(minSwarmDelay, maxSwarmDelay) * Mathf.Pow(swarmLevelMod, curLevel);
    }

    public override QUALANOR_OtherGuy.GuyType CalcSwarmType()
    {
        // The index moves forward after a type is picked, so the wrap happens on the following
        // call: with three types, calls 1 to 3 return entries 0 to 2, and call 4 raises curLevel
        // to 1 and returns entry 0.
        if (swarmIndex >= swarmTypes.Length)
        {
            curLevel++;
            swarmIndex = 0;
        }

        curSwarmType = swarmTypes[swarmIndex];

        if (curSwarmType == QUALANOR_OtherGuy.GuyType.OTHER)
        {
            swarmIndex++;
            // Starting from a random index, the loop steps forward with wraparound and counts only
            // entries that are neither OTHER nor IMPOSTER, stopping on the count-th one. The int
            // overload excludes its upper bound, so count is 1 to Length-1. Example: [SAD, OTHER,
            // IMPOSTER], start 0, count 1 skips 1 and 2 and returns SAD at 0.
            int index = Random.Range(0, swarmTypes.Length);
            int count = Random.Range(1, swarmTypes.Length);

            int i = 0;
            while (i < count)
            {
                index++;
                if (index >= swarmTypes.Length)
                {
                    index = 0;
                }

                if (swarmTypes[index] != QUALANOR_OtherGuy.GuyType.OTHER && swarmTypes[index] != QUALANOR_OtherGuy.GuyType.IMPOSTER)
                {
                    i++;
                }
            }


            return swarmTypes[index];
        }
        else
        {
            swarmIndex++;
            return curSwarmType;
        }
    }

    public override void KnifedAGuy(QUALANOR_OtherGuy guy, QUALANOR_GameplayManager.CauseOfDeath cause)
    {
        // thatGuySwarmMod defaults to 0, so this changes nothing unless the field is set.
        if (QUALANOR_GameplayManager.CurSwarm == QUALANOR_OtherGuy.GuyType.OTHER)
        {
            QUALANOR_GameplayManager.SwarmTimer += thatGuySwarmMod;
        }

        if (guy.IsThatGuy)
        {
            QUALANOR_GameplayManager.ThisGuy.AddSpeed(thatGuySpeedBoost, maxSpeed);
            QUALANOR_GameplayManager.ThisGuy.AddTurnSpeed(thatGuyTurnBoost, maxTurn, maxTurnAccel);

            QUALANOR_GameplayManager.AddGuyLimit(thatGuyLimit);
        }
    }
}
