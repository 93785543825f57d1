// Stand-in for Unity's Matrix4x4: a 4x4 float matrix (column-major fields mRC) with the identity, TRS, rows,
// the inverse, the product and the direction transform.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public float this[int row, int column]
        {
            get
            {
                // Any index outside 0 to 15 falls to the default case and reads m33 (row 4, column
                // 3 gives 16; row -1, column 0 gives -1), whereas Unity's Matrix4x4 throws
                // IndexOutOfRangeException.
                switch (row + column * 4)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; default: return m33;
                }
            }
            set
            {
                // The same fallback writes m33 for any out-of-range index instead of throwing as
                // Unity does.
                switch (row + column * 4)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; default: m33 = value; break;
                }
            }
        }

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        /// <summary>The matrix that scales, then rotates, then moves.</summary>
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 x = rotation * new Vector3(scale.x, 0f, 0f), y = rotation * new Vector3(0f, scale.y, 0f), z = rotation * new Vector3(0f, 0f, scale.z);
            Matrix4x4 m = identity;
            m.m00 = x.x; m.m10 = x.y; m.m20 = x.z;
            m.m01 = y.x; m.m11 = y.y; m.m21 = y.z;
            m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
            m.m03 = position.x; m.m13 = position.y; m.m23 = position.z;
            return m;
        }

        public void SetRow(int index, Vector4 row)
        {
            this[index, 0] = row.x;
            this[index, 1] = row.y;
            this[index, 2] = row.z;
            this[index, 3] = row.w;
        }

        /// <summary>The direction transformed by the 3x3 part (no translation).</summary>
        public Vector3 MultiplyVector(Vector3 vector)
        {
            return new Vector3(m00 * vector.x + m01 * vector.y + m02 * vector.z,
                m10 * vector.x + m11 * vector.y + m12 * vector.z,
                m20 * vector.x + m21 * vector.y + m22 * vector.z);
        }

        /// <summary>The inverse by Gauss-Jordan elimination; the zero matrix when there is none.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                Matrix4x4 a = this, result = identity;
                for (int column = 0; column < 4; column++)
                {
                    int pivot = column;
                    for (int row = column + 1; row < 4; row++)
                    {
                        if (Mathf.Abs(a[row, column]) > Mathf.Abs(a[pivot, column])) pivot = row;
                    }
                    if (a[pivot, column] == 0f) return new Matrix4x4();
                    for (int k = 0; k < 4; k++)
                    {
                        float swap = a[column, k]; a[column, k] = a[pivot, k]; a[pivot, k] = swap;
                        swap = result[column, k]; result[column, k] = result[pivot, k]; result[pivot, k] = swap;
                    }
                    float scale = 1f / a[column, column];
                    for (int k = 0; k < 4; k++)
                    {
                        a[column, k] *= scale;
                        result[column, k] *= scale;
                    }
                    for (int row = 0; row < 4; row++)
                    {
                        if (row == column) continue;
                        float factor = a[row, column];
                        for (int k = 0; k < 4; k++)
                        {
                            a[row, k] -= factor * a[column, k];
                            result[row, k] -= factor * result[column, k];
                        }
                    }
                }
                return result;
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 result = new Matrix4x4();
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++) sum += a[row, k] * b[k, column];
                    result[row, column] = sum;
                }
            }
            return result;
        }
    }
}
