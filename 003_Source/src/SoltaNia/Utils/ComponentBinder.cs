/*
 * Finds a game object by name in the parent component's world and resolves a component of type T
 * on it. The result stays in Target until Unbind or the next Bind. Bind reports failures as logger
 * warnings and returns false.
 */
using Engine.Framework;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    public class ComponentBinder<T> where T : Component
    {
        string targetName_;
        T target_ = default( T );

        public string TargetName
        {
            get { return targetName_; }
            set { targetName_ = value; }
        }

        [System.ComponentModel.Browsable( false )]
        [NonSerializable]
        public T Target
        {
            get { return target_; }
        }

        /// <summary>
        /// parent must not be null, because its GameWorld is read directly. An empty name clears
        /// the target. With no world, or no object of that name, the previous target is kept. An
        /// object lacking T leaves Target null.
        /// </summary>
        public bool Bind( Component parent )
        {
            if( string.IsNullOrEmpty( targetName_ ) )
            {
                target_ = default( T );
                return false;
            }

            if( parent.GameWorld == null )
            {
                return false;
            }

            GameObject targetObject = parent.GameWorld.GameObjects.TryGetNamedItem( targetName_ );

            if( targetObject == null )
            {
                LogWarning( parent, "object not found: " + targetName_ );
                return false;
            }

            target_ = targetObject.Components.TryGetItemOfType<T>();

            if( target_ == null )
            {
                LogWarning( parent, "object: " + targetName_ + " is not a type: " + typeof( T ).Name );
                return false;
            }

            return true;
        }

        public void Unbind()
        {
            target_ = default( T );
        }

        protected void LogWarning( Component parent, string msg )
        {
            string objectName = "";

            if( parent != null && parent.GameObject != null )
            {
                objectName = parent.GameObject.Name;
            }

            // For this generic class, Type.Name carries the arity suffix, e.g.
            // "ComponentBinder`1".
            string typeName = GetType().Name;
            SimpleLogger.Warning( typeName, objectName, msg, false );
        }
    }
}
