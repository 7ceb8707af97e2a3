using System;
using System.Collections.Generic;

using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Imaging;

using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
    /// <summary>
    /// Class represents objects that are described by Steering system as abstract user objects (active or passive).
    /// Base user type class for potential AI operations implementing most general operations.
    /// Users are essentialy entities that are represented by potential AI as abstract entities that
    /// are able to relate to each and forces are resolved based on the type of relationship and weights.
    /// 
    /// There is a special link object that are created for every relationship and remain active as long as a relationship
    /// exists.
    /// </summary>
    public abstract class AiUserBase
    {
        /// <summary>
        /// Set at construction and never reassigned in this class.
        /// </summary>
        private GameWorld gameWorld_;

        List<AiRelationBase> relations_ = new List<AiRelationBase>();
        List<AiForceBase> freeForces_ = new List<AiForceBase>();

        Vector3 forceTotalAttractive_ = Vector3.Zero;
        Vector3 forceTotalOther_ = Vector3.Zero;
        Vector3 forceBestAttractive_ = Vector3.Zero;
        /// <summary>
        /// Damping used by UpdateVelocity: with no force the steering velocity decays toward zero
        /// at this rate.
        /// </summary>
        float steeringDamping_ = 3.0f;
        Vector3 steeringVelocity_ = Vector3.Zero;

        internal abstract Vector3 GetPosition();
        internal abstract float GetRadius();
        internal abstract bool HasRelationTo(AiUserBase userTarget);
        internal abstract AiRelationBase CreateAiRelationInstance(AiUserBase source, AiUserBase target, PotentialAiLink link);


        public GameWorld GameWorld
        {
            get { return gameWorld_; }
        }

        public List<AiRelationBase> Relations
        {
            get { return relations_; }
        }

        public Vector3 ForceTotalAttractive
        {
            get { return forceTotalAttractive_; }
        }

        public Vector3 ForceTotalOther
        {
            get { return forceTotalOther_; }
        }

        public Vector3 ForceBestAttractive
        {
            get { return forceBestAttractive_; }
        }

        public Vector3 SteeringVelocity
        {
            get { return steeringVelocity_; }
        }

        public AiUserBase( GameWorld world )
        {
            gameWorld_ = world;
        }

        /// <summary>
        /// Create and adds ai relation into core structure.
        /// Non serializable.
        /// </summary>
        internal AiRelationBase AddAiRelation( AiUserBase userTarget, PotentialAiLink link )
        {
            // The subclass builds the relation. Null means it declined: nothing is added and the
            // caller gets null.
            AiRelationBase relation = CreateAiRelationInstance( this, userTarget, link );
            if( relation == null )
            {
                Console.WriteLine( "AddAiRelation failed" );
                return null;
            }

            relations_.Add( relation );
            return relation;
        }

        /// <summary>
        /// Removes given relation based on its link. Non serializable.
        /// </summary>
        internal void RemoveAiRelation( PotentialAiLink link )
        {
            // The match is taken out after the loop, because removing from a List while a foreach
            // walks it throws InvalidOperationException. Only the first relation with this link is
            // removed.
            AiRelationBase relationToRemove = null;

            foreach( AiRelationBase relation in relations_ )
            {
                if( relation.Link == link )
                {
                    relationToRemove = relation;
                    break;
                }
            }

            // A link with no matching relation is ignored.
            if( relationToRemove != null )
                relations_.Remove( relationToRemove );
        }

        internal AiForceBase AddFreeForce( AiForceBase forceDescriptor )
        {
            // No duplicate check: a descriptor added twice is updated and summed twice per Update.
            freeForces_.Add( forceDescriptor );
            return forceDescriptor;
        }

        /// <summary>
        /// Update AI system.
        /// </summary>
        internal virtual void Update( UpdateEventArgs e )
        {
            //reset all forces
            forceTotalAttractive_ = Vector3.Zero;
            forceTotalOther_ = Vector3.Zero;
            forceBestAttractive_ = Vector3.Zero;
            // These counts turn the sums into averages below.
            int attractiveCount = 0;
            int otherCount = 0;

            //traverse all relations and update total forces
            foreach( AiRelationBase relation in relations_ )
            {
                // The relation is updated first, so the forces read below are from this frame.
                relation.Update( e );

                if( relation.HasForceDesriptorAttractive() )
                {
                    Vector3 curForceAttractive = relation.ForceAttractive;
                    // Keeps the longest attractive vector. Comparing squared lengths avoids a
                    // square root, and strict < keeps the earlier force on a tie.
                    if( forceBestAttractive_.LengthSquared < curForceAttractive.LengthSquared )
                        forceBestAttractive_ = curForceAttractive;

                    forceTotalAttractive_ += curForceAttractive;
                    attractiveCount++;
                }

                if( relation.HasForceDesriptorOther() )
                {
                    forceTotalOther_ += relation.ForceOther;
                    otherCount++;
                }
            }

            //do the same procedure for free forces
            Vector3 curForce;

            // A non-blendable free force joins the attractive group and a blendable one joins the
            // other group.
            foreach( AiForceBase freeForce in freeForces_ )
            {
                //update force
                freeForce.Update( e.TimeStep, null );
                curForce = freeForce.CalculatedForce;

                //..and sum them to existing total forces
                if( freeForce.IsBlendable() == false )
                {
                    if( forceBestAttractive_.LengthSquared < curForce.LengthSquared )
                    forceBestAttractive_ = curForce;

                    forceTotalAttractive_ += curForce;
                    attractiveCount++;
                }
                else
                {
                    forceTotalOther_ += curForce;
                    otherCount++;
                }
            }

            //do blending by calculating averages
            if( attractiveCount > 0 )
            {
                // Example: attractive forces (2,0,0) and (0,4,0) average to (1,2,0). A zero count
                // leaves the vectors at zero instead of dividing by zero.
                forceTotalAttractive_ = forceTotalAttractive_ / attractiveCount;
                forceBestAttractive_ = forceBestAttractive_ / attractiveCount;
            }

            if( otherCount > 0 )
            {
                forceTotalOther_ = forceTotalOther_ / otherCount;
            }

            //velocity..
            UpdateVelocity( e );
        }

        private void UpdateVelocity( UpdateEventArgs e )
        {
            // Explicit Euler step: acceleration = 5*(best + other) - damping*velocity. Example:
            // velocity (1,0,0), no force, time step 0.1 gives acceleration (-3,0,0) and new
            // velocity (0.7,0,0). A steady force (3,0,0) settles the velocity at (5,0,0), where
            // the terms cancel.
            Vector3 velocityAcceleration = 5.0f * ( ForceBestAttractive + ForceTotalOther );
            velocityAcceleration += -steeringDamping_ * steeringVelocity_;
            Vector3 steeringAcceleration = velocityAcceleration;

            steeringVelocity_ += e.TimeStep * steeringAcceleration;
        }

        internal virtual void DrawHelper( DebugDrawEventArgs e, RealTimeDebugInspector debugInspector, Vector3 offset )
        {
            //draw relations
            foreach( AiRelationBase relation in relations_ )
            {
                relation.DrawHelper( e, offset );
            }
            
            //draw free forces
            foreach( AiForceBase freeForce in freeForces_ )
            {
                freeForce.DrawHelper( e, offset, GetPosition() );
            }

            //draw concrete actions
            {
                // Each summary line is raised 0.2 more than the last, ending at 0.2, 0.4 and 0.6
                // above the given offset, so the three lines stay apart.
                offset += 0.2f * Vector3.UnitY;
                float length = AiRelationBase.DRAW_FORCE_MULTIPLER;

				{
					Vector3 srcPos = GetPosition() + offset;
					Vector3 dstPos = srcPos + length * forceTotalAttractive_;
					Color4 forceColor = new Color4( 1.0f, 1.0f, 1.0f, 1.0f ); //white
					e.DebugDrawer.DrawLine( srcPos, dstPos, forceColor );
				}

				offset += 0.2f * Vector3.UnitY;
				{
					Vector3 srcPos = GetPosition() + offset;
					Vector3 dstPos = srcPos + length * forceTotalOther_;
					Color4 forceColor = new Color4( 0.0f, 0.0f, 0.0f, 1.0f ); //black
					e.DebugDrawer.DrawLine( srcPos, dstPos, forceColor );
				}

				offset += 0.2f * Vector3.UnitY;
                {
                    Vector3 srcPos = GetPosition() + offset;
                    Vector3 dstPos = srcPos + length * forceBestAttractive_;
                    Color4 forceColor = new Color4( 1.0f, 0.6f, 0.3f, 1.0f ); //orange
                    e.DebugDrawer.DrawLine( srcPos, dstPos, forceColor );
                }
			}
        }

        /// <summary>
        /// The base user has no path; null means none.
        /// </summary>
        internal virtual ResultPath GetCurrentPath()
        {
            return null;
        }

    } //class



} //namespace
