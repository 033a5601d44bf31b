// Stand-in for the engine's Matrix4x4 (no engine is served here): column vectors, fields mRC, indexer [row, column].
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        // Declared column by column, as the engine stores them; the indexers rely on this order.
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        /// <summary>
        /// An index outside 0 to 15 throws the span's IndexOutOfRangeException with its default
        /// message, where Unity throws one that reads "Invalid matrix index!".
        /// </summary>
        public float this[int index]
        {
            get => MemoryMarshal.CreateSpan(ref m00, 16)[index];
            set => MemoryMarshal.CreateSpan(ref m00, 16)[index] = value;
        }

        public float this[int row, int column]
        {
            get => this[Index(row, column)];
            set => this[Index(row, column)] = value;
        }

        public static Matrix4x4 zero => default;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 c0 = q * new Vector3(s.x, 0f, 0f), c1 = q * new Vector3(0f, s.y, 0f), c2 = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4
            {
                m00 = c0.x, m10 = c0.y, m20 = c0.z,
                m01 = c1.x, m11 = c1.y, m21 = c1.z,
                m02 = c2.x, m12 = c2.y, m22 = c2.z,
                m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f,
            };
        }

        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) => this = TRS(pos, q, s);

        public Matrix4x4 inverse => Inverse(this);

        /// <summary>General inverse (Gauss-Jordan in double precision); zero for a singular matrix, as in the engine.</summary>
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            var a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    a[r, c] = m[r, c];
                a[r, r + 4] = 1.0;
            }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++)
                    if (Math.Abs(a[r, c]) > Math.Abs(a[p, c]))
                        p = r;
                if (Math.Abs(a[p, c]) < 1e-14)
                    return zero;
                double scale = 1.0 / a[p, c];
                for (int k = 0; k < 8; k++)
                {
                    double pivotRow = a[p, k];
                    a[p, k] = a[c, k];
                    a[c, k] = pivotRow * scale;
                }
                for (int r = 0; r < 4; r++)
                {
                    double f = r == c ? 0.0 : a[r, c];
                    for (int k = 0; k < 8; k++)
                        a[r, k] -= f * a[c, k];
                }
            }
            Matrix4x4 result = default;
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    result[r, c] = (float)a[r, c + 4];
            return result;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);
        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = default;
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }

        /// <summary>Approximate, as in the engine: each column pair must differ by a squared length below ~1e-10.</summary>
        public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
        {
            for (int c = 0; c < 4; c++)
            {
                float sum = 0f;
                for (int r = 0; r < 4; r++)
                    sum += (a[r, c] - b[r, c]) * (a[r, c] - b[r, c]);
                if (sum >= 9.99999944E-11f)
                    return false;
            }
            return true;
        }

        public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !(a == b);

        public bool Equals(Matrix4x4 other) => MemoryMarshal.CreateSpan(ref m00, 16).SequenceEqual(MemoryMarshal.CreateSpan(ref other.m00, 16));

        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

        public override int GetHashCode() => HashCode.Combine(m00, m11, m22, m33, m03, m13, m23, m01);

        public override string ToString()
        {
            string s = "";
            for (int r = 0; r < 4; r++)
                s += string.Format(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
            return s;
        }

        private static int Index(int row, int column) =>
            (uint)row < 4 && (uint)column < 4 ? row + column * 4 : throw new IndexOutOfRangeException("Invalid matrix index!");
    }
}
