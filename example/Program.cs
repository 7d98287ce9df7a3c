// The host's part: the mod loader and the game start the mod, then a player runs frames.
using System.Text.Json;
using BepInEx.Bootstrap;
using stalker;
using UnityEngine;

var id = JsonDocument.Parse(File.ReadAllText("mod/modinfo.json")).RootElement.GetProperty("id").GetString();
ModManager.ActiveMods.Add(new ModManager.Mod { id = id, path = "mod" });
Chainloader.LoadPlugins(typeof(StalkerNames).Assembly);
new RainWorld().OnModsInit();
Run(new SlugcatStats.Name(args.Length > 0 ? args[0] : "Stalker"));

// Compiled after the mod is loaded, so the game methods it calls run through the hooks.
static void Run(SlugcatStats.Name campaign)
{
    Console.WriteLine($"{campaign.value} campaign, slugpups allowed: {new StoryGameSession(campaign).slugPupMaxCount}");
    var player = new Player(new AbstractCreature(new CreatureTemplate(), new PlayerState { slugcatCharacter = campaign }), new Room());
    var graphics = new PlayerGraphics(player);
    // A room picture of two pixels, dark moss and pale stone, with a body chunk on each.
    var rCam = new RoomCamera(new Color[,] { { new(0.1f, 0.3f, 0.15f) }, { new(0.7f, 0.7f, 0.6f) } });
    var sLeaser = new RoomCamera.SpriteLeaser(graphics, rCam);
    player.bodyChunks[1].pos = new Vector2(1f, 0f);

    for (int frame = 0; frame <= 240; frame++)
    {
        Input.keysDown.Clear();
        if (frame == 10) Input.keysDown.Add(KeyCode.C);
        if (frame == 120)
        {
            Console.WriteLine("throws a spear");
            player.Grab(new Spear(), 0);
            player.ThrowObject(0, false);
        }
        player.Update(false);
        graphics.Update();
        graphics.DrawSprites(sLeaser, rCam, 1f, rCam.pos);
        if (frame % 10 == 0)
            Console.WriteLine($"frame {frame,3}: camo {player.Stalker().camoColorAmount:F2}, visibility {player.slugcatStats.generalVisibilityBonus:F2}, camouflaged {player.Stalker().camouflaged}, body {sLeaser.sprites[0].color}");
    }
}
