// Stand-in for Rain World (its Assembly-CSharp): only the types and members that the mod, the example and the tests touch.
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using Random = UnityEngine.Random;

public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly List<string> values = [];
    public readonly string value;
    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register && !values.Contains(value)) values.Add(value);
    }
    public void Unregister() => values.Remove(value);
    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => a?.value == b?.value;
    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => !(a == b);
}

public class RainWorld
{
    public void OnModsInit() { }
}

public static class ModManager
{
    public class Mod
    {
        public string id, path;
    }
    public static List<Mod> ActiveMods = [];
}

public class SlugcatStats
{
    public class Name(string value, bool register = false) : ExtEnum<Name>(value, register);

    public float runspeedFac = 1f, bodyWeightFac = 1f, generalVisibilityBonus, visualStealthInSneakMode = 0.5f, loudnessFac = 1f, lungsFac = 1f, poleClimbSpeedFac = 1f, corridorClimbSpeedFac = 1f;
    public int throwingSkill = 1;

    /// <summary>
    /// Every stat keeps its field initializer here whatever slugcat or malnourished is passed, so
    /// all campaigns start alike; the game's constructor sets the stats per slugcat and lowers them
    /// when malnourished.
    /// </summary>
    public SlugcatStats(Name slugcat, bool malnourished)
    {
    }
}

public class StoryGameSession(SlugcatStats.Name saveStateNumber)
{
    public SlugcatStats.Name saveStateNumber = saveStateNumber;
    /// <summary>
    /// A fixed 1 in this stub for every campaign, while the game's value depends on the campaign
    /// being played.
    /// </summary>
    public int slugPupMaxCount => 1;
}

public class AbstractRoom
{
    public List<AbstractCreature> creatures = [];
}

public class Room
{
    public AbstractRoom abstractRoom = new();
}

public class CreatureTemplate
{
    public bool wormGrassImmune;

    public CreatureTemplate() { }
    public CreatureTemplate(CreatureTemplate master) => wormGrassImmune = master.wormGrassImmune;
}

public class CreatureState
{
}

public class PlayerState : CreatureState
{
    public SlugcatStats.Name slugcatCharacter;
    public bool isPup;
    public float permanentDamageTracking;
}

public class AbstractCreature(CreatureTemplate creatureTemplate, CreatureState state)
{
    public struct Personality
    {
        public float sympathy, energy, bravery, nervous, aggression, dominance;
    }

    public CreatureTemplate creatureTemplate = creatureTemplate;
    public CreatureState state = state;
    public Personality personality;
    public AbstractRoom Room { get; set; }
    public Creature realizedCreature { get; set; }
}

public class BodyChunk
{
    public Vector2 pos, vel;
}

public class PhysicalObject
{
    public BodyChunk[] bodyChunks;
    public Room room;
    public virtual void Grabbed(Creature.Grasp grasp)
    {
    }
}

public class Creature : PhysicalObject
{
    public class Grasp(Creature grabber, PhysicalObject grabbed)
    {
        public Creature grabber = grabber;
        public PhysicalObject grabbed = grabbed;
    }

    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[2];
    public int stun;
    public bool dead;

    public Creature(AbstractCreature abstractCreature, int chunks, Room room)
    {
        this.abstractCreature = abstractCreature;
        bodyChunks = Enumerable.Range(0, chunks).Select(_ => new BodyChunk()).ToArray();
        abstractCreature.realizedCreature = this;
        this.room = room;
        abstractCreature.Room = room.abstractRoom;
        room.abstractRoom.creatures.Add(abstractCreature);
    }

    public BodyChunk mainBodyChunk => bodyChunks[0];
    public CreatureState State => abstractCreature.state;
    public bool Stunned => stun > 0;

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        grasps[graspUsed] = new Grasp(this, obj);
        obj.Grabbed(grasps[graspUsed]);
    }
}

public class Spear : PhysicalObject
{
}

public class Player : Creature
{
    public class NPCStats
    {
        public float Met, Bal, Size, Stealth, Wideness, S, L, EyeColor;
        public bool Dark;

