/*
 * Xunit tests that drive the stalker mod through Host and check its behaviour through the state
 * the game objects end up in. Each test builds its own players, flies, rooms and graphics, steps
 * them by hand with Host.Frame, Update or the AI calls, and then asserts on the results. Host.Log,
 * PupManager.pupTypes, Input.keysDown and ModOptions.enableSlugpups are static and shared by every
 * test. Host's assembly attribute turns off parallel runs so these shared values are not raced.
 */
using Menu.Remix.MixedUI;
using MoreSlugcats;
using PupBase;
using UnityEngine;
using Xunit;

namespace stalker.Tests;

public class StalkerTests
{
    /// <summary>
    /// A vanilla name, used as the control that must get none of the stalker effects.
    /// </summary>
    static readonly SlugcatStats.Name White = new("White");

    /// <summary>
    /// xUnit creates a new instance for every test, so OnModsInit runs again before each test, on
    /// top of the first run in Host's static constructor. Every expectation below therefore has to
    /// hold after repeated initialisation.
    /// </summary>
    public StalkerTests() => Host.Init();

    [Fact]
    public void Load_RegistersNamesOptionsAndHooksOnce()
    {
        // Host sends Console output to Host.Log, so this finds what the plugin printed while it
        // loaded.
        Assert.Contains("Initialized", Host.Log.ToString());
        Assert.IsType<ModOptions>(MachineConnector.registeredInterfaces[Plugin.MOD_ID]);
        var player = Host.NewPlayer(StalkerNames.Reaper);
        player.Grab(new Spear(), 0);
        player.ThrowObject(0, false);
        // A single spear throw by a Reaper is expected to leave exactly 110 grace frames.
        Assert.Equal(110, player.Stalker().gracePeriod);
    }

    [Fact]
    public void CamouflageKey_TogglesOnFreshPresses_OnlyForStalkerAndReaper()
    {
        var stalker = Host.NewPlayer(StalkerNames.Stalker);
        // The first frame presses the key and the second has none. Camo stays on afterwards, so a
        // held state does not need the key to stay down.
        Host.Frame(stalker, press: true);
        Host.Frame(stalker);
        Assert.Equal((true, 0.75f, 0.8f), (stalker.Stalker().camoInput, stalker.slugcatStats.poleClimbSpeedFac, stalker.slugcatStats.runspeedFac));
        Host.Frame(stalker, press: true);
        // A second fresh press turns camo off and puts runspeedFac back to 1.
        Assert.Equal((false, 1f), (stalker.Stalker().camoInput, stalker.slugcatStats.runspeedFac));

        var reaper = Host.NewPlayer(StalkerNames.Reaper);
        Host.Frame(reaper);
        // A Reaper that has not camouflaged is expected to get runspeedFac 1.25 from its first
        // update.
        Assert.Equal(1.25f, reaper.slugcatStats.runspeedFac);

        var white = Host.NewPlayer(White);
        Host.Camouflage(white);
        Assert.False(white.IsStalker() || white.Stalker().camoInput || white.Stalker().camouflaged);
    }

    [Fact]
    public void CamouflageLook_FadesTheBodyTowardThePictureUnderIt_AndNarrowsIt()
    {
        var player = Host.NewPlayer(StalkerNames.Stalker);
        // The second chunk is moved so the two body chunks sit over different pixels of the
        // two-pixel picture below.
        player.bodyChunks[1].pos = new Vector2(1f, 0f);
        var graphics = Host.Camouflage(player);
        // The array has dimensions [2,1], so the picture has two pixels: (0.2, 0.6, 0.2) and (0.4,
        // 0.2, 0.2).
        var rCam = new RoomCamera(new Color[,] { { new(0.2f, 0.6f, 0.2f) }, { new(0.4f, 0.2f, 0.2f) } });
        var sLeaser = new RoomCamera.SpriteLeaser(graphics, rCam);
        for (int i = 0; i < 100; i++)
        {
            Host.Frame(player, graphics);
            graphics.DrawSprites(sLeaser, rCam, 1f, rCam.pos);
        }
        // The expected values are the means of the two pixels: r = (0.2 + 0.4) / 2 = 0.3 and g =
        // (0.6 + 0.2) / 2 = 0.4.
        Assert.Equal(0.3f, sLeaser.sprites[0].color.r, 0.01f);
        Assert.Equal(0.4f, sLeaser.sprites[0].color.g, 0.01f);
        Assert.Equal(new Color(1f, 1f, 1f), sLeaser.sprites[9].color);
        // Three of the first four sprites are narrowed to 0.9, while sprite 2 keeps its full
        // width.
        Assert.Equal([0.9f, 0.9f, 1f, 0.9f], sLeaser.sprites.Take(4).Select(sprite => sprite.scaleX));
    }

    [Fact]
    public void Grace_FromFastMovement_LowersTheCamoTarget()
    {
        var player = Host.NewPlayer(StalkerNames.Stalker);
        Host.Frame(player, press: true);
        player.mainBodyChunk.vel = new Vector2(10f, 0f);
        // With speed 10 and 19 calls here plus the one in the assertion, the controlled amount is
        // expected to settle at 0.9 rather than 1.
        for (int i = 0; i < 19; i++) player.CamoAmountControlled();
        Assert.Equal(0.9f, player.CamoAmountControlled(), 0.001f);
    }

