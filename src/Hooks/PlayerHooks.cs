/*
 * Drives the camouflage state of stalker-type players each frame and rolls stalker pup stats. For
 * Stalker and Reaper, the camouflage key toggles camoInput and movement speeds follow it. Pups
 * switch camouflage on while threatened, fleeing, attacking, or riding on the back of a player
 * with camoInput on. camoColorAmount lowers the visibility bonus toward -1; reaching -1 sets
 * camouflaged, which the fly and graphics hooks read. Throwing adds to the grace period that
 * CamoAmountControlled uses. The NPCStats IL edit rerolls appearance and personality for
 * stalker-type pups.
 */
using Mono.Cecil.Cil;
using MonoMod.Cil;

namespace stalker.Hooks;

public class PlayerHooks
{
    public static void Init()
    {
        On.Player.Update += Player_Update;
        On.Player.ThrowObject += Player_ThrowObject;
        On.Player.ThrownSpear += Player_ThrownSpear;
        IL.Player.NPCStats.ctor += Player_NPCStats_ctorIL;
    }
    public static void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
    {
        orig(self, eu);
        if (!self.IsStalker(out PlayerEx Stalker))
            return;

        if (Stalker.IsStalker || Stalker.IsReaper)
        {
            // Both branches check JustPressed, so each press flips camoInput exactly once.
            if (ImprovedInput.CustomInputExt.JustPressed(self, Plugin.Camouflage) && !Stalker.camoInput)
            {
                Stalker.camoInput = true;
            }
            else if (ImprovedInput.CustomInputExt.JustPressed(self, Plugin.Camouflage) && Stalker.camoInput)
            {
                Stalker.camoInput = false;
            }
            self.PlayerMovement();
        }

        if (Stalker.IsStalkerPup || Stalker.IsStalkerPupAdult)
        {
            // && binds tighter than ||, so this reads: (AI present and threatened, fleeing or
            // attacking) or riding on a back whose player has camoInput on.
            if (self.AI != null && (self.AI.threatTracker.mostThreateningCreature != null || self.AI.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.Fleeing
                 || self.AI.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.Attacking)
                 || self.onBack != null && self.onBack.Stalker().camoInput)
            {
                Stalker.camoInput = true;
            }
            else
            {
                Stalker.camoInput = false;
            }
        }

        // Lerp clamps its t to 1, so visibility reaches -1 once camoColorAmount is about 0.91
        // (1/1.1). At 0 it is the PlayerEx bonus minus 0.1.
        self.slugcatStats.generalVisibilityBonus = Mathf.Lerp(Stalker.generalVisibilityBonus - 0.1f, -1f, Stalker.camoColorAmount * 1.1f);
        self.Stalker().camouflaged = self.slugcatStats.generalVisibilityBonus <= -1;
        // The creature template is shared by all players, so the flag goes on this player's own
        // copy of it.
        if (self.abstractCreature.creatureTemplate.wormGrassImmune != self.Stalker().camouflaged)
            self.abstractCreature.creatureTemplate = new(self.abstractCreature.creatureTemplate) { wormGrassImmune = self.Stalker().camouflaged };
    }

    public static void Player_ThrowObject(On.Player.orig_ThrowObject orig, Player self, int grasp, bool eu)
    {
        orig(self, grasp, eu);
        if (!self.IsStalker(out PlayerEx Stalker))
            return;

        // Each throw adds 55; CamoAmountControlled clamps gracePeriod to 110, and values above 10
        // lower the camouflage target.
        Stalker.gracePeriod += 55;
    }

    public static void Player_ThrownSpear(On.Player.orig_ThrownSpear orig, Player self, Spear spear)
    {
        orig(self, spear);
        if (!self.IsStalker(out PlayerEx Stalker))
            return;

        Stalker.gracePeriod += 55;
    }

    public static void Player_NPCStats_ctorIL(ILContext il)
    {
        ILCursor ilcursor = new(il);

        // The traits are inserted after the EyeColor store, so the stealth-based EyeColor is the
        // one that stays.
        if (ilcursor.TryGotoNext(
            MoveType.After,
            x => x.MatchStfld<Player.NPCStats>("EyeColor"))
        )
        {
            ilcursor.MoveAfterLabels();
            // Argument 0 is the stats object being built and argument 1 the player handed to the
            // constructor, matching the delegate's parameters.
            ilcursor.Emit(OpCodes.Ldarg_0);
            ilcursor.Emit(OpCodes.Ldarg_1);
            ilcursor.EmitDelegate((Player.NPCStats self, Player player) =>
            {
                // The reroll happens only when PupBase registration succeeded and this pup is the
                // stalker pup type; other NPCs keep the values set before this point.
                if (Plugin.PupBase && Plugin.CheckPupCompatibility(player))
                {
                    // Exponents below 1 push a roll toward 1 and those above 1 toward 0; for
                    // Stealth, a roll of 0.5 becomes about 0.81.
                    self.Bal = Mathf.Pow(Random.Range(0f, 1f), 0.8f);
                    self.Met = Mathf.Pow(Random.Range(0f, 1f), 2f);
                    self.Stealth = Mathf.Pow(Random.Range(0f, 1f), 0.3f);
                    self.Wideness = Mathf.Pow(Random.Range(0f, 1f), 2f);
                    self.S = Mathf.Pow(Random.Range(0.5f, 1f), 0.5f + self.Stealth);
                    self.Dark = true;
                    self.L = Mathf.Pow(Random.Range(0.8f, 1f), 1.5f + self.Stealth);
                    self.EyeColor = Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 2f - self.Stealth * 1.25f); // More stealthy, darker colour

                    var abstractCreaturePersonality = player.abstractCreature.personality;

                    abstractCreaturePersonality.nervous = Mathf.Clamp01(Mathf.Pow(abstractCreaturePersonality.nervous + Random.Range(0f, 0.3f), 0.4f + 0.15f * self.Size + 0.15f * self.L + 0.1f * self.Stealth)); // More leg size, brain size = More nervous; More stealthy = More nervous

                    abstractCreaturePersonality.sympathy = Mathf.Clamp01(Mathf.Pow(abstractCreaturePersonality.sympathy + Random.Range(0f, 0.2f), 0.5f + 0.15f * self.Size + 0.15f * self.Met)); // More body size, more meat = More sympathy

                    abstractCreaturePersonality.aggression = Mathf.Clamp01(Mathf.Pow(abstractCreaturePersonality.aggression - Random.Range(0f, 0.15f), 1.35f + 0.15f * (1f - self.Size) + 0.1f * (1f - self.Met) + 0.15f * self.Stealth)); // Less body size, less meat = More agressive; More stealthy = More agression
                    // Subtracting up to 0.15 can make the base negative, and Pow of a negative
                    // base with a fractional exponent gives NaN, so NaN becomes a tiny positive
                    // value.
                    if (float.IsNaN(abstractCreaturePersonality.aggression)) abstractCreaturePersonality.aggression = 1E-08f;

                    // Dominance blends a random value with the mean of energy, bravery and
                    // aggression; the weight Random^0.25 leans toward the mean.
                    abstractCreaturePersonality.dominance = Mathf.Lerp(Random.value, (abstractCreaturePersonality.energy + abstractCreaturePersonality.bravery + abstractCreaturePersonality.aggression) / 3f, Mathf.Pow(Random.value, 0.25f));
                    player.abstractCreature.personality = abstractCreaturePersonality;
                }
            });
        }
    }
}