        /// <summary>
        /// Only Size, Dark and EyeColor are drawn, from Unity's unseeded global Random, and the
        /// other stats stay 0; the game seeds these draws from the pup's ID so that a pup looks the
        /// same each time.
        /// </summary>
        public NPCStats(Player player)
        {
            Size = Random.value;
            Dark = Random.value < 0.1f;
            EyeColor = Mathf.Pow(Random.value, 2f);
        }
    }

    public SlugcatStats.Name SlugCatClass;
    public SlugcatStats slugcatStats;
    public NPCStats npcStats;
    public SlugNPCAI AI;
    public Player onBack;

    public Player(AbstractCreature abstractCreature, Room room) : base(abstractCreature, 2, room)
    {
        SlugCatClass = playerState.slugcatCharacter;
        slugcatStats = new SlugcatStats(SlugCatClass, false);
        if (playerState.isPup)
        {
            npcStats = new NPCStats(this);
            AI = new SlugNPCAI();
        }
    }

    public PlayerState playerState => State as PlayerState;

    public Color ShortCutColor() => new(1f, 1f, 1f);

    /// <summary>
    /// Only moves each body chunk by its velocity; the game's update also runs input, movement and
    /// animation.
    /// </summary>
    public virtual void Update(bool eu)
    {
        foreach (var chunk in bodyChunks)
            chunk.pos += chunk.vel;
    }

    public virtual void ThrowObject(int grasp, bool eu)
    {
        if (grasps[grasp]?.grabbed is Spear spear) ThrownSpear(spear);
        grasps[grasp] = null;
    }

    public virtual void ThrownSpear(Spear spear)
    {
    }
}

public class Fly : Creature
{
    public FlyAI AI;
    public int eaten;

    public Fly(AbstractCreature abstractCreature, Room room) : base(abstractCreature, 1, room) => AI = new FlyAI(this);

    public override void Grabbed(Grasp grasp) => base.Grabbed(grasp);
}

public class FlyAI(Fly fly)
{
    public class Behavior(string value, bool register = false) : ExtEnum<Behavior>(value, register)
    {
        public static readonly Behavior Idle = new(nameof(Idle), true), Flee = new(nameof(Flee), true), Chain = new(nameof(Chain), true);
    }

    public class TrackedThreat
    {
        public FlyAI owner;
        public AbstractCreature crit;
        public int ticksSinceSeen, ticksToForget = 200;
        public bool deleteMeNextFrame;

        public TrackedThreat(FlyAI owner, AbstractCreature crit)
        {
            this.owner = owner;
            this.crit = crit;
        }

        public void Update()
        {
            if (crit.Room == owner.room.abstractRoom && crit.realizedCreature != null && owner.VisualContact(crit.realizedCreature.mainBodyChunk.pos))
                ticksSinceSeen = 0;
            else if (++ticksSinceSeen > ticksToForget)
                deleteMeNextFrame = true;
        }
    }

    public Fly fly = fly;
    public Behavior behavior = Behavior.Idle;
    public List<TrackedThreat> threats = [];
    public int panicFlee;

    public Room room => fly.room;
    public Vector2 FlyPos => fly.mainBodyChunk.pos;
    public bool VisualContact(Vector2 pos) => Custom.DistLess(FlyPos, pos, 1000f);
    public void ChangeBehavior(Behavior newBehavior) => behavior = newBehavior;

    public void Update()
    {
        foreach (var crit in room.abstractRoom.creatures.ToList())
            if (crit != fly.abstractCreature) ConsiderOtherCreature(crit);
        foreach (var threat in threats) threat.Update();
        threats.RemoveAll(threat => threat.deleteMeNextFrame);
    }

    public void ConsiderOtherCreature(AbstractCreature crit)
    {
        if (crit.realizedCreature is not Fly && crit.realizedCreature != null && VisualContact(crit.realizedCreature.mainBodyChunk.pos) && !threats.Exists(t => t.crit == crit))
            threats.Add(new TrackedThreat(this, crit));
    }
}

public class Tracker
{
    public List<AbstractCreature> creatures = [];
    /// <summary>
    /// An already listed creature is just left as it is; the game's tracker also refreshes what it
    /// knows of a creature each time it is seen.
    /// </summary>
    public void SeeCreature(AbstractCreature creature)
    {
        if (!creatures.Contains(creature)) creatures.Add(creature);
    }
}

