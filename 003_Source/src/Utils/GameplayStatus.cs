/*
 * Tracks a value bounded by zero and a maximum. Internal increase and decrease calls fill the
 * caller's event-args object and raise changed, reached-zero and reached-full events. A per-frame
 * update applies a signed auto-regeneration speed through those same calls. The value is clamped
 * only after the changed event fires, so a change handler can see a value below zero or above the
 * maximum.
 */
using System;

using Engine.Framework;
using Engine.Math;

using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.Utils
{
    public class GameplayStatusEventArgs : System.EventArgs
    {
        public float PrevVal 
        {
            get { return prevVal_; }
            set { prevVal_ = value; }
        }

        public float NewVal 
        {
            get { return newVal_; }
            set { newVal_ = value; }
        }

        public float DeltaVal 
        {
            get { return deltaVal_; }
            set { deltaVal_ = value; }
        }

        public Weapon Weapon
        {
            get { return weapon_; }
        }

        public GameplayStatusEventArgs(Weapon weapon)
        {
            weapon_ = weapon;
        }

        Weapon weapon_;

        float prevVal_;
        float newVal_;
        float deltaVal_;

    }


    public class GameplayStatus
    {
        public event ValueReachesZeroEventHandler HandlerValueReachesZero;
        public event ValueReachesFullEventHandler HandlerValueReachesFull;
        public event ValueChangedEventHandler HandlerValueChanged;

        [NonSerializable]
        public float Value
        {
            get { return currValue_; }
        }

        [NonSerializable]
        public int ValueInt
        {
            get { return Functions.Round(currValue_); }
        }

        [NonSerializable]
        public float Value01
        {
        get
        {
            // A zero maximum returns 0 instead of dividing. Otherwise, for example, 30 of 120
            // gives 0.25, clamped to the range 0 to 1.
            if (MaxValue == 0.0f) return 0.0f;

            float currVal01 = currValue_ / MaxValue;
            currVal01 = Functions.Clamp(currVal01, 0.0f, 1.0f);
            return currVal01;
        }
        }

        [NonSerializable]
        public float MaxValue
        {
            get { return maxValue_; }
            // Lowering the maximum pulls the current value down to it without raising any event.
            set { maxValue_ = value; currValue_ = Functions.Min(currValue_, maxValue_); }
        }

        [NonSerializable]
        public float AutoRegenerationSpeed
        {
            get { return autoRegenerationSpeed_; }
            set { autoRegenerationSpeed_ = value; }
        }

        internal float DecreaseByValue(float value, GameplayStatusEventArgs e)
        {
            // An empty value returns 0 without filling the event args. Example: value 10 decreased
            // by 25 gives change 25 and NewVal -15, then clamps to 0 and raises reached-zero. The
            // unclamped 25 is returned.
            if (currValue_ <= 0.0f) return 0.0f;

            float oldCurrValue = currValue_;
            
            currValue_ -= value;

            float change = oldCurrValue - currValue_;

            e.PrevVal = oldCurrValue;
            e.NewVal = currValue_;
            e.DeltaVal = -change;

            if (currValue_ != oldCurrValue)
            {
                if (HandlerValueChanged != null)
                {
                    HandlerValueChanged(e);
                }
            }

            if (currValue_ <= 0.0f)
            {
                currValue_ = 0.0f;

                if (HandlerValueReachesZero != null)
                {
                    HandlerValueReachesZero(e);
                }
            }

            return change;
        }

        internal float IncreaseByValue(float value, GameplayStatusEventArgs e)
        {
            // Example: value 90 with maximum 100 increased by 25 gives change 25 and NewVal 115,
            // then clamps to 100 and raises reached-full. A full value returns 0 and raises
            // nothing.
            if (currValue_ >= maxValue_) return 0.0f;

            float oldCurrValue = currValue_;

            currValue_ += value;

            float change = currValue_ - oldCurrValue;

            e.PrevVal = oldCurrValue;
            e.NewVal = currValue_;
            e.DeltaVal = change;

            if (currValue_ != oldCurrValue)
            {
                if (HandlerValueChanged != null)
                {
                    HandlerValueChanged(e);
                }
            }

            if (currValue_ >= maxValue_)
            {
                currValue_ = maxValue_;

                if (HandlerValueReachesFull != null)
                {
                    HandlerValueReachesFull(e);
                }
            }

            return change;
        }

        internal void SetMaxValue()
        {
            currValue_ = maxValue_;
            
            if (HandlerValueReachesFull != null)
            {
                // Events raised here and on reset carry a null weapon and zero values.
                HandlerValueReachesFull(new GameplayStatusEventArgs(null));
            }
        }

        internal void ChangeMaxValue(float maxValue)
        {
            // Keeps the fill ratio. For example, 50 of 100 with a new maximum of 200 becomes 100.
            // An old maximum of 0 gives ratio 0, so the value becomes 0.
            float old01 = Value01;
            MaxValue = maxValue;
            currValue_ = old01 * maxValue;
        }

        internal void ResetCurrentValue()
        {
            currValue_ = 0.0f;

            if (HandlerValueChanged != null)
            {
                HandlerValueChanged(new GameplayStatusEventArgs(null));
            }
        }

        internal void OnUpdate(UpdateEventArgs e)
        {
            // A positive speed regenerates and a negative one drains, both scaled by the time
            // step. For example, a speed of -2 with a step of 0.5 decreases the value by 1.
            if (autoRegenerationSpeed_ == 0.0f) return;

            if (autoRegenerationSpeed_ > 0.0f)
            {
                IncreaseByValue( autoRegenerationSpeed_ * e.TimeStep, new GameplayStatusEventArgs(null));

            }
            else
            {
                DecreaseByValue( -autoRegenerationSpeed_ * e.TimeStep, new GameplayStatusEventArgs(null));
            }
        }

        float currValue_;
        float maxValue_;
        float autoRegenerationSpeed_;

    }
}
