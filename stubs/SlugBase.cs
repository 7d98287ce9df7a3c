// Stand-in for the SlugBase library: the characters and their custom colours, read from the active mods' slugbase/*.json.
using System.Text.Json;
using UnityEngine;

namespace SlugBase
{
    public class SlugBaseCharacter
    {
        public List<Color> customColors = [];

        public static bool TryGet(SlugcatStats.Name name, out SlugBaseCharacter character)
        {
            character = ModManager.ActiveMods
                .Select(mod => Path.Combine(mod.path ?? "", "slugbase"))
                .Where(Directory.Exists)
                .SelectMany(dir => Directory.GetFiles(dir, "*.json"))
                .Select(file => JsonDocument.Parse(File.ReadAllText(file)).RootElement)
                .Where(json => json.GetProperty("id").GetString() == name?.value)
                .Select(Read)
                .FirstOrDefault();
            return character != null;
        }

        static SlugBaseCharacter Read(JsonElement json) => new()
        {
            customColors = json.GetProperty("features").GetProperty("custom_colors").EnumerateArray()
                .Select(color => Convert.FromHexString(color.GetProperty("story").GetString().TrimStart('#')))
                .Select(rgb => new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f)).ToList()
        };
    }
}

namespace SlugBase.DataTypes
{
    public static class PlayerColor
    {
        public static Color GetCustomColor(PlayerGraphics graphics, int colorIndex) =>
            SlugBaseCharacter.TryGet(graphics.player.SlugCatClass, out var character) ? character.customColors[colorIndex] : graphics.player.ShortCutColor();
    }
}
