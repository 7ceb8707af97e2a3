/*
 * Holds position, rotation, scale and a dissolve value, each paired with its own delay; scale
 * defaults to one, the others to zero.
 */
using Engine.Math;

namespace GartaLix.ObjectSystem.BasicComponents
{
    public class SpringyState
    {
        public Vector3 Pos = new Vector3( 0, 0, 0 );
        public Euler Rot = new Euler( 0, 0, 0, EulerOrder.XYZ );
        public Vector3 Scale = new Vector3( 1, 1, 1 );
        public float Dissolve = 0;

        public float DelayPos;
        public float DelayRot;
        public float DelayScale;
        public float DelayDissolve;
    }
}
