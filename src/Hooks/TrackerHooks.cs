namespace stalker.Hooks;

public class TrackerHooks
{
    public static void Init()
    {
        On.Tracker.SeeCreature += Tracker_SeeCreature;
    }

    public static void Tracker_SeeCreature(On.Tracker.orig_SeeCreature orig, Tracker self, AbstractCreature creature)
    {
        // Creatures never see a camouflaged player, so it is neither tracked nor refreshed.
        if (creature.realizedCreature is Player Player && Player.Stalker().camouflaged)
        {
            return;
        }
        orig(self, creature);
    }
}
