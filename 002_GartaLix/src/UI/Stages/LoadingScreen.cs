/*
 * Shows a full-screen loading stage with two backgrounds, a localized caption and a progress bar
 * whose drawn extent is cut off by a clipping end on X. ZombiePlanetGame creates it before heavy
 * loading and then, between load steps, calls SetProgress and updates and paints it by hand, so it
 * appears while the normal game loop is blocked.
 */
using System.Web;
using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Framework;
using Engine.Imaging;
using Engine.Input;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.GameStates;

namespace GartaLix.UI.Stages
{
  public class LoadingScreen : DisplayStage
  {
    protected override RenderLayers RenderLayer
    {
      get
      {
        return GlobalConfig.RENDER_LAYER_FOR_UI;
      }
    }

    private RenderableFont font_;
    private DisplayClip progressBar_;

    protected override string ImagePath
    {
      get
      {
        return GlobalConfig.UI_FILE_LOADING_SCREEN;
      }
    }
    
    /// <summary>
    /// Builds the caption font for the given language from the main-menu font path at size 45 in
    /// pixel coordinates, with a fully opaque black shadow offset by 3 on each axis.
    /// </summary>
    public LoadingScreen(string languageCode)
    {
      font_ = new RenderableFont(FontsManager.GetFontPath(languageCode, FontsManager.FontsPathType.MainMenu), 45);
      font_.SubpixelAccuracy = true;
      font_.CoordSystem = FontCoordSystem.PixelBased;
      font_.FontEffects = FontEffects.Shadow;
      font_.OutlineColor = Color3.Black;
      font_.OutlineOpacity = 1.0f;
      font_.OutlineWidth = 2;
      font_.ShadowOffsetX = 3;
      font_.ShadowOffsetY = 3;
      font_.ShadowColor = Color3.Black;
      font_.ShadowOpacity = 1.0f;
    }


    protected override void InitDisplayClips(DisplayClip rootClip)
    {
      base.InitDisplayClips(rootClip);

      rootClip.CreateChild("background", false);
      DisplayClip adjunctBackground = rootClip.CreateChild("background_2", false);
      adjunctBackground.Opacity = 0.5f;

      TextClip loadingLabel = rootClip.CreateTextChild("loading_label", font_, false);
      loadingLabel.Text = Helpers.GetStringtableText("loading_screen_info");
      loadingLabel.TextAlignment = TextAlignment.Center;

      // With clipping on and its X end at 0, the bar starts empty until SetProgress moves the end.
      progressBar_ = rootClip.CreateChild("progress_bar", false);
      progressBar_.EnableClipping = true;
      progressBar_.ClippingEndX = 0;
      
      SetBackDimmerOpacity(1.0f);

      Helpers.InitEarlyAccessStamps(rootClip);
    }


    /// <summary>
    /// Writes the value unchanged into the bar's clipping end; ZombiePlanetGame passes fractions
    /// from 0 to 1 while a level loads, and -1 from LoadMainMenu.
    /// </summary>
    internal void SetProgress(float progress)
    {
      progressBar_.ClippingEndX = progress;
    }
  }
}
