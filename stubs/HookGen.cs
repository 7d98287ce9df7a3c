// Stand-in for HookGen's On.* and IL.* (generated from the game in the real toolchain): only the members the mod hooks.
using System.Reflection;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using static MonoMod.RuntimeDetour.HookGen.HookEndpointManager;

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        static readonly Dictionary<(MethodBase, Delegate), IDisposable> hooks = [];
        public static void Add(MethodBase method, Delegate hookDelegate) => hooks[(method, hookDelegate)] = new Hook(method, hookDelegate);
        public static void Modify(MethodBase method, Delegate callback) => hooks[(method, callback)] = new ILHook(method, (ILContext.Manipulator)callback);
        public static void Remove(MethodBase method, Delegate hookDelegate)
        {
            if (hooks.Remove((method, hookDelegate), out var hook)) hook.Dispose();
        }
        public static void Unmodify(MethodBase method, Delegate callback) => Remove(method, callback);

        // The hooked member is named by the hook delegate's type, as HookGen names it: hook_Name.
        internal static void Add<T>(Delegate hook) => Add(Member<T>(hook.GetType().Name[5..]), hook);
        internal static void Remove<T>(Delegate hook) => Remove(Member<T>(hook.GetType().Name[5..]), hook);
        /// <summary>
        /// GetMethod by name sees only public methods and throws on overloads, and a ctor hook
        /// takes the first public constructor; generated HookGen events hold the exact method,
        /// private ones included.
        /// </summary>
        internal static MethodBase Member<T>(string name) => name == "ctor" ? typeof(T).GetConstructors()[0] : typeof(T).GetMethod(name);
    }
}

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit { add => Add<global::RainWorld>(value); remove => Remove<global::RainWorld>(value); }
    }

    public static class Fly
    {
        public delegate void orig_Grabbed(global::Fly self, Creature.Grasp grasp);
        public delegate void hook_Grabbed(orig_Grabbed orig, global::Fly self, Creature.Grasp grasp);
        public static event hook_Grabbed Grabbed { add => Add<global::Fly>(value); remove => Remove<global::Fly>(value); }
    }

    public static class FlyAI
    {
        public delegate void orig_ConsiderOtherCreature(global::FlyAI self, AbstractCreature crit);
        public delegate void hook_ConsiderOtherCreature(orig_ConsiderOtherCreature orig, global::FlyAI self, AbstractCreature crit);
        public static event hook_ConsiderOtherCreature ConsiderOtherCreature { add => Add<global::FlyAI>(value); remove => Remove<global::FlyAI>(value); }

        public static class TrackedThreat
        {
            public delegate void orig_ctor(global::FlyAI.TrackedThreat self, global::FlyAI owner, AbstractCreature crit);
            public delegate void hook_ctor(orig_ctor orig, global::FlyAI.TrackedThreat self, global::FlyAI owner, AbstractCreature crit);
            public static event hook_ctor ctor { add => Add<global::FlyAI.TrackedThreat>(value); remove => Remove<global::FlyAI.TrackedThreat>(value); }
        }
    }

    public static class PlayerGraphics
    {
        public delegate void orig_ctor(global::PlayerGraphics self, PhysicalObject ow);
        public delegate void hook_ctor(orig_ctor orig, global::PlayerGraphics self, PhysicalObject ow);
        public static event hook_ctor ctor { add => Add<global::PlayerGraphics>(value); remove => Remove<global::PlayerGraphics>(value); }

        public delegate void orig_DrawSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, UnityEngine.Vector2 camPos);
        public static event hook_DrawSprites DrawSprites { add => Add<global::PlayerGraphics>(value); remove => Remove<global::PlayerGraphics>(value); }

        public delegate void orig_Update(global::PlayerGraphics self);
        public delegate void hook_Update(orig_Update orig, global::PlayerGraphics self);
        public static event hook_Update Update { add => Add<global::PlayerGraphics>(value); remove => Remove<global::PlayerGraphics>(value); }

        public static class PlayerObjectLooker
        {
            public delegate float orig_HowInterestingIsThisObject(global::PlayerGraphics.PlayerObjectLooker self, PhysicalObject obj);
            public delegate float hook_HowInterestingIsThisObject(orig_HowInterestingIsThisObject orig, global::PlayerGraphics.PlayerObjectLooker self, PhysicalObject obj);
            public static event hook_HowInterestingIsThisObject HowInterestingIsThisObject { add => Add<global::PlayerGraphics.PlayerObjectLooker>(value); remove => Remove<global::PlayerGraphics.PlayerObjectLooker>(value); }
        }
    }

    public static class Player
    {
        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update { add => Add<global::Player>(value); remove => Remove<global::Player>(value); }

        public delegate void orig_ThrowObject(global::Player self, int grasp, bool eu);
        public delegate void hook_ThrowObject(orig_ThrowObject orig, global::Player self, int grasp, bool eu);
        public static event hook_ThrowObject ThrowObject { add => Add<global::Player>(value); remove => Remove<global::Player>(value); }

        public delegate void orig_ThrownSpear(global::Player self, Spear spear);
        public delegate void hook_ThrownSpear(orig_ThrownSpear orig, global::Player self, Spear spear);
        public static event hook_ThrownSpear ThrownSpear { add => Add<global::Player>(value); remove => Remove<global::Player>(value); }
    }

    public static class SlugcatStats
    {
        public delegate void orig_ctor(global::SlugcatStats self, global::SlugcatStats.Name slugcat, bool malnourished);
        public delegate void hook_ctor(orig_ctor orig, global::SlugcatStats self, global::SlugcatStats.Name slugcat, bool malnourished);
        public static event hook_ctor ctor { add => Add<global::SlugcatStats>(value); remove => Remove<global::SlugcatStats>(value); }
    }

    public static class Tracker
    {
        public delegate void orig_SeeCreature(global::Tracker self, AbstractCreature creature);
        public delegate void hook_SeeCreature(orig_SeeCreature orig, global::Tracker self, AbstractCreature creature);
        public static event hook_SeeCreature SeeCreature { add => Add<global::Tracker>(value); remove => Remove<global::Tracker>(value); }
    }

    public static class WormGrass
    {
        public static class WormGrassPatch
        {
            public delegate void orig_InteractWithCreature(global::WormGrass.WormGrassPatch self, global::WormGrass.WormGrassPatch.CreatureAndPull creatureAndPull);
            public delegate void hook_InteractWithCreature(orig_InteractWithCreature orig, global::WormGrass.WormGrassPatch self, global::WormGrass.WormGrassPatch.CreatureAndPull creatureAndPull);
            public static event hook_InteractWithCreature InteractWithCreature { add => Add<global::WormGrass.WormGrassPatch>(value); remove => Remove<global::WormGrass.WormGrassPatch>(value); }
        }
    }
}

namespace IL
{
    public static class FlyAI
    {
        public static class TrackedThreat
        {
            public static event ILContext.Manipulator Update { add => Modify(Member<global::FlyAI.TrackedThreat>("Update"), value); remove => Unmodify(Member<global::FlyAI.TrackedThreat>("Update"), value); }
        }
    }

    public static class Player
    {
        public static class NPCStats
        {
            public static event ILContext.Manipulator ctor { add => Modify(Member<global::Player.NPCStats>("ctor"), value); remove => Unmodify(Member<global::Player.NPCStats>("ctor"), value); }
        }
    }
}
