/*
 * Draws the camouflage of stalker-type players. The constructor stores the base body colour and
 * resets the camo state. Update moves camoColorAmount toward the target from CamoAmountControlled,
 * eases camoColor toward the sampled colour, and runs random glitch fits when damaged or stunned.
 * DrawSprites narrows three sprites and tints the body by blending base and camo colour. It also
 * samples the screen under the body for the next Update. Object lookers give a camouflaged player
 * no interest.
 */
namespace stalker.Hooks;

public class PlayerGraphicsHooks
{
    public static void Init()
    {
        On.PlayerGraphics.ctor += PlayerGraphics_ctor;
        On.PlayerGraphics.DrawSprites += PlayerGraphics_DrawSprites;
        On.PlayerGraphics.Update += PlayerGraphics_Update;
        On.PlayerGraphics.PlayerObjectLooker.HowInterestingIsThisObject += PlayerGraphics_PlayerObjectLooker_HowInterestingIsThisObject;
    }

    public static void PlayerGraphics_ctor(On.PlayerGraphics.orig_ctor orig, PlayerGraphics self, PhysicalObject ow)
    {
        orig(self, ow);
        if (!self.player.IsStalker(out PlayerEx Stalker))
            return;

        // SlugBase characters use their custom colour slot 0; other slugcats use their shortcut
        // colour.
        Stalker.bodyColor = SlugBase.SlugBaseCharacter.TryGet(self.player.SlugCatClass, out _) ? SlugBase.DataTypes.PlayerColor.GetCustomColor(self,0) : self.player.ShortCutColor();
        Stalker.camoColor = new(0f, 0f, 0f);
        Stalker.camoColorAmount = 0;
        // camoColorAmountDrag is the target amount; Update overwrites it from CamoAmountControlled
        // on every frame without a glitch fit.
        Stalker.camoColorAmountDrag = 1;
    }