    [Fact]
    public void Death_SettlesTheCamo_AndDamageOrStunCausesGlitchFits()
    {
        var player = Host.NewPlayer(StalkerNames.Stalker);
        var graphics = Host.Camouflage(player);
        player.dead = true;
        // 600 graphics updates after death leave camoColorAmount at 0.3, not at 0 or 1.
        for (int i = 0; i < 600; i++) graphics.Update();
        Assert.Equal(0.3f, player.Stalker().camoColorAmount, 0.01f);

        // Builds a fresh stalker that is not camouflaged, sets its damage and stun, and runs up to
        // 3000 graphics updates. Any stops at the first update with a glitch fit; if none comes,
        // the result is false.
        bool Fits(float damage, int stun)
        {
            var graphics = new PlayerGraphics(Host.NewPlayer(StalkerNames.Stalker));
            graphics.player.playerState.permanentDamageTracking = damage;
            graphics.player.stun = stun;
            return Enumerable.Range(0, 3000).Any(_ => { graphics.Update(); return graphics.player.Stalker().camoGlitchFit > 0; });
        }
        // An unhurt, unstunned stalker has no fit in 3000 updates, while damage 0.5 or stun 100
        // each bring one on.
        Assert.Equal((false, true, true), (Fits(0f, 0), Fits(0.5f, 0), Fits(0f, 100)));
    }

    [Fact]
    public void Camouflage_HidesFromEyesTrackersWormGrassAndFlies()
    {
        var room = new Room();
        var stalker = Host.NewPlayer(StalkerNames.Stalker, room: room);
        var white = Host.NewPlayer(White, room: room);
        var graphics = Host.Camouflage(stalker);
        // Both players use Host's one shared template. The expected false for White therefore
        // checks that the stalker's worm-grass immunity does not carry over to another player
        // through that template.
        Assert.Equal((-1f, true, true, false), (stalker.slugcatStats.generalVisibilityBonus, stalker.Stalker().camouflaged, stalker.abstractCreature.creatureTemplate.wormGrassImmune, white.abstractCreature.creatureTemplate.wormGrassImmune));
        // White's looker finds the camouflaged stalker of no interest, while the stalker still
        // rates White fully.
        Assert.Equal((0f, 1f), (new PlayerGraphics(white).objectLooker.HowInterestingIsThisObject(stalker), graphics.objectLooker.HowInterestingIsThisObject(white)));

        var tracker = new Tracker();
        tracker.SeeCreature(stalker.abstractCreature);
        tracker.SeeCreature(white.abstractCreature);
        // Only White is kept by the tracker after both creatures are seen.
        Assert.Equal([white.abstractCreature], tracker.creatures);

        var patch = new WormGrass.WormGrassPatch();
        patch.InteractWithCreature(new(stalker));
        patch.InteractWithCreature(new(white));
        // The grass pulls White down by 0.05 and leaves the stalker's vertical velocity at 0.
        Assert.Equal((0f, -0.05f), (stalker.mainBodyChunk.vel.y, white.mainBodyChunk.vel.y));

        var fly = Host.NewFly(room);
        fly.AI.Update();
        // The fly counts only White as a threat.
        Assert.Equal([white.abstractCreature], fly.AI.threats.Select(threat => threat.crit));
    }

    [Fact]
    public void Flies_FleeFromGrabbers_UnlessInAChain_AndFearDeadEatenFlies()
    {
        var player = Host.NewPlayer(White);
        var fly = Host.NewFly(player.room);
        fly.mainBodyChunk.pos = new Vector2(100f, 0f);
        player.Grab(fly, 0);
        Assert.Same(player.abstractCreature, Assert.Single(fly.AI.threats).crit);
        // A fly grabbed by a normal player is expected to take that player as its only threat,
        // switch to Flee and panic for 500 ticks.
        Assert.Equal((FlyAI.Behavior.Flee, 500), (fly.AI.behavior, fly.AI.panicFlee));

        var chained = Host.NewFly(player.room);
        chained.AI.behavior = FlyAI.Behavior.Chain;
        player.Grab(chained, 1);
        // A fly that is already in a chain keeps its Chain behaviour and gets no panic.
        Assert.Equal((FlyAI.Behavior.Chain, 0), (chained.AI.behavior, chained.AI.panicFlee));

        fly.dead = true;
        chained.AI.ConsiderOtherCreature(fly.abstractCreature);
        fly.eaten = 1;
        chained.AI.ConsiderOtherCreature(fly.abstractCreature);
        // The same dead fly is considered once while dead and once more while eaten. In all this
        // leaves two threats, the second with 1000 ticks to forget.
        Assert.Equal(1000, chained.AI.threats[1].ticksToForget);
        Assert.Equal(2, chained.AI.threats.Count);
    }

