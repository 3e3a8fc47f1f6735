// Engine stand-in: 4x4 transformation matrix (column vectors, M * p) used by the game's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Matrix4x4, this stub has no identity property, no == or != operator, and no
	/// MultiplyVector, transpose or determinant.
	/// </summary>
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		// mRC: row R, column C.
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		/// <summary>Elements in column-major order (index = row + column * 4).</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
				}
				throw new IndexOutOfRangeException("Invalid matrix index!");
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public Vector4 GetColumn(int i)
		{
			return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]);
		}

		/// <summary>Translation * Rotation * Scale.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
			float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
			float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1f - 2f * (yy + zz)) * s.x;
			m.m10 = 2f * (xy + wz) * s.x;
			m.m20 = 2f * (xz - wy) * s.x;
			m.m01 = 2f * (xy - wz) * s.y;
			m.m11 = (1f - 2f * (xx + zz)) * s.y;
			m.m21 = 2f * (yz + wx) * s.y;
			m.m02 = 2f * (xz + wy) * s.z;
			m.m12 = 2f * (yz - wx) * s.z;
			m.m22 = (1f - 2f * (xx + yy)) * s.z;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>General inverse by cofactors; a singular matrix gives zero.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				float s0 = m00 * m11 - m10 * m01;
				float s1 = m00 * m12 - m10 * m02;
				float s2 = m00 * m13 - m10 * m03;
				float s3 = m01 * m12 - m11 * m02;
				float s4 = m01 * m13 - m11 * m03;
				float s5 = m02 * m13 - m12 * m03;
				float c5 = m22 * m33 - m32 * m23;
				float c4 = m21 * m33 - m31 * m23;
				float c3 = m21 * m32 - m31 * m22;
				float c2 = m20 * m33 - m30 * m23;
				float c1 = m20 * m32 - m30 * m22;
				float c0 = m20 * m31 - m30 * m21;
				float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0f)
					return zero;
				float k = 1f / det;
				Matrix4x4 r = new Matrix4x4();
				r.m00 = (m11 * c5 - m12 * c4 + m13 * c3) * k;
				r.m01 = (-m01 * c5 + m02 * c4 - m03 * c3) * k;
				r.m02 = (m31 * s5 - m32 * s4 + m33 * s3) * k;
				r.m03 = (-m21 * s5 + m22 * s4 - m23 * s3) * k;
				r.m10 = (-m10 * c5 + m12 * c2 - m13 * c1) * k;
				r.m11 = (m00 * c5 - m02 * c2 + m03 * c1) * k;
				r.m12 = (-m30 * s5 + m32 * s2 - m33 * s1) * k;
				r.m13 = (m20 * s5 - m22 * s2 + m23 * s1) * k;
				r.m20 = (m10 * c4 - m11 * c2 + m13 * c0) * k;
				r.m21 = (-m00 * c4 + m01 * c2 - m03 * c0) * k;
				r.m22 = (m30 * s4 - m31 * s2 + m33 * s0) * k;
				r.m23 = (-m20 * s4 + m21 * s2 - m23 * s0) * k;
				r.m30 = (-m10 * c3 + m11 * c1 - m12 * c0) * k;
				r.m31 = (m00 * c3 - m01 * c1 + m02 * c0) * k;
				r.m32 = (-m30 * s3 + m31 * s1 - m32 * s0) * k;
				r.m33 = (m20 * s3 - m21 * s1 + m22 * s0) * k;
				return r;
			}
		}

		/// <summary>Transforms a point, with the projective divide.</summary>
		public Vector3 MultiplyPoint(Vector3 p)
		{
			float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			// When w is 0 the coordinates come back undivided here, whereas Unity always
			// multiplies by 1/w and so gives infinities or NaN in that case.
			if (w != 0f && w != 1f)
			{
				float k = 1f / w;
				x *= k;
				y *= k;
				z *= k;
			}
			return new Vector3(x, y, z);
		}

		/// <summary>Transforms a point by the affine part only.</summary>
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
						sum += a[i, k] * b[k, j];
					r[i, j] = sum;
				}
			}
			return r;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++)
				if (!this[i].Equals(other[i]))
					return false;
			return true;
		}

		public override bool Equals(object other)
		{
			return other is Matrix4x4 && Equals((Matrix4x4)other);
		}

		public override int GetHashCode()
		{
			return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		}

		public override string ToString()
		{
			string s = "";
			for (int r = 0; r < 4; r++)
				s += string.Format(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
			return s;
		}
	}
}
