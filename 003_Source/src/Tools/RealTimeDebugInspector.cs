/*
 * Debug tool that, once toggled on, ray-picks the object under the mouse each Update and writes
 * its name to Debug. A key press turns the picked object into the selection.
 * IsObjectVisibleByInspector lets other code narrow its output to that selection.
 */
namespace GartaLix.ObjectSystem.Tools
{
    using Engine.Math;
    using Engine.Framework;
    using GartaLix.ObjectSystem.BasicComponents;
    using Engine.Input;
    using Engine.ObjectSystem;
    using Engine.Physics;
    using GartaLix.ObjectSystem.Model; //ElrelinCollisionCategories
    using GartaLix.ObjectSystem.SoltaNia.Utils;

    public class RealTimeDebugInspector
    {
        #region ctors

        public RealTimeDebugInspector( LevelManager levelMgr )
        {
            levelMgr_ = levelMgr;
        }

        #endregion

        #region rth
        private LevelManager levelMgr_;
        /// <summary>
        /// Starts off, so Update does nothing until ToggleShow is called.
        /// </summary>
        bool isEnabled_;

        BaseComponent selectedObject_;
        public BaseComponent SelectedObject { get { return selectedObject_; } }

        KeyAction grabObjectUnderMouse_ = new KeyAction( KeyCode.OemQuotes );
        #endregion

        internal void ToggleShow()
        {
            isEnabled_ = !isEnabled_;
        }

        public void Update( Engine.Framework.UpdateEventArgs e )
        {
            if( isEnabled_ == false )
                return;

            // read keys
            BaseComponent objectUnderMouse = GetObjectUnderMouse();
            // Grabbing with nothing under the mouse stores null, which clears the selection.
            if( grabObjectUnderMouse_.Update() == true )
                selectedObject_ = objectUnderMouse;

            // write info
            Debug.WriteLine( "Object under mouse: " + ( objectUnderMouse == null ? "NONE" : objectUnderMouse.GameObject.Name ) );
            Debug.WriteLine( "Selected object:    " + ( selectedObject_ == null ? "NONE" : selectedObject_.GameObject.Name ) );
        }

        /// <summary>
        /// Casts from the world camera at the normalised mouse position using the two collision
        /// categories, and returns the hit object's first BaseComponent or null.
        /// </summary>
        BaseComponent GetObjectUnderMouse()
        {
            var mousePos = new Vector2( 
                InputHandler.GetMouseAxisAbsoluteNormalized( Axis.X ), 
                InputHandler.GetMouseAxisAbsoluteNormalized( Axis.Y ) );

            ContactPoint contact;
            GameObject hitObject = Physmath.GetGameObjectUnderMouse( 
                levelMgr_.GameWorld, 
                levelMgr_.GameWorld.Camera, 
                mousePos, 
                ElrelinCollisionCategories.PhysicalWeapon, 
                ElrelinCollisionCategories.All, 
                out contact);

            if( hitObject == null )
                return null;

            BaseComponent baseComponent = hitObject.Components.TryGetItemOfType<BaseComponent>();
            return baseComponent;
        }

        /// <summary>
        /// Everything counts as visible when there is no inspector or no selection; otherwise only
        /// the selected component does.
        /// </summary>
        internal static bool IsObjectVisibleByInspector( RealTimeDebugInspector inspector, BaseComponent component )
        {
            if( inspector == null )
                return true;

            if( inspector.SelectedObject == null )
                return true;

            if( inspector.SelectedObject != component )
                return false;

            return true;
        }
    }
}