    [Fact]
    public void TrackedPlayer_IsNoLongerSeenOnceCamouflaged_AndForgotten()
    {
        var stalker = Host.NewPlayer(StalkerNames.Stalker);
        var fly = Host.NewFly(stalker.room);
        // The first update lets the fly see the stalker while it is still visible.
        fly.AI.Update();
        Host.Camouflage(stalker);
        for (int i = 0; i < 200; i++) fly.AI.Update();
        // Host.Camouflage only steps the player, so the 200 unseen ticks all come from the loop
        // above.
        Assert.Equal(200, Assert.Single(fly.AI.threats).ticksSinceSeen);
        fly.AI.Update();
        // One update past 200 unseen ticks drops the threat.
        Assert.Empty(fly.AI.threats);
    }

    [Fact]
    public void StalkerPup_IsRegisteredWithItsStatsTraitsAndPersonality_OtherPupsAreNot()
    {
        Assert.True(PupManager.TryGetPupType(StalkerNames.Stalkerpup, out var type));
        // The pup type's spawn weight is 50. Its adult module, StalkerpupAdult, has weight 10, and
        // region LF multiplies spawns by 1.2.
        Assert.Equal((50, "StalkerpupAdult", 10, 1.2f), (type.spawnWeight, type.adultModule.name.value, type.adultModule.spawnWeight, type.regionModifiers.Single(modifier => modifier.region == "LF").spawnMultiplier));
        // The campaign modifiers are expected in this order, Stalker then Reaper.
        Assert.Equal([("Stalker", 1.2f), ("Reaper", 0.9f)], type.campaignModifiers.Select(modifier => (modifier.campaign, modifier.spawnMultiplier)));

        var abstractPup = new AbstractCreature(new CreatureTemplate(), new PlayerState { slugcatCharacter = StalkerNames.Stalkerpup, isPup = true });
        // The personality is kept from before the Player is built, so the next assertion can see
        // that building the pup replaces it.
        var born = abstractPup.personality;
        var pup = new Player(abstractPup, new Room());
        Assert.True(pup.Stalker().IsStalkerPup && Plugin.CheckPupCompatibility(pup) && pup.npcStats.Dark);
        Assert.NotEqual(born, abstractPup.personality);
        Assert.Equal((0.65f, -0.3f, 0), (pup.slugcatStats.bodyWeightFac, pup.slugcatStats.generalVisibilityBonus, pup.slugcatStats.throwingSkill));
        Assert.Equal(0.85f, new SlugcatStats(StalkerNames.StalkerpupAdult, false).bodyWeightFac);

        // The registration stays in the static PupManager list for every later test.
        PupManager.Register(new PupType("Other", new SlugcatStats.Name("Otherpup"), 10));
        Assert.False(Plugin.CheckPupCompatibility(Host.NewPlayer(new SlugcatStats.Name("Otherpup"), pup: true)));
    }

    [Fact]
    public void StalkerPup_Camouflages_WhileThreatenedFleeingOrOnACamouflagedBack()
    {
        var pup = Host.NewPlayer(StalkerNames.Stalkerpup, pup: true);
        pup.onBack = Host.NewPlayer(StalkerNames.Stalker);
        // Host.Frame clears the keys before each frame, so this reads camo input the pup chose by
        // itself.
        bool Camouflages()
        {
            Host.Frame(pup);
            return pup.Stalker().camoInput;
        }
        Assert.False(Camouflages());
        pup.PlayerMovement();
        // Movement alone sets the pup's run speed to 0.8, even while it is not camouflaged.
        Assert.Equal(0.8f, pup.slugcatStats.runspeedFac);
        pup.AI.threatTracker.mostThreateningCreature = pup.onBack.abstractCreature;
        Assert.True(Camouflages());
        pup.AI.threatTracker.mostThreateningCreature = null;
        pup.AI.behaviorType = SlugNPCAI.BehaviorType.Fleeing;
        Assert.True(Camouflages());
        pup.AI.behaviorType = SlugNPCAI.BehaviorType.Idle;
        // The carrier toggles its own camo. The pup's next frame is expected to follow it.
        Host.Frame(pup.onBack, press: true);
        Assert.True(Camouflages());
    }

    [Fact]
    public void PupCap_IsTwoInStalkerAndReaperCampaigns_WhileTheOptionIsOn()
    {
        // Builds a new session for the campaign and reads its pup cap.
        int Cap(SlugcatStats.Name campaign) => new StoryGameSession(campaign).slugPupMaxCount;
        Assert.Equal((2, 2, 1), (Cap(StalkerNames.Stalker), Cap(StalkerNames.Reaper), Cap(White)));
        ModOptions.enableSlugpups.Value = false;
        Assert.Equal(1, Cap(StalkerNames.Stalker));
        // The option is static and shared, so it is set back on for the tests that follow.
        ModOptions.enableSlugpups.Value = true;

        var options = MachineConnector.registeredInterfaces[Plugin.MOD_ID];
        // Initialize fills the tabs that the next assertion searches.
        options.Initialize();
        Assert.Contains(options.Tabs[0].items, item => item is OpCheckBox box && box.cfgEntry == ModOptions.enableSlugpups);
    }
}
