/*
 * Keeps one pool of reusable effect instances per named effect definition and plays effects by
 * name, either at a world position, following a target, or attached to a parent object. Initialize
 * must run before play calls can succeed: it stores the game world and builds the pools from the
 * configured effect definitions. Update advances every pool each frame unless the manager is
 * disabled. Each play call asks the named pool for a free instance and returns null, after
 * printing a message, when the name has no pool or the pool has no free instance.
 */
using GartaLix.ObjectSystem.Model;

#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.Math;
using Engine.Physics;
using Engine.Graphics;
using Engine.FileSystem;
using Engine.ObjectSystem;
using Engine.Framework;

using GartaLix.ObjectSystem.Model.Vfx;

#endregion //Using Directives

namespace GartaLix.ObjectSystem.Utils
{
    public class VfxManager
    {
        //---------------------------------------------------------------------------
        private GameWorld world_;

        //---------------------------------------------------------------------------
        private Dictionary<String, VfxPool> pools_ = new Dictionary<string, VfxPool>();

        /// <summary>
        /// Only Update checks this flag; play calls still hand out instances while it is false, but
        /// no pool is advanced.
        /// </summary>
        [NonSerializable]
        [Browsable( false )]
        internal bool Enabled
        {
            get { return enabled_; }
            set { enabled_ = value; }
        }
        private bool enabled_ = true;

        //---------------------------------------------------------------------------
        public void Initialize( GameWorld world )
        {
            world_ = world;
            // The world is stored before this check, but with the debug switch set no pools are
            // built, so every play call reports the effect as not defined and returns null.
            if ( GlobalConfig.DEBUG_NO_VFXS ) { return; }

            foreach ( VfxDefinition definition in GameModel.ConfigRaw.EffectsDefinitions )
            {
                InitVfxPool( definition );
            }
        }

        //---------------------------------------------------------------------------
        private void InitVfxPool( VfxDefinition definition )
        {
            // Definitions with no instances, no name or no model file are skipped without a
            // message.
            if ( definition.NumOfInstances <= 0 ) { return; }
            if ( String.IsNullOrEmpty( definition.Name ) ) { return; }
            if ( String.IsNullOrEmpty( definition.ModelFileName ) ) { return; }
            
            string name = definition.Name;

            // The first definition with a given name keeps its pool; later duplicates only print a
            // warning.
            if ( pools_.ContainsKey( name ) ) 
            {
                Console.WriteLine( "WARNING: VfxManager already contains key: " + name );
                return; 
            }

            VfxPool pool = new VfxPool();
            bool ok = pool.Initialize( world_, definition );
            // A pool that fails to initialise is not registered, so its name behaves like an
            // undefined effect.
            if ( !ok ) { return; }

            pools_[name] = pool;
        }

        //---------------------------------------------------------------------------
        private VfxInstance FindInstanceToPlay( string name )
        {
            if ( !pools_.ContainsKey( name ) )
            {
                Console.WriteLine( "Unable to play effect (not defined): " + name );
                return null;
            }

            VfxPool pool = pools_[name];
            VfxInstance instance = pool.FindInstanceToPlay();
            if ( instance == null )
            {
                Console.WriteLine( "Unable to play effect (no more instances): " + name );
                return null;
            }
            return instance;
        }

        //---------------------------------------------------------------------------
        public VfxInstance PlayOnPosition( string name, Vector3 position, bool looped )
        {
            VfxInstance instance = FindInstanceToPlay( name );
            if ( instance == null ) { return null; }
            
            // Passes no parent, only the given position.
            instance.PlayOnce( null, position, looped );
            return instance;
        }

        //---------------------------------------------------------------------------
        public VfxInstance PlayAndBind( string name, SpatialObject targetToBind, bool looped )
        {
            // A null target returns before an instance is taken, so no pool instance is used.
            if ( targetToBind == null ) { return null; }

            VfxInstance instance = FindInstanceToPlay( name );
            if ( instance == null ) { return null; }
            
            VfxDefinition definition = instance.GetDefinition();
            // The start position is the target's world position at this moment; following it
            // afterwards depends on the definition's bind flags.
            Vector3 position = targetToBind.WorldPosition;

            instance.PlayOnce( null, position, looped );

            // Position and orientation binding are chosen independently by the definition, e.g.
            // with both flags false the effect stays where it started.
            if ( definition.BindPosition )
            {
                instance.SetTargetToBindPosition( targetToBind );
            }
            if ( definition.BindOrientation )
            {
                instance.SetTargetToBindOrientation( targetToBind );
            }
            return instance;
        }

        //---------------------------------------------------------------------------
        public VfxInstance PlayOnGameObject( string name, SpatialObject parent, bool looped )
        {
            VfxInstance instance = FindInstanceToPlay( name );
            if ( instance == null ) { return null; }
            
            // Passes the parent with a zero position, unlike PlayOnPosition, which passes no
            // parent and a real position.
            instance.PlayOnce( parent, Vector3.Zero, looped );
            return instance;
        }

        //---------------------------------------------------------------------------
        internal void Update( UpdateEventArgs e, bool isGamePaused )
        {
            // Disabling skips every pool, so no instance is advanced while the flag is false.
            if ( !enabled_ ) { return; }
            
            foreach ( KeyValuePair<string,VfxPool> pair in pools_ )
            {
                VfxPool pool = pair.Value;
                pool.Update( e, isGamePaused );
            }
        }

        //---------------------------------------------------------------------------
        public int CountAllInstancesByType( bool gameObjectInstances )
        {
            // Sums, across all pools, the instances each pool counts for the given flag; with no
            // pools the result is zero.
            int count = 0;

            foreach ( KeyValuePair<string,VfxPool> pair in pools_ )
            {
                VfxPool pool = pair.Value;
                count += pool.CountInstancesByType( gameObjectInstances );
            }
            return count;
        }

        //---------------------------------------------------------------------------
        private void DisplayDebug()
        {
            foreach ( KeyValuePair<string,VfxPool> pair in pools_ )
            {
                VfxPool pool = pair.Value;
                pool.DisplayDebug();
            }
        }
        //---------------------------------------------------------------------------
    }
}
