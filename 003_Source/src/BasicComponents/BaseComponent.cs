/*
 * Gives game components shared behaviour. OnLoad and OnStart forward to the InitializeEarly and
 * InitializeLate hooks. The late hook caches the level manager and a random time offset. Each
 * update is skipped while that manager reports a pause; otherwise the interval actions advance by
 * the frame time step before the engine's update runs. Subclasses also get empty hooks for pause
 * changes, game end, cloning and debug labels, plus warning logging and a radius query.
 */
namespace GartaLix.ObjectSystem.BasicComponents
{
 #region Using Directives

using System.ComponentModel;

using Engine;
using Engine.Framework;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils;

 #endregion

    /// <summary>
    /// This class is a collection of common methods
    /// used in most components.
    /// </summary>
    [GameObjectComponent]
    public abstract class BaseComponent : Engine.ObjectSystem.Component, GartaLix.ObjectSystem.Interfaces.ICloningListener
    {
        private LevelManager levelManager_;

        /// <summary>
        /// Advanced only from OnUpdate, so its actions stop while the game is paused.
        /// </summary>
        private IntervalActionManager intervalActionsMgr_ = new IntervalActionManager();

        /// <summary>
        /// Set in InitializeLate; stays 0 until OnStart has run.
        /// </summary>
        private float randomTimeOffset_ = 0;


        [Browsable(false)]
        [NonSerializable]
        internal LevelManager LevelMgr { get { return levelManager_; } }

        [Browsable(false)]
        [NonSerializable]
        public IntervalActionManager IntervalActionsMgr { get { return intervalActionsMgr_; } }

        [Browsable(false)]
        [NonSerializable]
        protected float RandomTimeOffset { get { return randomTimeOffset_; } }




        /// <summary>
        /// Initialized relevant components.
        /// Override OnStart() instead, seriously.
        /// </summary>
        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);
            InitializeEarly(e);
        }
        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);
            InitializeLate();
        }
        /// <summary>
        /// Runs from OnLoad, before InitializeLate, so LevelMgr is still null here and IsGamePaused
        /// reads false.
        /// </summary>
        protected virtual void InitializeEarly(LoadEventArgs e)
        {
        }
        /// <summary>
        /// Overrides should call this base so LevelMgr and RandomTimeOffset get set. LevelMgr can
        /// stay null, which IsGamePaused treats as not paused. The offset is drawn between 0 and
        /// 1000.
        /// </summary>
        protected virtual void InitializeLate()
        {
            levelManager_ = GameWorld.Components.TryGetItemOfType<LevelManager>();
            randomTimeOffset_ = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0, 1000);
        }

        /// <summary>
        /// Called to fetch data to be shown as an actor label.
        /// </summary>
        internal virtual string GetDebugLabel()
        {
            return "";
        }

        [Browsable(false)]
        public bool IsGamePaused
        {
            get { return levelManager_ != null && levelManager_.IsGamePaused; }
        }

        /// <summary>
        /// Called when player pauses/unpauses the game.
        /// </summary>
        internal virtual void OnPauseChanged(bool isGamePaused)
        {
        }

        internal virtual void OnGameFinished(LevelManager.LevelStatus status)
        {
        }

        public virtual void OnClone()
        {
        }

        /// <summary>
        /// The early return also skips base.OnUpdate, so nothing further in the update chain runs
        /// for a paused frame.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            // pause, if set
            if (IsGamePaused)
                return;

            // actions
            if (intervalActionsMgr_ != null)
                intervalActionsMgr_.Update(e.TimeStep);

            // base
            base.OnUpdate(e);
        }

        /// <summary>
        /// Tags the message with the concrete component's runtime type name. The object name is
        /// left empty when there is no GameObject.
        /// </summary>
        protected void LogWarning(string msg)
        {
            string go = "";
            if (GameObject != null)
                go = GameObject.Name;
            string compo = GetType().Name;
            SoltaNia.Utils.SimpleLogger.Warning(compo, go, msg, true);
        }

        /// <summary>
        /// Gets physical radius of an object, if applicable.
        /// </summary>
        internal float GetPhysicalRadius()
        {
            // Only a component that is itself a BulletRobot has a radius; every other component
            // reports 0.
            BulletRobot body = this as BulletRobot;
            if (body == null)
                return 0;

            return body.RigidBodyRadius;
        }
    }

}
