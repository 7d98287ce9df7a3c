/*
 * BepInEx entry point. OnEnable keeps the logger and adds two OnModsInit hooks. After the game's
 * own init, RainWorld_OnModsInit registers the slugcat names and, when that mod is active,
 * registers the stalker pup type with PupBase. It then sets up options and attaches every hook
 * class. IsInit stops this from repeating. The PupBase flag records successful registration and
 * gates the pup stat rolls in PlayerHooks.
 */
using BepInEx;
using stalker.Hooks;
using System.Security.Permissions;
using BepInEx.Logging;

#pragma warning disable CS0618

namespace stalker;

[BepInPlugin(MOD_ID, MOD_NAME, VERSION)]
internal class Plugin : BaseUnityPlugin
{
    public const string MOD_ID = "Lorbetro.stalker";
    public const string MOD_NAME = "The Stalker";
    public const string VERSION = "1.1.8";
    public const string AUTHORS = "Lorbetro";

    public static readonly bool LogOutPut = true;
    public static ManualLogSource? ModLogger;

    /// <summary>
    /// Camouflage defaults to C on keyboard and button 1 on joystick 2.
    /// </summary>
    public static PlayerKeybind Camouflage = PlayerKeybind.Register(
        "Lorbetro.stalker:Camouflage", 
        MOD_NAME, 
        "Camouflage", 
        KeyCode.C, 
        KeyCode.Joystick2Button1
        );

    public static bool PupBase = false;

    bool IsInit = false;
    public void OnEnable()
    {
        ModLogger = Logger;

        On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
        On.RainWorld.OnModsInit += RainWorld_OnModsInit;

        ModLogger.LogInfo("Initialized");
    }

    void LoadResources(RainWorld rainWorld)
    {
    }

    private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        orig(self);
        try
        {
            // IsInit is set only after every step succeeds, so a failure leaves it false.
            if (IsInit) return;
            StalkerNames.RegisterValues();

            if (ModManager.ActiveMods.Any(mod => mod.id == "Lorbetro.PupBase"))
            {
                PupBaseInit();
            }

            ModOptions.RegisterOI();

            FlyHooks.Init();
            PlayerGraphicsHooks.Init();
            PlayerHooks.Init();
            SlugcatStatsHooks.Init();
            StoryGameSessionHooks.Init();
            TrackerHooks.Init();
            WormGrassHooks.Init();

            IsInit = true;
        }
        catch (Exception ex)
        {
            
            Logger.LogError(ex);
            // The exception is logged and then rethrown, so the failure still reaches the game.
            throw;
        }
    }

    public static void PupBaseInit()
    {
        StalkerNames.RegisterValuesPupBase();
        // Spawn is raised to 1.2 in region LF and in the Stalker campaign, and lowered to 0.9 in
        // Reaper; the adult module uses the adult name.
        global::PupBase.PupManager.Register(new PupBase.PupType(MOD_NAME, StalkerNames.Stalkerpup, 50)
        {
            regionModifiers = new List<PupBase.PupType.RegionModifier> {
                new PupBase.PupType.RegionModifier("LF")
                {
                    spawnMultiplier = 1.2f
                }
            },
            campaignModifiers = new List<PupBase.PupType.CampaignModifier>()
            {
                new PupBase.PupType.CampaignModifier("Stalker")
                {
                    spawnMultiplier = 1.2f
                },
                new PupBase.PupType.CampaignModifier("Reaper")
                {
                    spawnMultiplier = 0.9f
                }
            },
            adultModule = new PupBase.PupType.AdultModule(StalkerNames.StalkerpupAdult, 10)
        });

        // Set only after registration returned, so PlayerHooks rerolls pup stats only when PupBase
        // accepted the type.
        PupBase = true;
    }

    public static bool CheckPupCompatibility(Player player)
    {
        try
        {
            // True only when the stalker pup type is registered and equals this player's pup type;
            // any exception is logged and counts as false.
            if (global::PupBase.PupManager.TryGetPupType(StalkerNames.Stalkerpup, out PupBase.PupType PUPType) && global::PupBase.PlayerStateExtension.PupType(player) == PUPType)
            {
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            ModLogger!.LogError(ex);
            return false;
        }
    }
}
