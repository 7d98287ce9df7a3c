/*
 * Makes flies react more strongly to danger and ignore a camouflaged stalker player. A fly is
 * grabbed, or sees a dead and eaten fly within 600 units. In either case it tracks that creature
 * as a threat. Unless the fly is chained, it also switches to fleeing, with extra panic that grows
 * as the threat gets closer. Threats that are flies are remembered for 1000 ticks. A camouflaged
 * player is skipped before the game considers it, and the IL edit makes such a player count as
 * unseen while its threat entry updates.
 */
using MonoMod.Cil;
using Mono.Cecil.Cil;

namespace stalker.Hooks;
public class FlyHooks
{
    public static void Init()
    {
        On.Fly.Grabbed += Fly_Grabbed;
        On.FlyAI.ConsiderOtherCreature += FlyAI_ConsiderOtherCreature;
        On.FlyAI.TrackedThreat.ctor += FlyAI_TrackedThreat_ctor;
        IL.FlyAI.TrackedThreat.Update += FlyAI_TrackedThreat_UpdateIL;
    }

    public static void Fly_Grabbed(On.Fly.orig_Grabbed orig, Fly self, Creature.Grasp grasp)
    {
        orig(self, grasp);
        // The grabber is added as a threat after orig has run, so the fly keeps tracking whatever
        // holds it.
        self.AI.threats.Add(new FlyAI.TrackedThreat(self.AI, grasp.grabber.abstractCreature));

        if (self.AI.behavior != FlyAI.Behavior.Chain)
        {
            self.AI.ChangeBehavior(FlyAI.Behavior.Flee);
            // The added panic is 600 minus the distance to one random body chunk of the grabber; a
            // chunk 50 units away adds 550.
            self.AI.panicFlee += 600 - (int)UnityEngine.Vector2.Distance(self.AI.FlyPos, grasp.grabber.bodyChunks[
                    UnityEngine.Random.Range(0, grasp.grabber.bodyChunks.Length)].pos);
        }
    }

    public static void FlyAI_ConsiderOtherCreature(On.FlyAI.orig_ConsiderOtherCreature orig, FlyAI self, AbstractCreature crit)
    {
        // Returning before orig means the fly never considers a camouflaged player at all.
        if (crit.realizedCreature is Player Player && Player.Stalker().camouflaged)
        {
            return;
        }
        orig(self, crit);
        // A randomly chosen body chunk gives the position used by the distance and sight checks
        // below.
        BodyChunk bc = crit.realizedCreature.bodyChunks[UnityEngine.Random.Range(0, crit.realizedCreature.bodyChunks.Length)];

        // Only a dead fly with eaten above 0, within 600 units and in view, triggers the extra
        // flee; every other creature gets only orig's handling.
        if (Custom.DistLess(self.FlyPos, bc.pos, 600f) && self.VisualContact(bc.pos) &&
            (crit.realizedCreature is Fly fly && fly.dead && fly.eaten > 0))
        {
            self.threats.Add(new FlyAI.TrackedThreat(self, crit));
            if (self.behavior != FlyAI.Behavior.Chain)
            {
                self.ChangeBehavior(FlyAI.Behavior.Flee);
                self.panicFlee += 600 - (int)UnityEngine.Vector2.Distance(self.FlyPos, bc.pos);
            }
        }
    }

    public static void FlyAI_TrackedThreat_ctor(
    On.FlyAI.TrackedThreat.orig_ctor orig, FlyAI.TrackedThreat self, FlyAI owner, AbstractCreature crit)
    {
        orig(self, owner, crit);
        // Threats that are flies get 1000 ticks; every other creature keeps the count orig set.
        self.ticksToForget = crit.realizedCreature is Fly ? 1000 : self.ticksToForget;
    }

    public static void FlyAI_TrackedThreat_UpdateIL(ILContext il)
    {
        ILCursor ilcursor = new(il);
        ILLabel? notSeen = null;
        // The pattern is the room comparison branch, then a call on crit whose brfalse skips the
        // seen handling; notSeen captures that brfalse target so the new check can reuse it. If
        // the pattern is not found, nothing is injected.
        if (ilcursor.TryGotoNext(
            MoveType.AfterLabel,
            x => x.MatchBneUn(out _),
            x => x.MatchLdarg(0),
            x => x.MatchLdfld(typeof(FlyAI.TrackedThreat).GetField("crit")),
            x => x.MatchCallOrCallvirt(out _),
            x => x.MatchBrfalse(out notSeen))
        )
        {
            // The check goes right after the room comparison, where the stack is empty, and before
            // any labels there so existing jumps into this spot also reach it.
            ilcursor.Index++;
            ilcursor.MoveAfterLabels();

            ilcursor.Emit(OpCodes.Ldarg, 0);
            // Returns false for a camouflaged player, so the brfalse after it jumps to the same
            // place as the existing not-seen branch; any other creature falls through to the
            // existing code.
            ilcursor.EmitDelegate((FlyAI.TrackedThreat self) => {
                if (self.crit.realizedCreature is Player Player && Player.Stalker().camouflaged)
                {
                    return false;
                }
                return true;
            });
            ilcursor.Emit(OpCodes.Brfalse, notSeen);
        }
    }
}
