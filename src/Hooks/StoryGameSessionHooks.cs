/*
 * Hooks the slugPupMaxCount getter so Stalker and Reaper campaigns allow two slugpups while the
 * enableSlugpups option is on; otherwise the game's value is returned.
 */
using MonoMod.RuntimeDetour;
using System;
using System.Reflection;

namespace stalker.Hooks;

internal class StoryGameSessionHooks
{
    public static void Init()
    {
        new Hook(typeof(StoryGameSession).GetProperty("slugPupMaxCount").GetGetMethod(), StoryGameSession_slugPupMaxCount_get);
    }

    public static int StoryGameSession_slugPupMaxCount_get(Func<StoryGameSession, int> orig, StoryGameSession self) => (self.saveStateNumber == StalkerNames.Stalker || self.saveStateNumber == StalkerNames.Reaper) && ModOptions.enableSlugpups.Value ? 2 : orig(self);
}
