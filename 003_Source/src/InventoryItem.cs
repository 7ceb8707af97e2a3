/*
 * Lets an object be held inside an InventoryOwner and ejected from it again, on top of
 * BuffReceiver's effects. Membership is tracked by a name-based ComponentBinder. Binding registers
 * the item with the owner and switches it to InInventory. Release places it above the owner, gives
 * it a blowing velocity, returns it to Default and restarts a timer of time spent outside any
 * container.
 */
using System;
using System.ComponentModel;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem {
    
    /// <summary>
    /// An object that cocon can carry and throw back.
    /// </summary>
    [GameObjectComponent]
    abstract public class InventoryItem : BuffReceiver {

        #region Private Members
        /// <summary>
        /// A non-null binder target is what IsInCocon and InventoryOwnerContainer report.
        /// </summary>
        private ComponentBinder<InventoryOwner> coconBinder_ = new ComponentBinder<InventoryOwner>();
        /// <summary>
        /// Reset on release and increased each unpaused, non-passive frame while outside a
        /// container.
        /// </summary>
        private float timeSinceReleasingCocon_ = 0f;
        private InventoryOwner lastOwner_ = null;
        #endregion

        #region Serialized Fields
        /// <summary>
        /// Setting the name alone does not rebind; BindToCocon must run afterwards, as
        /// InitializeLate and PutIntoCocon do.
        /// </summary>
        [Category("Gameplay"), TypeConverter(typeof(GameObjectNameConverter)),DisplayName("Cocon container")]
        public string CoconLinkedToName { get { return coconBinder_.TargetName; } set { coconBinder_.TargetName = value; } }
        private bool isInSpawner_ = false;
        #endregion

        #region Gettable Members
        [Browsable(false),NonSerializable] public bool IsInCocon { get { return coconBinder_.Target != null; } }
        [Browsable(false),NonSerializable]
        public bool IsInSpawner { get { return isInSpawner_; } set { isInSpawner_ = value; } }
        [Browsable(false), NonSerializable] public InventoryOwner InventoryOwnerContainer { get { return coconBinder_.Target; } }
        [Browsable(false),NonSerializable] public float TimeSinceReleasingCocon { get { return timeSinceReleasingCocon_; } }
        [Browsable(false),NonSerializable] public InventoryOwner LastOwner { get { return lastOwner_; } }
		#endregion
		
	#region Initialization
		
		protected override  void InitializeLate() {
			base.InitializeLate();

            BindToCocon();

		}
		
	#endregion
		
	#region Update
		
		protected override  void OnUpdate(UpdateEventArgs e) {
			base.OnUpdate(e);
      // The release timer does not advance while the game is paused or the item is passive.
      if (IsGamePaused) return;
            if (IsPassive)
                return;

            if (!IsInCocon)
            {
                timeSinceReleasingCocon_ += e.TimeStep;
            }
		}
		
		#endregion

        #region Gameplay Management
        /// <summary>
        /// Rejects the item as its own container, then links by the owner's object name and
        /// rebinds.
        /// </summary>
        internal virtual void PutIntoCocon(InventoryOwner cocon)
        {
            if (cocon == this)
            {
                LogWarning("unable to put object into itself!");
                return;
            }
            CoconLinkedToName = cocon.GameObject.Name;
            BindToCocon();
        }

        /// <summary>
        /// Unbinding first keeps the item registered with at most one owner. If the name resolves
        /// to nothing, the item stays unbound and keeps its current gameplay state.
        /// </summary>
        internal void BindToCocon() {
            UnbindFromCocon();
            coconBinder_.Bind(this);
            if (coconBinder_.Target == null)
                return;
            coconBinder_.Target.AddInvItem(this);
            SetGameplayState(GameplayStatesUser.GameplayStates.InInventory);

        }

        internal void UnbindFromCocon()
        {
            if (coconBinder_.Target != null)
            {
                coconBinder_.Target.RemoveInvItem(this);

                coconBinder_.Unbind();
            }
        }

        /// <summary>
        /// Ejects along a random heading around Y. The horizontal unit vector gets Y = 5 and is
        /// scaled by 6, so a heading of (1,0,0) gives (6,30,0). forw is zeroed first, so the item
        /// appears directly above the owner at the ejection offset.
        /// </summary>
        virtual internal void OnReleaseCocon(InventoryOwner coconContainer)
        {
            float distToBlow = 6f;
            Vector3 forw = coconContainer.GameObject.Forward;

            forw.Rotate(Axis.Y,Functions.Radians(Functions.Random(0,360)));
            forw.Normalize();
            Vector3 blowingVel = forw;
            blowingVel.Normalize();
            blowingVel.Y = 5f;
            blowingVel *= distToBlow;
            forw = Vector3.Zero;
            SetPhysicsPosition(coconContainer.GameObject.Position + new Vector3(forw.X, GlobalConfig.COCON_EJECTION_OFFSET_Y, forw.Z));

            BlowingVelocity = blowingVel;
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);
            timeSinceReleasingCocon_ = 0f;
            lastOwner_ = coconContainer;
        }

        /// <summary>
        /// Releases while still bound, then unbinds, which removes the item from the owner's list.
        /// </summary>
        internal void ThrowOutFromCocon(InventoryOwner coconBase)
        {
            OnReleaseCocon(coconBase);
            UnbindFromCocon();

        }

        internal override string GetDebugLabel()
        {
            string outputString = "";
            outputString += base.GetDebugLabel();
            if (Debug.Category == GlobalConfig.DEBUG_CATEGORY_BASIC)
            {
                outputString += "\nIsInCocon: " + IsInCocon;
            }

            return outputString;
        }
        #endregion

    }
}
