// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): not XNA itself; holds only what this game calls.
using System;
using System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>Row-vector convention as in XNA; the work is handed on to System.Numerics.Matrix4x4, whose fields map 1:1.</summary>
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        internal Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        static Matrix From(Matrix4x4 m)
        {
            return new Matrix(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                              m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        }

        Matrix4x4 ToNumerics()
        {
            return new Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        static System.Numerics.Vector3 N(Vector3 v) { return new System.Numerics.Vector3(v.X, v.Y, v.Z); }

        public static Matrix Identity { get { return From(Matrix4x4.Identity); } }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return From(Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Matrix CreateScale(float scale) { return From(Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateTranslation(float x, float y, float z) { return From(Matrix4x4.CreateTranslation(x, y, z)); }
        public static Matrix CreateTranslation(Vector3 position) { return From(Matrix4x4.CreateTranslation(N(position))); }
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(Matrix4x4.CreateLookAt(N(cameraPosition), N(cameraTarget), N(cameraUpVector)));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        /// <summary>A singular matrix gives the zero matrix; never throws.</summary>
        public static Matrix Invert(Matrix matrix)
        {
            Matrix4x4 result;
            return Matrix4x4.Invert(matrix.ToNumerics(), out result) ? From(result) : new Matrix();
        }

        public static Matrix Transpose(Matrix matrix) { return From(Matrix4x4.Transpose(matrix.ToNumerics())); }

        public static Matrix operator *(Matrix a, Matrix b) { return From(a.ToNumerics() * b.ToNumerics()); }
        public static bool operator ==(Matrix a, Matrix b) { return a.Equals(b); }
        public static bool operator !=(Matrix a, Matrix b) { return !a.Equals(b); }

        public bool Equals(Matrix o)
        {
            return M11 == o.M11 && M12 == o.M12 && M13 == o.M13 && M14 == o.M14
                && M21 == o.M21 && M22 == o.M22 && M23 == o.M23 && M24 == o.M24
                && M31 == o.M31 && M32 == o.M32 && M33 == o.M33 && M34 == o.M34
                && M41 == o.M41 && M42 == o.M42 && M43 == o.M43 && M44 == o.M44;
        }

        public override bool Equals(object obj) { return obj is Matrix m && Equals(m); }

        public override int GetHashCode()
        {
            return HashCode.Combine(HashCode.Combine(M11, M12, M13, M14), HashCode.Combine(M21, M22, M23, M24),
                                    HashCode.Combine(M31, M32, M33, M34), HashCode.Combine(M41, M42, M43, M44));
        }
    }
}
