// Stand-in for the absent engine: the framework's event arguments and delegates.
using System;
using Engine.Graphics;

namespace Engine.Framework
{
    /// <summary>
    /// Reports the progress of a long operation, from 0 to 1.
    /// </summary>
    public delegate void ProgressDelegate(float progress);

    /// <summary>
    /// Arguments of an update: the time since the start and the step since the last update, in seconds.
    /// </summary>
    public class UpdateEventArgs : EventArgs
    {
        private readonly float time_;
        private readonly float timeStep_;

        public UpdateEventArgs(float time, float timeStep)
        {
            this.time_ = time;
            this.timeStep_ = timeStep;
        }

        public float Time
        {
            get { return this.time_; }
        }

        public float TimeStep
        {
            get { return this.timeStep_; }
        }
    }

    /// <summary>
    /// Arguments of a render pass over one layer.
    /// </summary>
    public class RenderEventArgs : EventArgs
    {
        private readonly Renderer renderer_;
        private readonly Camera camera_;
        private readonly RenderLayers layer_;
        private readonly RenderOptions renderOptions_;

        public RenderEventArgs(Renderer renderer, Camera camera, RenderLayers layer, RenderOptions renderOptions)
        {
            this.renderer_ = renderer;
            this.camera_ = camera;
            this.layer_ = layer;
            this.renderOptions_ = renderOptions;
        }

        public Renderer Renderer
        {
            get { return this.renderer_; }
        }

        public Camera Camera
        {
            get { return this.camera_; }
        }

        public RenderLayers Layer
        {
            get { return this.layer_; }
        }

        public RenderOptions RenderOptions
        {
            get { return this.renderOptions_; }
        }
    }

    /// <summary>
    /// Arguments of a paint of the current game state.
    /// </summary>
    public class PaintEventArgs : EventArgs
    {
        private readonly Renderer renderer_;

        public PaintEventArgs(Renderer renderer)
        {
            this.renderer_ = renderer;
        }

        public Renderer Renderer
        {
            get { return this.renderer_; }
        }
    }

    /// <summary>
    /// Arguments of a typed character.
    /// </summary>
    public class CharacterInputEventArgs : EventArgs
    {
        public CharacterInputEventArgs(char character)
        {
        }

        public bool Handled { get; set; }
    }
}
