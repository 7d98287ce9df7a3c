/*
 * Attaches one PlayerEx to each Player through a ConditionalWeakTable. The entry is created on
 * first access and released along with the player. IsStalker tells whether the player is any of
 * the four stalker kinds. CamoAmountControlled turns camoInput and a grace period into the
 * camouflage target that PlayerGraphicsHooks eases toward. PlayerMovement sets climb and run speed
 * factors from the kind and camoInput.
 */
using System.Runtime.CompilerServices;
using static stalker.PlayerEx;

namespace stalker;

public static class PlayerExtension
{
    private static readonly ConditionalWeakTable<Player, PlayerEx> cwt = new();
    public static PlayerEx Stalker(this Player player) => cwt.GetValue(player, _ => new PlayerEx(player));
    public static bool IsStalker(this Player player) => Stalker(player).IsStalker || Stalker(player).IsReaper || Stalker(player).IsStalkerPup || Stalker(player).IsStalkerPupAdult;

    public static bool IsStalker(this Player player, out PlayerEx Stalker)
    {
        Stalker = player.Stalker();
        return Stalker.IsStalker || Stalker.IsReaper || Stalker.IsStalkerPup || Stalker.IsStalkerPupAdult;
    }

    /// <summary>
    /// Returns 0 when camoInput is off. Otherwise it returns 1 - clamp(gracePeriod - 10, 0,
    /// 100)/100: grace 10 or less gives 1, 60 gives 0.5, and 110 gives 0. Each call moves
    /// gracePeriod by one within 0..110.
    /// </summary>
    public static float CamoAmountControlled(this Player player)
    {
        if (!Stalker(player).camoInput)
        {
            Stalker(player).gracePeriod = Mathf.Clamp(Stalker(player).gracePeriod - 1, 0, 110);
            return 0;
        }
        // Riding on another player's back always lets the grace period drain.
        if (player.onBack != null)
        {
            Stalker(player).gracePeriod = Mathf.Clamp(Stalker(player).gracePeriod - 1, 0, 110);
        }
        else if (player.mainBodyChunk.vel.magnitude > 4.375 * player.slugcatStats.runspeedFac && (!Stalker(player).IsStalkerPup || Stalker(player).IsStalkerPupAdult))
        {
            Stalker(player).gracePeriod = Mathf.Clamp(Stalker(player).gracePeriod + 1, 0, 110);
        }
        else
        {
            Stalker(player).gracePeriod = Mathf.Clamp(Stalker(player).gracePeriod - 1, 0, 110);
        }
        return 1f - (Mathf.Clamp(Stalker(player).gracePeriod - 10f, 0f, 100f) / 100);
    }

    public static void PlayerMovement(this Player player)
    {
        // The first matching branch wins, so the pup check comes before the Stalker/adult and
        // Reaper branches.
        if (Stalker(player).IsStalkerPup)
        {
            if (Stalker(player).camoInput)
            {
                player.slugcatStats.corridorClimbSpeedFac = 0.7f;
                player.slugcatStats.poleClimbSpeedFac = 0.7f;
                player.slugcatStats.runspeedFac = 0.7f;

            }
            else
            {
                player.slugcatStats.corridorClimbSpeedFac = 0.8f;
                player.slugcatStats.poleClimbSpeedFac = 0.8f;
                player.slugcatStats.runspeedFac = 0.8f;
            }
        }
        else if (Stalker(player).IsStalker || Stalker(player).IsStalkerPupAdult)
        {
            if (Stalker(player).camoInput)
            {
                player.slugcatStats.corridorClimbSpeedFac = 0.75f;
                player.slugcatStats.poleClimbSpeedFac = 0.75f;
                player.slugcatStats.runspeedFac = 0.8f;

            }
            else
            {
                player.slugcatStats.corridorClimbSpeedFac = 1f;
                player.slugcatStats.poleClimbSpeedFac = 1f;
                player.slugcatStats.runspeedFac = 1f;
            }
        }
        else if (Stalker(player).IsReaper)
        {
            if (Stalker(player).camoInput)
            {
                player.slugcatStats.corridorClimbSpeedFac = 0.9f;
                player.slugcatStats.poleClimbSpeedFac = 0.9f;
                player.slugcatStats.runspeedFac = 1f;

            }
            else
            {
                player.slugcatStats.corridorClimbSpeedFac = 1.25f;
                player.slugcatStats.poleClimbSpeedFac = 1.25f;
                player.slugcatStats.runspeedFac = 1.25f;
            }
        }
    }
}
