namespace stalker;

public class PlayerEx
{
    public bool IsStalker, IsReaper, IsStalkerPup, IsStalkerPupAdult;
    public bool camoInput, camouflaged;
    public int gracePeriod, camoGlitchFit;
    public float camoColorAmount, camoColorAmountDrag;
    public Color bodyColor, camoColor, camoPickUpColor;
    /// <summary>
    /// The player's own visibility bonus when this was made: the base that the camo lerps from.
    /// </summary>
    public float generalVisibilityBonus;

    public PlayerEx(Player player)
    {
        IsStalker = player.SlugCatClass == StalkerNames.Stalker;
        IsReaper = player.SlugCatClass == StalkerNames.Reaper;
        IsStalkerPup = player.SlugCatClass == StalkerNames.Stalkerpup;
        IsStalkerPupAdult = player.SlugCatClass == StalkerNames.StalkerpupAdult;
        generalVisibilityBonus = player.slugcatStats.generalVisibilityBonus;
    }

    /// <summary>
    /// Colours the body sprites; the face (9) and the mark (10, 11) keep their own colours.
    /// </summary>
    public void ColorBody(RoomCamera.SpriteLeaser sLeaser, Color color)
    {
        for (int i = 0; i < 9; i++)
        {
            sLeaser.sprites[i].color = color;
        }
    }
}
