using System.Linq;
using Engine.ObjectSystem;
using Engine.Framework;

namespace GartaLix.ObjectSystem.BasicComponents
{
    /// <summary>
    /// Copies position and orientation from camera to game object.
    /// </summary>
    [GameObjectComponent]
    public class LevelAudioListener : AudioListener
    {
        /// <summary>
        /// Needed as 'GameObject' might not have 'Camera'
        /// </summary>
        LevelManager levelManager_;

        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);
            // Looked up once at start, so a LevelManager added to the world later is never picked
            // up, and this listener then stays where it is.
            levelManager_ = GameWorld.Components.TryGetItemOfType<LevelManager>();
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            if ( levelManager_ == null )
                return;
            GameObject.Position = levelManager_.GameWorld.Camera.Position;
            GameObject.Orientation = levelManager_.GameWorld.Camera.Orientation;
        }
    }
}
