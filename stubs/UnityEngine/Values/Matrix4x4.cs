// Stand-in of UnityEngine.Matrix4x4 (engine stand-in): a 4x4 float matrix with a real inverse.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // Copied on write, so copies of the struct never share their values.
        private float[] _m;

        public float this[int row, int column]
        {
            // A never-written matrix gives 0 for any indices here, and a written one checks only
            // the flat index, so [0,5] reads [1,1]; Unity throws for both.
            get { return _m == null ? 0f : _m[row * 4 + column]; }
            set
            {
                var m = _m == null ? new float[16] : (float[])_m.Clone();
                m[row * 4 + column] = value;
                _m = m;
            }
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            var x = this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3];
            var y = this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3];
            var z = this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3];
            var w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
            // Unity divides by w even when it is 0; this stub then returns x, y, z as they are.
            return w == 0f ? new Vector3(x, y, z) : new Vector3(x / w, y / w, z / w);
        }

        public Vector4 GetRow(int row)
        {
            return new Vector4(this[row, 0], this[row, 1], this[row, 2], this[row, 3]);
        }

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives the zero matrix.
        public Matrix4x4 inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        a[r, c] = this[r, c];
                    }
                    a[r, 4 + r] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                    {
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        {
                            pivot = r;
                        }
                    }
                    if (Math.Abs(a[pivot, col]) < 1e-12)
                    {
                        return new Matrix4x4();
                    }
                    for (int c = 0; c < 8; c++)
                    {
                        var t = a[col, c];
                        a[col, c] = a[pivot, c];
                        a[pivot, c] = t;
                    }
                    var p = a[col, col];
                    for (int c = 0; c < 8; c++)
                    {
                        a[col, c] /= p;
                    }
                    for (int r = 0; r < 4; r++)
                    {
                        if (r != col && a[r, col] != 0.0)
                        {
                            var f = a[r, col];
                            for (int c = 0; c < 8; c++)
                            {
                                a[r, c] -= f * a[col, c];
                            }
                        }
                    }
                }
                var result = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        result[r, c] = (float)a[r, 4 + c];
                    }
                }
                return result;
            }
        }
    }
}