    public static void PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, UnityEngine.Vector2 camPos)
    {
        orig(self, sLeaser, rCam, timeStacker, camPos);
        if (!self.player.IsStalker(out PlayerEx Stalker))
            return;

        // Sprites 0, 1 and 3 are narrowed to 90% width after orig has set them for this frame.
        sLeaser.sprites[0].scaleX *= 0.9f;
        sLeaser.sprites[1].scaleX *= 0.9f;
        sLeaser.sprites[3].scaleX *= 0.9f;

        // camoColorAmount 0 gives the base colour, 1 the camo colour, and 0.5 halfway between.
        Stalker.ColorBody(sLeaser, Color.Lerp(Stalker.bodyColor, Stalker.camoColor, Stalker.camoColorAmount)); //Colour sprites

        // The colours under the two body chunks are averaged when they differ; for example (0.2,
        // 0.4, 0.6) and (0.4, 0.4, 0.2) give (0.3, 0.4, 0.4).
        Color a = rCam.PixelColorAtCoordinate(self.player.mainBodyChunk.pos);
        Color b = rCam.PixelColorAtCoordinate(self.player.bodyChunks[1].pos);

        if (a == b)
        {
            Stalker.camoPickUpColor = a;
        }
        else
        {
            Stalker.camoPickUpColor = (a + b) / 2; 
        }

        // An amount of -1 makes the camo colour jump straight to the sampled colour at full
        // strength.
        if (Stalker.camoColorAmount == -1)
        {
            Stalker.camoColor = Stalker.camoPickUpColor;
            Stalker.camoColorAmount = 1;
        }
    }

    public static void PlayerGraphics_Update(On.PlayerGraphics.orig_Update orig, PlayerGraphics self)
    {
        orig(self);
        if (!self.player.IsStalker(out PlayerEx Stalker))
            return;

        if (self.player.dead) //Killed by spear etc
        {
            // After death the amount drifts toward 0.3 by 1% of the gap per frame, and the rest of
            // Update is skipped.
            Stalker.camoColorAmount = Mathf.Lerp(Stalker.camoColorAmount, 0.3f, 0.01f);
            return;
        }

        // A fit can start only while permanentDamageTracking d is below 0.6. Per frame it starts
        // with chance d/1.5 times 1/10 when stunned, or 1/40 otherwise. Its length is Lerp(5, 40,
        // (1-d)*random); d = 0.5 with random 1 gives 22 frames.
        if ((self.player.State as PlayerState).permanentDamageTracking < 0.6f && UnityEngine.Random.value * 1.5f < (self.player.State as PlayerState).permanentDamageTracking &&
            UnityEngine.Random.value < 1f / (self.player.Stunned ? 10f : 40f)) //Glitch Fit
        {
            Stalker.camoGlitchFit = (int)Mathf.Lerp(5, 40, (1f - (self.player.State as PlayerState).permanentDamageTracking) * UnityEngine.Random.value);
        }
        // Being stunned alone can start a 2-frame fit, with a 5% chance per frame while no fit is
        // running.
        if (Stalker.camoGlitchFit == 0 && self.player.Stunned && UnityEngine.Random.value < 0.05f)
        {
            Stalker.camoGlitchFit = 2;
        }

        // While a fit lasts, the colours are scrambled at random and the normal easing below is
        // skipped.
        if (Stalker.camoGlitchFit > 0)
        {
            Stalker.camoGlitchFit--;
            if (UnityEngine.Random.value < 0.2f)
            {
                Stalker.camoColorAmountDrag = 1;
                Stalker.camoColorAmount = 1;
            }
            if (UnityEngine.Random.value < 0.5f)
            {
                Stalker.camoColor = Color.Lerp(Stalker.camoColor, new(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value), Mathf.Pow(1, 0.2f) * Mathf.Pow(UnityEngine.Random.value, 0.1f));
            }
            if (UnityEngine.Random.value < 0.3333333f)
            {
                Stalker.camoPickUpColor = new(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
            }
            return;
        }

        Stalker.camoColorAmountDrag = self.player.CamoAmountControlled(); //Grace period and use of Input

        float ColorDif = Math.Abs(Stalker.camoColorAmount - Stalker.camoColorAmountDrag);
        // Fading out speeds up as the gap shrinks: the rate is 0.01 + 1/(clamp(gap, 0.1, 1)*10)/5.
        // A gap of 1 gives 0.03, and a gap of 0.1 or less gives 0.21.
        if (Stalker.camoColorAmount > Stalker.camoColorAmountDrag)
        {
            Stalker.camoColorAmount = Mathf.Clamp(Mathf.Lerp(Stalker.camoColorAmount,
                Stalker.camoColorAmountDrag, 0.01f + (1 / (Mathf.Clamp(ColorDif, 0.1f, 1) * 10)) / 5), 0f, 1);
        }
        else
        {
            // Fading in speeds up as the gap grows: the rate is 0.01 + gap/5. A gap of 1 gives
            // 0.21, and a tiny gap about 0.01.
            Stalker.camoColorAmount = Mathf.Clamp(Mathf.Lerp(Stalker.camoColorAmount,
                Stalker.camoColorAmountDrag, 0.01f + ColorDif / 5), 0f, 1);
        }

        // Each frame the camo colour closes 10% of its distance to the sampled colour.
        Stalker.camoColor = Color.Lerp(Stalker.camoColor, Stalker.camoPickUpColor, 0.1f);  //Body colour updating

    }

    public static float PlayerGraphics_PlayerObjectLooker_HowInterestingIsThisObject(
        On.PlayerGraphics.PlayerObjectLooker.orig_HowInterestingIsThisObject orig,
        PlayerGraphics.PlayerObjectLooker self,
        PhysicalObject obj)
    {
        // A camouflaged player scores 0, so other players' graphics don't turn to look at it.
        if (obj is Player Player && Player.Stalker().camouflaged)
        {
            return 0;
        }
        return orig(self, obj);
    }
}
