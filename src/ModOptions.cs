/*
 * Remix options for the mod: one checkbox setting, default true, bound in the constructor and
 * shown on a single tab that Initialize builds. RegisterOI hands the shared Instance to the game
 * under Plugin.MOD_ID.
 */
using Menu.Remix.MixedUI;

namespace stalker;

public class ModOptions : OptionInterface
{
    public static readonly ModOptions Instance = new();
    public static Configurable<bool> enableSlugpups;

    public ModOptions()
    {
        enableSlugpups = config.Bind("enableSlugpups", true);
    }

    public static void RegisterOI()
    {
        MachineConnector.SetRegisteredOI(Plugin.MOD_ID, Instance);
    }

    public override void Initialize()
    {
        base.Initialize();
        Tabs = new[] { new OpTab(this, "Options") };
        Tabs[0].AddItems(
            new OpCheckBox(enableSlugpups, new Vector2(10f, 520f)),
            new OpLabel(40f, 520f, "Two slugpups in the Stalker and Reaper campaigns"));
    }
}
