/*
 * First game state shown: it paints a black full-screen quad, then hands over to the main menu.
 * Each update adds the frame's TimeStep to time_ and leaves once 3 units have passed. Releasing
 * any key, mouse button or controller button leaves at once. Every path goes through Skip, which
 * loads the main page of the main menu only the first time it runs.
 */
using Engine.Graphics;
using Engine.Framework;
using Engine.Input;
using Engine.Imaging;
using GartaLix.UI;


///////////////////////////////////////////////////////////////////////////////////////////////////
namespace GartaLix.GameStates
{
    public class IntroState : GameState
    {
        ///////////////////////////////////////////////////////////////////////////////////////////////

        #region Constants


        private const float duration_ = 3f;

        #endregion


        private float time_;
        private bool finished_;


        ///////////////////////////////////////////////////////////////////////////////////////////////

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // time_ is in the same units as TimeStep. Once it reaches duration_, the check below
            // stays true on every later frame, so it relies on Skip ignoring repeat calls.
            time_ += e.TimeStep;

            // finish at the end

            if (time_ >= duration_)
            {
                Skip();
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // draw the intro (a blank placeholder: black fill)

            RenderableQuad quad = RenderableQuad.Fullscreen;
            quad.Render(e.Renderer, Color3.Black, 1f);
        }


        protected override void OnKeyReleased(KeyEventArgs e)
        {
            base.OnKeyReleased(e);

            Skip();
        }


        protected override void OnMouseButtonReleased(MouseButtonEventArgs e)
        {
            base.OnMouseButtonReleased(e);

            Skip();
        }


        protected override void OnControllerButtonReleased(ControllerButtonEventArgs e)
        {
            base.OnControllerButtonReleased(e);

            Skip();
        }


        public void Skip()
        {
            // finished_ makes LoadMainMenu run once, even if the timer and an input release both
            // fire or the timer fires on several frames.
            if (!finished_)
            {
                finished_ = true;
                ZombiePlanetGame.Current.LoadMainMenu(MainMenuPageId.Main, false, false);
            }
        }
    }
}
