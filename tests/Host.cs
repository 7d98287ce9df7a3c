using BepInEx.Bootstrap;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace stalker.Tests;

/// <summary>Loads the mod once as the example does, with PupBase active, and drives the game as the host would.</summary>
static class Host
{
    public static readonly StringWriter Log = new();

    static Host()
    {
        ModManager.ActiveMods.Add(new() { id = Plugin.MOD_ID, path = Path.Combine(AppContext.BaseDirectory, "../../../../mod") });
        ModManager.ActiveMods.Add(new() { id = "Lorbetro.PupBase" });
        Console.SetOut(Log);
        Chainloader.LoadPlugins(typeof(Plugin).Assembly);
        Init();
    }

    public static void Init() => new RainWorld().OnModsInit();

    /// <summary>Players share one slugcat template, as in the game.</summary>
    static readonly CreatureTemplate slugcat = new();

    public static Player NewPlayer(SlugcatStats.Name name, bool pup = false, Room room = null) =>
        new(new AbstractCreature(slugcat, new PlayerState { slugcatCharacter = name, isPup = pup }), room ?? new Room());

    public static Fly NewFly(Room room) => new(new AbstractCreature(new CreatureTemplate(), new CreatureState()), room);

    public static void Frame(Player player, PlayerGraphics graphics = null, bool press = false)
    {
        Input.keysDown.Clear();
        if (press) Input.keysDown.Add(KeyCode.C);
        player.Update(false);
        graphics?.Update();
    }

    /// <summary>Presses the Camouflage key, then runs frames until the camo has faded in.</summary>
    public static PlayerGraphics Camouflage(Player player)
    {
        var graphics = new PlayerGraphics(player);
        Frame(player, graphics, true);
        for (int i = 0; i < 100; i++) Frame(player, graphics);
        return graphics;
    }
}
