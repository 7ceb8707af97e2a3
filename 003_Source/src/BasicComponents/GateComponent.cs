/*
 * Shows or hides a named blocking element by driving its dissolve value, while the object carrying
 * this component stays invisible. Two linearly moving values set the dissolve: a lower bound, plus
 * a noise spread scaled by smoothed pseudo-noise over time. CloseGate raises both so the element
 * appears with a flickering edge; OpenGate drops both to 0 so it dissolves away. Both values start
 * at 0, so the element starts dissolved until CloseGate is called.
 */
using System.ComponentModel;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Tools;
using Engine.Framework;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem.BasicComponents
{
    [GameObjectComponent]
    public class GateComponent : BaseComponent
    {
        #region members
        float noiseFreq_ = 4;
        PseudoNoiseGen noiseCtrl_ = new PseudoNoiseGen(1143241, 35);
        DynamicFloat lowerBound_ = new DynamicFloat(0);
        DynamicFloat noiseSpread_ = new DynamicFloat(0);
        #endregion

        #region properties
        string blockingElementName_;
        [TypeConverter(typeof(GameObjectNameConverter))]
        [DisplayName("Blocking Element Name")]
        public string BlockingElementName
        {
            get { return blockingElementName_; }
            set { blockingElementName_ = value; }
        }

        GameObject blockingElement_;
        #endregion

        #region lifecycle
        protected override void InitializeLate()
        {
            base.InitializeLate();

            base.GameObject.MeshRenderer.Visible = false;

            // Null when no object has this name; OnUpdate then still advances the values but
            // touches nothing.
            blockingElement_ = base.GameWorld.GameObjects.TryGetNamedItem(BlockingElementName);

            noiseCtrl_.SetFrequency(noiseFreq_);
            lowerBound_.InitializeLinear(1, true);
            noiseSpread_.InitializeLinear(1, true);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            lowerBound_.Update(e.TimeStep);
            noiseSpread_.Update(e.TimeStep);

            if (blockingElement_ == null)
                return;

            // When closed, the values are 0.6 and 0.4, so a noise magnitude of 0.5 gives coverage
            // 0.8 and a dissolve of 0.2. When open, both values reach 0 and the dissolve is 1.
            float dissolveValue = 1.0f - (lowerBound_.GetValue() + Functions.Abs(noiseCtrl_.CoherentNoiseSmooth(e.Time)) * noiseSpread_.GetValue());
            blockingElement_.MeshRenderer.Dissolve = dissolveValue;

            // The element's renderer is hidden once the dissolve reaches 0.99, so a fully opened
            // gate's element is not rendered.
            blockingElement_.MeshRenderer.Visible = blockingElement_.MeshRenderer.Dissolve < 0.99f;
        }
        #endregion

        #region methods
        public void OpenGate()
        {
            if (GameObject == null)
                return;

            // Moves the gate object to Y -100; CloseGate puts it back at 0.
            Vector3 pos = GameObject.Position;
            pos.Y = -100;
            GameObject.Position = pos;

            noiseCtrl_.CoherentNoiseSmooth(0);
            lowerBound_.SetValue(0);
            noiseSpread_.SetValue(0);


        }

        public void CloseGate()
        {
            if (GameObject == null)
                return;

            Vector3 pos = GameObject.Position;
            pos.Y = 0;
            GameObject.Position = pos;

            lowerBound_.SetValue(0.6f);
            noiseSpread_.SetValue(0.4f);
        }
        #endregion methods
    }
}
