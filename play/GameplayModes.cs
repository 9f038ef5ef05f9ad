using UnityEngine;

/// <summary>
/// Sharpened's own numbers (job 19 of shared/JOBS.md). Its swarms come sooner and last longer
/// than classic's, and start on a single free place in the crowd: each swarm raises the guy
/// limit for its length, so its guys have room, while its score thresholds raise the limit
/// slowly. The rest (points levels, speed gains, swarm spawns) keeps the mode's own values.
/// </summary>
public static partial class Scenes
{
	static void SharpenedRules( QUALANOR_GameModeSuper super )
	{
		super.minSwarmDelay = 10;
		super.maxSwarmDelay = 20;
		super.minSwarmDuration = 10;
		super.maxSwarmDuration = 15;
		super.swarmThreshold = 1;
	}
}
