// Stand-in for the Unity engine's value types (vectors, rotations, colours, rectangles, bounds,
// Mathf and Random), written from what the game's scripts call. Plain math, no rendering.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
		public float magnitude { get { return Mathf.Sqrt( x * x + y * y ); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2( x / m, y / m ) : zero; } }

		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
		public static bool operator ==( Vector2 a, Vector2 b ) { return ( a - b ).magnitude < 1e-5f; }
		public static bool operator !=( Vector2 a, Vector2 b ) { return !( a == b ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		/// <summary>
		/// Equals allows the same tolerance as == in this stub, unlike Unity, where Equals compares
		/// the components exactly.
		/// </summary>
		public override bool Equals( object o ) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ ( y.GetHashCode() << 2 ); }
		public override string ToString() { return "(" + x.ToString( "0.0" ) + ", " + y.ToString( "0.0" ) + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }

		public float this[int i]
		{
			// Any index other than 0 or 1 reads z in this stub, unlike Unity, which throws for an
			// index outside 0 to 2.
			get { return i == 0 ? x : ( i == 1 ? y : z ); }
			// Any index other than 0 or 1 writes z here, where Unity throws.
			set { if ( i == 0 ) x = value; else if ( i == 1 ) y = value; else z = value; }
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
		public static Vector3 left { get { return new Vector3( -1, 0, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public static Vector3 back { get { return new Vector3( 0, 0, -1 ); } }

		public float magnitude { get { return Mathf.Sqrt( x * x + y * y + z * z ); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public void Normalize() { this = normalized; }
		public void Scale( Vector3 s ) { x *= s.x; y *= s.y; z *= s.z; }

		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
		public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross( Vector3 a, Vector3 b ) { return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x ); }
		public static Vector3 Reflect( Vector3 v, Vector3 n ) { return v - 2 * Dot( v, n ) * n; }
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { t = Mathf.Clamp01( t ); return a + ( b - a ) * t; }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).sqrMagnitude < 1e-10f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		/// <summary>
		/// Equals is approximate here, as == is, unlike Unity, whose Equals compares x, y and z
		/// exactly.
		/// </summary>
		public override bool Equals( object o ) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ ( y.GetHashCode() << 2 ) ^ ( z.GetHashCode() >> 2 ); }
		public override string ToString() { return "(" + x.ToString( "0.0" ) + ", " + y.ToString( "0.0" ) + ", " + z.ToString( "0.0" ) + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 u = new Vector3( q.x, q.y, q.z );
			Vector3 t = 2 * Vector3.Cross( u, v );
			return v + q.w * t + Vector3.Cross( u, t );
		}

		/// <summary>
		/// The absolute value makes q equal to -q in this stub, unlike Unity, whose == takes the
		/// dot product without its absolute value, so q and -q are unequal there.
		/// </summary>
		public static bool operator ==( Quaternion a, Quaternion b ) { return Mathf.Abs( Dot( a, b ) ) > 0.999999f; }
		public static bool operator !=( Quaternion a, Quaternion b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Quaternion && this == (Quaternion)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode(); }

		static float Dot( Quaternion a, Quaternion b ) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }

		public static Quaternion AngleAxis( float angle, Vector3 axis )
		{
			axis = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f;
			float s = Mathf.Sin( h );
			return new Quaternion( axis.x * s, axis.y * s, axis.z * s, Mathf.Cos( h ) );
		}

		public static Quaternion LookRotation( Vector3 forward ) { return LookRotation( forward, Vector3.up ); }

		public static Quaternion LookRotation( Vector3 forward, Vector3 up )
		{
			Vector3 f = forward.normalized;
			if ( f == Vector3.zero )
			{
				return identity;
			}
			Vector3 r = Vector3.Cross( up, f ).normalized;
			if ( r == Vector3.zero )
			{
				// Forward is parallel to up: any right vector at a right angle to it will do.
				r = Vector3.Cross( Mathf.Abs( f.x ) < 0.9f ? Vector3.right : Vector3.forward, f ).normalized;
			}
			Vector3 u = Vector3.Cross( f, r );
			// Rotation matrix with columns r, u, f to a quaternion.
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if ( trace > 0 )
			{
				float s = Mathf.Sqrt( trace + 1 ) * 2;
				q = new Quaternion( ( m21 - m12 ) / s, ( m02 - m20 ) / s, ( m10 - m01 ) / s, 0.25f * s );
			}
			else if ( m00 > m11 && m00 > m22 )
			{
				float s = Mathf.Sqrt( 1 + m00 - m11 - m22 ) * 2;
				q = new Quaternion( 0.25f * s, ( m01 + m10 ) / s, ( m02 + m20 ) / s, ( m21 - m12 ) / s );
			}
			else if ( m11 > m22 )
			{
				float s = Mathf.Sqrt( 1 + m11 - m00 - m22 ) * 2;
				q = new Quaternion( ( m01 + m10 ) / s, 0.25f * s, ( m12 + m21 ) / s, ( m02 - m20 ) / s );
			}
			else
			{
				float s = Mathf.Sqrt( 1 + m22 - m00 - m11 ) * 2;
				q = new Quaternion( ( m02 + m20 ) / s, ( m12 + m21 ) / s, 0.25f * s, ( m10 - m01 ) / s );
			}
			return q.Normalized();
		}

		Quaternion Normalized()
		{
			float m = Mathf.Sqrt( Dot( this, this ) );
			return m > 0 ? new Quaternion( x / m, y / m, z / m, w / m ) : identity;
		}

		/// <summary>Angles in degrees, each in 0..360, applied Z, then X, then Y, as the engine does.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 f = this * Vector3.forward;
				Vector3 u = this * Vector3.up;
				float ex = Mathf.Asin( Mathf.Clamp( -f.y, -1, 1 ) ) * Mathf.Rad2Deg;
				float ey, ez;
				if ( Mathf.Abs( f.y ) < 0.9999f )
				{
					ey = Mathf.Atan2( f.x, f.z ) * Mathf.Rad2Deg;
					Vector3 r = this * Vector3.right;
					ez = Mathf.Atan2( r.y, u.y ) * Mathf.Rad2Deg;
				}
				else
				{
					Vector3 r = this * Vector3.right;
					ey = Mathf.Atan2( -r.z, r.x ) * Mathf.Rad2Deg;
					ez = 0;
				}
				return new Vector3( Wrap( ex ), Wrap( ey ), Wrap( ez ) );
			}
		}

		static float Wrap( float a )
		{
			a %= 360;
			if ( a < 0 ) a += 360;
			if ( a >= 359.9995f ) a = 0;
			return a;
		}

		/// <summary>
		/// Prints the Euler angles here, unlike Unity, which prints the x, y, z and w components.
		/// </summary>
		public override string ToString() { return eulerAngles.ToString(); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color( float r, float g, float b ) : this( r, g, b, 1 ) { }

		public static Color white { get { return new Color( 1, 1, 1 ); } }

		public static Color Lerp( Color x, Color y, float t )
		{
			t = Mathf.Clamp01( t );
			return new Color( x.r + ( y.r - x.r ) * t, x.g + ( y.g - x.g ) * t, x.b + ( y.b - x.b ) * t, x.a + ( y.a - x.a ) * t );
		}

		/// <summary>
		/// Compares the channels exactly in this stub, unlike Unity, whose Color == allows a small
		/// tolerance.
		/// </summary>
		public static bool operator ==( Color x, Color y ) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=( Color x, Color y ) { return !( x == y ); }
		public override bool Equals( object o ) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return "RGBA(" + r.ToString( "0.00" ) + ", " + g.ToString( "0.00" ) + ", " + b.ToString( "0.00" ) + ", " + a.ToString( "0.00" ) + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static bool operator ==( Rect a, Rect b ) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=( Rect a, Rect b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds( Vector3 center, Vector3 size ) { this.center = center; extents = size * 0.5f; }

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects( Bounds o )
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}

		public Vector3 ClosestPoint( Vector3 p )
		{
			return new Vector3( Mathf.Clamp( p.x, min.x, max.x ), Mathf.Clamp( p.y, min.y, max.y ), Mathf.Clamp( p.z, min.z, max.z ) );
		}

		public float SqrDistance( Vector3 p ) { return ( ClosestPoint( p ) - p ).sqrMagnitude; }

		/// <summary>Distance along the ray to where it enters the box, or -1 when it misses.</summary>
		public float IntersectRay( Vector3 origin, Vector3 dir )
		{
			float tMin = 0, tMax = float.MaxValue;
			for ( int i = 0; i < 3; ++i )
			{
				if ( Mathf.Abs( dir[i] ) < 1e-6f )
				{
					if ( origin[i] < min[i] || origin[i] > max[i] ) return -1;
					continue;
				}
				float t1 = ( min[i] - origin[i] ) / dir[i];
				float t2 = ( max[i] - origin[i] ) / dir[i];
				if ( t1 > t2 ) { float t = t1; t1 = t2; t2 = t; }
				tMin = Mathf.Max( tMin, t1 );
				tMax = Mathf.Min( tMax, t2 );
				if ( tMin > tMax ) return -1;
			}
			return tMin;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Cos( float f ) { return (float)Math.Cos( f ); }
		public static float Asin( float f ) { return (float)Math.Asin( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
		public static float Ceil( float f ) { return (float)Math.Ceiling( f ); }
		public static int CeilToInt( float f ) { return (int)Math.Ceiling( f ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
		public static int RoundToInt( float f ) { return (int)Math.Round( f, MidpointRounding.ToEven ); }
		public static float Round( float f ) { return (float)Math.Round( f, MidpointRounding.ToEven ); }
		public static float Min( float a, float b ) { return a < b ? a : b; }
		public static float Max( float a, float b ) { return a > b ? a : b; }
		public static int Max( int a, int b ) { return a > b ? a : b; }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : ( v > max ? max : v ); }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : ( v > max ? max : v ); }
		public static float Clamp01( float v ) { return Clamp( v, 0, 1 ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
	}

	/// <summary>Seedable, so a run or a test can be repeated.</summary>
	public static class Random
	{
		/// <summary>
		/// Starts from a fixed seed of 1, so every run draws the same numbers until seed is set,
		/// unlike Unity, which seeds itself differently each run.
		/// </summary>
		static System.Random rng = new System.Random( 1 );

		public static int seed
		{
			set { rng = new System.Random( value ); }
		}

		/// <summary>The maximum is excluded; an empty range gives min.</summary>
		public static int Range( int min, int max )
		{
			return max <= min ? min : rng.Next( min, max );
		}

		/// <summary>Both ends are included.</summary>
		public static float Range( float min, float max )
		{
			// NextDouble stays below 1, so max itself never comes back here, unlike Unity's float
			// Range, which can return max.
			return min + (float)rng.NextDouble() * ( max - min );
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3( Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ) );
				} while ( v.sqrMagnitude > 1 );
				return v;
			}
		}
	}
}
