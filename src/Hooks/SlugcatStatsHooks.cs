/*
 * After orig builds the defaults, sets fixed stats for the stalker pup and its adult form; any
 * other slugcat keeps what orig set. Both forms share visibility, sneak stealth, loudness,
 * throwing and climbing and running values. They differ in body weight (0.65 or 0.45 malnourished
 * for pups, 0.85 or 0.75 for adults) and lungs (0.8 versus 1).
 */
namespace stalker.Hooks;

public class SlugcatStatsHooks
{
    public static void Init()
    {
        On.SlugcatStats.ctor += SlugcatStats_ctor;
    }

    public static void SlugcatStats_ctor(On.SlugcatStats.orig_ctor orig, SlugcatStats self, SlugcatStats.Name slugcat, bool malnourished)
    {
        orig(self, slugcat, malnourished);

        if (slugcat == StalkerNames.Stalkerpup)
        {  
            self.bodyWeightFac = malnourished ? 0.45f : 0.65f;
            self.generalVisibilityBonus = -0.3f;
            self.visualStealthInSneakMode = 0.6f;
            self.loudnessFac = 0.5f;
            self.lungsFac = 0.8f;
            self.throwingSkill = 0;
            self.poleClimbSpeedFac = 0.75f;
            self.corridorClimbSpeedFac = 0.75f;
            self.runspeedFac = 0.8f;
            return;
        }

        if (slugcat == StalkerNames.StalkerpupAdult)
        {
            self.bodyWeightFac = malnourished ? 0.75f : 0.85f;
            self.generalVisibilityBonus = -0.3f;
            self.visualStealthInSneakMode = 0.6f;
            self.loudnessFac = 0.5f;
            self.lungsFac = 1f;
            self.throwingSkill = 0;
            self.poleClimbSpeedFac = 0.75f;
            self.corridorClimbSpeedFac = 0.75f;
            self.runspeedFac = 0.8f;
            return;
        }

    }
}
