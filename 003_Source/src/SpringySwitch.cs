/*
 * Moves an object between two editor-defined poses, "off" and "on", using the spring channels of
 * its base component. Each pose is a SpringyState holding a position, rotation, scale and dissolve
 * value, each with its own delay, and the editor properties read and write those fields directly.
 * SetStitchState picks one pose and passes each value to the matching base spring setter, but only
 * for channels enabled on the base. SpringySwitchInTime flips between the poses on its own,
 * holding each one for a configurable number of seconds.
 */
using System;
using System.ComponentModel;

using Engine;
using Engine.Audio;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;

using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem
{
    /// <summary>
    /// 
    /// spring on/off stitch
    /// 
    /// </summary>
    [GameObjectComponentAttribute]
    public class SpringySwitch : GartaLix.ObjectSystem.BasicComponents.DestroyableComponent
    {

        #region Properties

        /// <summary>
        /// Each property here reads or writes a field of stateOff_, so editor changes go straight
        /// into the stored pose.
        /// </summary>
        [Category("State Off")]
        public Vector3 StateOffPos { get { return stateOff_.Pos; } set { stateOff_.Pos = value; } }

        [Category("State Off")]
        public Euler StateOffRot { get { return stateOff_.Rot; } set { stateOff_.Rot = value; } }

        [Category("State Off")]
        public Vector3 StateOffScale { get { return stateOff_.Scale; } set { stateOff_.Scale = value; } }

        [Category("State Off")]
        public float StateOffDissolve { get { return stateOff_.Dissolve; } set { stateOff_.Dissolve = value; } }

        [Category("State Off delays")]
        public float StateOffPosDelay { get { return stateOff_.DelayPos; } set { stateOff_.DelayPos = value; } }

        [Category("State Off delays")]
        public float StateOffRotDelay { get { return stateOff_.DelayRot; } set { stateOff_.DelayRot = value; } }

        [Category("State Off delays")]
        public float StateOffScaleDelay { get { return stateOff_.DelayScale; } set { stateOff_.DelayScale = value; } }

        [Category("State Off delays")]
        public float StateOffDissolveDelay { get { return stateOff_.DelayDissolve; } set { stateOff_.DelayDissolve = value; } }


        [Category("State On")]
        public Vector3 StateOnPos { get { return stateOn_.Pos; } set { stateOn_.Pos = value; } }

        [Category("State On")]
        public Euler StateOnRot { get { return stateOn_.Rot; } set { stateOn_.Rot = value; } }

        [Category("State On")]
        public Vector3 StateOnScale { get { return stateOn_.Scale; } set { stateOn_.Scale = value; } }

        [Category("State On")]
        public float StateOnDissolve { get { return stateOn_.Dissolve; } set { stateOn_.Dissolve = value; } }

        [Category("State On delays")]
        public float StateOnPosDelay { get { return stateOn_.DelayPos; } set { stateOn_.DelayPos = value; } }

        [Category("State On delays")]
        public float StateOnRotDelay { get { return stateOn_.DelayRot; } set { stateOn_.DelayRot = value; } }

        [Category("State On delays")]
        public float StateOnScaleDelay { get { return stateOn_.DelayScale; } set { stateOn_.DelayScale = value; } }

        [Category("State On delays")]
        public float StateOnDissolveDelay { get { return stateOn_.DelayDissolve; } set { stateOn_.DelayDissolve = value; } }

        #endregion

        #region Members

        /// <summary>
        /// One SpringyState per pose; SetStitchState reads whichever one is requested.
        /// </summary>
        private GartaLix.ObjectSystem.BasicComponents.SpringyState stateOff_ = new GartaLix.ObjectSystem.BasicComponents.SpringyState();
        private GartaLix.ObjectSystem.BasicComponents.SpringyState stateOn_ = new GartaLix.ObjectSystem.BasicComponents.SpringyState();

        #endregion

        #region Methods

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
        }

        /// <summary>
        /// Channels whose Enable flag is off are left untouched, so they keep their current spring
        /// target; rotation is passed as separate X, Y and Z angles with a single delay.
        /// </summary>
        public void SetStitchState(bool stateOn)
        {
            GartaLix.ObjectSystem.BasicComponents.SpringyState state = stateOn ? stateOn_ : stateOff_;

            if(EnableSpringyPosition)
                SetSpringyPosition(state.Pos, state.DelayPos);
            if(EnableSpringyRotation)
                SetSpringyRotation(state.Rot.X, state.Rot.Y, state.Rot.Z, state.DelayRot);
            if(EnableSpringyScale)
                SetSpringyScaleXYZ(state.Scale, state.DelayScale);
            if(EnableSpringyDissolve)
                SetSpringyDissolve(state.Dissolve, state.DelayDissolve);
        }

        #endregion
    }

    /// <summary>
    /// 
    /// spring on/off stitch in time
    /// 
    /// </summary>
    [GameObjectComponentAttribute]
    public class SpringySwitchInTime : SpringySwitch
    {
        #region Properties

        /// <summary>
        /// Both durations are clamped to be non-negative; setting -2 stores 0.
        /// </summary>
        [Category("Trigger")]
        public float StateTimeOff { get { return stateTimeOff_; } set { stateTimeOff_ = Math.Max(value, 0); } }
        [Category("Trigger")]
        public float StateTimeOn { get { return stateTimeOn_; } set { stateTimeOn_ = Math.Max(value, 0); } }

        #endregion

        #region Members

        /// <summary>
        /// The timer starts at 0, so the first update switches to "on" at once. This bool stateOn_
        /// is this class's own flag and is separate from the base's SpringyState field of the same
        /// name.
        /// </summary>
        private float localTimer_ = 0;
        private float stateTimeOff_ = 1;
        private float stateTimeOn_ = 1;
        private bool stateOn_ = false;

        #endregion

        #region Methods

        /// <summary>
        /// With a step of 0.016, the timer goes from 0 to -0.016 and the flag becomes true. The
        /// timer is reset to StateTimeOn (1 by default) and the on pose is applied. About 1 second
        /// later the switch goes back to off. Any overshoot below zero is dropped because the timer
        /// is reassigned rather than added to. With both durations at 0, the state toggles on every
        /// update.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            
            localTimer_ -= e.TimeStep;
            if (localTimer_ > 0)
                return;

            stateOn_ = !stateOn_;
            localTimer_ = stateOn_ ? stateTimeOn_ : stateTimeOff_;

            SetStitchState(stateOn_);
        }

        #endregion
    }

}
