/*
 * Hooks worm grass's per-creature step: a player whose Stalker() data reports camouflaged returns
 * before orig, and other creatures get the game's handling. Init must run to add the hook.
 */
namespace stalker.Hooks;

public class WormGrassHooks
{
    public static void Init()
    {
        On.WormGrass.WormGrassPatch.InteractWithCreature += WormGrass_WormGrassPatch_InteractWithCreature;
    }

    public static void WormGrass_WormGrassPatch_InteractWithCreature(On.WormGrass.WormGrassPatch.orig_InteractWithCreature orig, WormGrass.WormGrassPatch self, WormGrass.WormGrassPatch.CreatureAndPull creatureAndPull)
    {
        // Worm grass leaves a camouflaged player alone.
        if (creatureAndPull.creature is Player Player && Player.Stalker().camouflaged)
        {
            return;
        }
        orig(self, creatureAndPull);
    }
}
