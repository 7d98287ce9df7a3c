// Stand-in for the PupBase library, written from the mod's calls alone: registered pup types and a player's pup type.
namespace PupBase
{
    public class PupType(string modName, SlugcatStats.Name name, int spawnWeight)
    {
        public class RegionModifier(string region)
        {
            public string region = region;
            public float spawnMultiplier = 1f;
        }

        public class CampaignModifier(string campaign)
        {
            public string campaign = campaign;
            public float spawnMultiplier = 1f;
        }

        public class AdultModule(SlugcatStats.Name name, int spawnWeight)
        {
            public SlugcatStats.Name name = name;
            public int spawnWeight = spawnWeight;
        }

        public SlugcatStats.Name name = name;
        public int spawnWeight = spawnWeight;
        public List<RegionModifier> regionModifiers = [];
        public List<CampaignModifier> campaignModifiers = [];
        public AdultModule adultModule;
    }

    public static class PupManager
    {
        public static readonly List<PupType> pupTypes = [];

        public static void Register(PupType type) => pupTypes.Add(type);

        public static bool TryGetPupType(SlugcatStats.Name name, out PupType type)
        {
            type = pupTypes.FirstOrDefault(t => t.name == name);
            return type != null;
        }
    }

    public static class PlayerStateExtension
    {
        public static PupType PupType(this Player player) =>
            PupManager.pupTypes.FirstOrDefault(t => t.name == player.playerState.slugcatCharacter || t.adultModule?.name == player.playerState.slugcatCharacter);
    }
}
