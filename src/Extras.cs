namespace stalker;

public static class Extras
{
    /// <summary>
    /// Wraps a resource loader as an OnModsInit hook: orig runs first, then the loader once, and what it throws is logged.
    /// </summary>
    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        bool loaded = false;
        return (orig, self) =>
        {
            orig(self);
            try
            {
                if (loaded) return;
                loaded = true;
                loadResources(self);
            }
            catch (Exception ex)
            {
                Plugin.ModLogger?.LogError(ex);
            }
        };
    }
}
