// Stand-in for the absent engine: 4x4 matrix for row vectors (translation in the fourth row).
namespace Engine.Math
{
    public struct Matrix4
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix4 FromAffineTransform(AffineTransform transformation)
        {
            Matrix3 b = transformation.Basis;
            Vector3 o = transformation.Origin;
            Matrix4 m = new Matrix4();
            m.M11 = b.M11; m.M12 = b.M12; m.M13 = b.M13;
            m.M21 = b.M21; m.M22 = b.M22; m.M23 = b.M23;
            m.M31 = b.M31; m.M32 = b.M32; m.M33 = b.M33;
            m.M41 = o.X; m.M42 = o.Y; m.M43 = o.Z; m.M44 = 1.0f;
            return m;
        }
    }
}
