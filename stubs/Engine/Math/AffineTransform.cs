// Stand-in for the absent engine: affine transformation of row vectors, p' = p * Basis + Origin.
namespace Engine.Math
{
    public struct AffineTransform
    {
        public Matrix3 Basis;
        public Vector3 Origin;

        public static readonly AffineTransform Identity = new AffineTransform(Matrix3.Identity, Vector3.Zero);

        public AffineTransform(Matrix3 basis, Vector3 origin)
        {
            Basis = basis;
            Origin = origin;
        }

        /// <summary>The local Z axis in parent space.</summary>
        public Vector3 Forward
        {
            get { return new Vector3(Basis.M31, Basis.M32, Basis.M33); }
        }

        /// <summary>The scale along each axis: the lengths of the basis rows.</summary>
        public Vector3 ScaleComponent
        {
            get
            {
                return new Vector3(
                    new Vector3(Basis.M11, Basis.M12, Basis.M13).Length,
                    new Vector3(Basis.M21, Basis.M22, Basis.M23).Length,
                    new Vector3(Basis.M31, Basis.M32, Basis.M33).Length);
            }
        }

        public static AffineTransform Translation(Vector3 offset)
        {
            return new AffineTransform(Matrix3.Identity, offset);
        }

        public static AffineTransform Scaling(Vector3 scale)
        {
            return new AffineTransform(Matrix3.Scaling(scale), Vector3.Zero);
        }

        public static AffineTransform Rotation(Axis axis, float angle)
        {
            return new AffineTransform(Matrix3.Rotation(axis, angle), Vector3.Zero);
        }

        /// <summary>The transformation applying each given one in turn, the first one first.</summary>
        public static AffineTransform Concat(params AffineTransform[] transformations)
        {
            AffineTransform result = Identity;
            foreach (AffineTransform transformation in transformations)
            {
                result.Concat(transformation);
            }
            return result;
        }

        public static AffineTransform Inverse(AffineTransform transformation)
        {
            transformation.Invert();
            return transformation;
        }

        /// <summary>Appends the other transformation: this one is applied first, then the other.</summary>
        public void Concat(AffineTransform other)
        {
            Basis = Basis * other.Basis;
            Origin = Origin * other.Basis + other.Origin;
        }

        public void Invert()
        {
            Basis = Matrix3.Invert(Basis);
            Origin = -(Origin * Basis);
        }

        /// <summary>Appends a scaling.</summary>
        public void Scale(Vector3 scale)
        {
            Concat(Scaling(scale));
        }

        /// <summary>Appends a translation.</summary>
        public void Translate(Vector3 offset)
        {
            Origin += offset;
        }
    }
}
