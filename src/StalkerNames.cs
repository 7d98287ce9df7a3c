/*
 * Holds the extensible slugcat names. Stalker and Reaper are registered at startup, and the pup
 * names only once PupBase is found, so they stay null otherwise. UnregisterValues clears only the
 * pup names.
 */
namespace stalker;

public class StalkerNames
{
    public static SlugcatStats.Name Stalker;
    public static SlugcatStats.Name Reaper;
    public static SlugcatStats.Name Stalkerpup;
    public static SlugcatStats.Name StalkerpupAdult;

    public static void RegisterValues()
    {
        Stalker = new SlugcatStats.Name(nameof(Stalker), false);
        Reaper = new SlugcatStats.Name(nameof(Reaper), false);
    }

    public static void RegisterValuesPupBase()
    {
        Stalkerpup = new SlugcatStats.Name(nameof(Stalkerpup), true);
        StalkerpupAdult = new SlugcatStats.Name(nameof(StalkerpupAdult), true);
    }

    public static void UnregisterValues()
    {
        Stalkerpup?.Unregister(); Stalkerpup = null;
        StalkerpupAdult?.Unregister(); StalkerpupAdult = null;
    }
}