public class WormGrass
{
    public class WormGrassPatch
    {
        public class CreatureAndPull(Creature creature)
        {
            public Creature creature = creature;
            public float pull;
        }

        public void InteractWithCreature(CreatureAndPull creatureAndPull)
        {
            creatureAndPull.pull += 0.05f;
            creatureAndPull.creature.mainBodyChunk.vel.y -= creatureAndPull.pull;
        }
    }
}

public class FSprite
{
    public Color color = new(1f, 1f, 1f);
    public float scaleX = 1f;
}

public class RoomCamera(Color[,] levelTexture)
{
    public class SpriteLeaser
    {
        public FSprite[] sprites;
        public SpriteLeaser(PlayerGraphics obj, RoomCamera rCam) => obj.InitiateSprites(this, rCam);
    }

    public Color[,] levelTexture = levelTexture;
    public Vector2 pos;

    public Color PixelColorAtCoordinate(Vector2 coord)
    {
        var p = coord - pos;
        return levelTexture[Mathf.Clamp((int)p.x, 0, levelTexture.GetLength(0) - 1), Mathf.Clamp((int)p.y, 0, levelTexture.GetLength(1) - 1)];
    }
}

public class PlayerGraphics
{
    public class PlayerObjectLooker(PlayerGraphics owner)
    {
        public float HowInterestingIsThisObject(PhysicalObject obj) => obj is Creature ? 1f : 0.5f;
    }

    public Player player;
    public PlayerObjectLooker objectLooker;

    public PlayerGraphics(PhysicalObject ow)
    {
        player = ow as Player;
        objectLooker = new PlayerObjectLooker(this);
    }

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => sLeaser.sprites = Enumerable.Range(0, 12).Select(_ => new FSprite()).ToArray();

    /// <summary>
    /// Only resets each sprite's scaleX to 1; the game's method also places and rotates the
    /// player's sprites each frame.
    /// </summary>
    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        foreach (var sprite in sLeaser.sprites)
            sprite.scaleX = 1f;
    }

    public void Update()
    {
    }
}

namespace MoreSlugcats
{
    public class SlugNPCAI
    {
        public class BehaviorType(string value, bool register = false) : ExtEnum<BehaviorType>(value, register)
        {
            public static readonly BehaviorType Idle = new(nameof(Idle), true), Fleeing = new(nameof(Fleeing), true), Attacking = new(nameof(Attacking), true);
        }

        public ThreatTracker threatTracker = new();
        public BehaviorType behaviorType = BehaviorType.Idle;
    }
}

public class ThreatTracker
{
    public AbstractCreature mostThreateningCreature;
}

namespace RWCustom
{
    public static class Custom
    {
        public static bool DistLess(Vector2 a, Vector2 b, float dist) => Vector2.Distance(a, b) < dist;
    }
}

public class OptionInterface
{
    public class ConfigHolder
    {
        /// <summary>
        /// Gives a new setting holding the default every time; the game's Remix config keeps
        /// settings by key and loads saved values.
        /// </summary>
        public Configurable<T> Bind<T>(string key, T defaultValue) => new() { Value = defaultValue };
    }

    public ConfigHolder config = new();
    public Menu.Remix.MixedUI.OpTab[] Tabs;
    public virtual void Initialize() { }
}

public class Configurable<T>
{
    public T Value { get; set; }
}

public static class MachineConnector
{
    public static readonly Dictionary<string, OptionInterface> registeredInterfaces = [];
    public static bool SetRegisteredOI(string modID, OptionInterface oi)
    {
        registeredInterfaces[modID] = oi;
        return true;
    }
}

namespace Menu.Remix.MixedUI
{
    public class UIelement;

    public class OpTab(OptionInterface owner, string name = "")
    {
        public List<UIelement> items = [];
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class OpCheckBox(Configurable<bool> config, Vector2 pos) : UIelement
    {
        public Configurable<bool> cfgEntry = config;
    }

    public class OpLabel(float posX, float posY, string text = "TEXT") : UIelement;
}
