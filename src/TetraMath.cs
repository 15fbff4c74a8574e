/*
 * Supplies hash-driven random selection, shuffles, a Delaunay triangulator, a Poisson disk
 * sampler, PID controllers and 32-bit hashing. Randomness flows from a uint state: the Random
 * class advances it with xorshift on each draw and hands the new value to the static PickRandom,
 * RandRange and weighted helpers, which map it onto an index by modulo. Unseeded hashes come from
 * FNV-1a over entropy built from the startup time and a running stopwatch, both set once by the
 * static constructor. Shuffle and PoissonDiskSampler consume draws from a passed Random, so the
 * same seed replays the same result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;

public static class TetraMath
{
	static readonly long swSeed;
	static readonly Stopwatch sw;

	/// <summary>
	/// Runs once before any static member is used. The tick snapshot and the running stopwatch
	/// together feed GenerateEntropy64, and the log line reports whether the stopwatch is high
	/// resolution and its tick frequency.
	/// </summary>
	static TetraMath()
	{
		swSeed = DateTime.UtcNow.Ticks;
		sw = new Stopwatch();
		sw.Start();
		UnityEngine.Debug.LogFormat( "[TetraMath] {0} {1}", Stopwatch.IsHighResolution, Stopwatch.Frequency );
	}

	public const float TAU = Mathf.PI * 2f;
	public const float PI = Mathf.PI;
	public const float PI_HALF = Mathf.PI * 0.5f;

	/// <summary>
	/// Yields n evenly spaced values from x0 to x1 by repeated addition, so float drift can leave
	/// the last value slightly off x1. Example: x0 0, x1 1, n 5 gives 0, 0.25, 0.5, 0.75, 1. With n
	/// 1 only x0 is yielded, and n of zero or less yields nothing.
	/// </summary>
	public static IEnumerator< float > FloatRange( float x0, float x1, int n )
	{
		float x = x0;
		float dx = (x1 - x0) / (n - 1);
		for( int i = 0; i < n; i++ )
		{
			yield return x;
			x += dx;
		}
	}

	/// <summary>
	/// Maps the hash onto an index by modulo, so hash 7 over 3 entries picks index 1. The list must
	/// be non-empty, since a zero count makes the modulo throw.
	/// </summary>
	public static T PickRandom< T >( this uint hash, IList< T > entries )
	{
		return entries[ ( int )( hash % ( uint )entries.Count ) ];
	}

	/// <summary>
	/// Same modulo pick, limited to indices from minIncluded up to maxExcluded: hash 7 with range
	/// 2..5 gives 2 + 7 % 3 = 3.
	/// </summary>
	public static T PickRandom< T >( uint hash, IList< T > entries, int minIncluded, int maxExcluded )
	{
		return entries[ minIncluded + ( ( int )( hash % ( uint )(maxExcluded - minIncluded) ) ) ];
	}

	/// <summary>
	/// Makes two passes. The first marks and counts the entries that pass the predicate, and the
	/// second walks to the v-th passing entry, where v is the hash modulo that count. Example:
	/// passing indices 1, 3, 4 and hash 7 give v 1, so index 3 is returned. Returns default(T) when
	/// nothing passes.
	/// </summary>
	public static T PickRandom< T >( uint hash, IList< T > entries, System.Predicate< T > isValidFunc )
	{
		bool[] valids = new bool[ entries.Count ];
		int validsN = 0;
		for( int i = 0, iN = entries.Count; i < iN; i++ )
		{
			valids[i] = isValidFunc( entries[i] );
			if( valids[i] )
			{
				validsN += 1;
			}
		}
		if( validsN > 0 )
		{
			int v = ( int )( hash % ( uint )validsN );
			for( int i = 0, iN = entries.Count; i < iN; i++ )
			{
				if( !valids[ i ] )
				{
					continue;
				}
				if ( v == 0 )
				{
					return entries[ i ];
				}
				v -= 1;
			}
		}
		return default( T );
	}

	/// <summary>
	/// Draws v in 0..totalWeight-1 and subtracts weights in list order until v drops below zero.
	/// Weights 2, 5, 3 with total 10 and hash 13 give v 3, then 1, then -4, so entry 1 is returned.
	/// totalWeight is used as given: if it exceeds the real sum, a large v never goes negative and
	/// default(T) is returned. A total of zero or less also returns default(T).
	/// </summary>
	public static T PickRandomWeighted< T >( uint hash, IList< T > entries, int totalWeight, Func< T, int > weightFunc )
	{
		if( totalWeight > 0 )
		{
			int v = ( int )( hash % ( uint )totalWeight );
			for( int i = 0, iN = entries.Count; i < iN; i++ )
			{
				v -= weightFunc( entries[ i ] );
				if( v < 0 )
				{
					return entries[ i ];
				}
			}
		}
		return default( T );
	}

	/// <summary>
	/// Computes the total itself, caching each weight so weightFunc runs once per entry, then makes
	/// the same cumulative walk as the overload above.
	/// </summary>
	public static T PickRandomWeighted< T >( uint hash, IList< T > entries, Func< T, int > weightFunc )
	{
		int[] ws = new int[ entries.Count ];

		int totalWeight = 0;
		for( int i = 0, iN = entries.Count; i < iN; i++ )
		{
			int w = weightFunc( entries[ i ] );
			ws[ i ] = w;
			totalWeight += w;
		}
		if( totalWeight > 0 )
		{
			int v = ( int )( hash % ( uint )totalWeight );
			for( int i = 0, iN = entries.Count; i < iN; i++ )
			{
				v -= ws[ i ];
				if( v < 0 )
				{
					return entries[ i ];
				}
			}
		}
		return default( T );
	}

	/// <summary>
	/// Draws a fresh entropy-based hash on every call, so the result is not reproducible.
	/// </summary>
	public static T PickRandomWeighted< T >( IList< T > entries, Func< T, int > weightFunc )
	{
		return PickRandomWeighted< T >( HashFnv1a32(), entries, weightFunc );
	}

	public static T[] Shuffle< T >( Random rng, T[] arr )
	{
		return Shuffle( rng, arr, 0, arr.Length );
	}

	/// <summary>
	/// In-place Fisher-Yates over indices from i0 up to i1 exclusive. Going from the top down, each
	/// slot swaps with a random slot at or below it within the range. Entries outside the range are
	/// untouched, and the same array is returned.
	/// </summary>
	public static T[] Shuffle< T >( Random rng, T[] arr, int i0, int i1 )
	{
		for( int i = i1 - 1; i > i0; i-- )
		{
			int j = rng.RandRange( i0, i + 1 );

			var tmp = arr[ i ];
			arr[ i ] = arr[ j ];
			arr[ j ] = tmp;
		}
		return arr;
	}

	public static List< T > Shuffle< T >( Random rng, List< T > arr )
	{
		return Shuffle( rng, arr, 0, arr.Count );
	}

	/// <summary>
	/// List counterpart of the ranged in-place shuffle above; it consumes the same draws for the
	/// same Random state.
	/// </summary>
	public static List< T > Shuffle< T >( Random rng, List< T > arr, int i0, int i1 )
	{
		for( int i = i1 - 1; i > i0; i-- )
		{
			int j = rng.RandRange( i0, i + 1 );

			var tmp = arr[ i ];
			arr[ i ] = arr[ j ];
			arr[ j ] = tmp;
		}
		return arr;
	}

	/// <summary>
	/// Inside-out shuffle that fills dst from src without changing src. Each step moves dst[j] to
	/// slot i and puts src[i] at j, with j drawn from 0..i. dst must hold at least src.Length
	/// items, and only its first src.Length slots are written.
	/// </summary>
	public static T[] Shuffle< T >( Random rng, T[] src, T[] dst )
	{
		for( int i = 0, iN = src.Length; i < iN; i++ )
		{
			int j = rng.RandRange( i + 1 );
			
			dst[ i ] = dst[ j ];
			dst[ j ] = src[ i ];
		}
		return dst;
	}

	/// <summary>
	/// Same inside-out fill driven by an enumerator, so the item count need not be known in
	/// advance. dst must be large enough for every item the enumerator yields.
	/// </summary>
	public static T[] Shuffle< T >( Random rng, IEnumerator< T > src, T[] dst )
	{
		int i = 0;
		while (src.MoveNext())
		{
			int j = rng.RandRange( i + 1 );
			
			dst[ i ] = dst[ j ];
			dst[ j ] = src.Current;
			
			i++;
		}
		return dst;
	}

	public struct DelaunayVertex
	{
		public float x, y;
	}
	public struct DelaunayEdge
	{
		public int v0, v1;
	}
	public struct DelaunayTriangle
	{
		public int v0, v1, v2;
	}

	public enum DelaunayTriangulatorReturnStatus
	{
		Success = 0,
		ExceptionMinThreeVertsRequired,
	}

	/// <summary>
	/// Bowyer-Watson triangulation. A super triangle enclosing all input is added first. Each
	/// vertex in turn removes every triangle whose circumcircle contains it, then fills the hole
	/// with triangles from the hole's boundary edges to that vertex. Triangles touching the super
	/// triangle are dropped at the end. verts needs room for vertsN + 3 entries, because the three
	/// super vertices are written just past the input, and tris must be large enough for the
	/// working set.
	/// </summary>
	public static DelaunayTriangulatorReturnStatus DelaunayTriangulator( DelaunayVertex[] verts, int vertsN, DelaunayTriangle[] tris, out int trisN )
	{
		trisN = 0;
		if (vertsN < 3)
		{
			return DelaunayTriangulatorReturnStatus.ExceptionMinThreeVertsRequired;
		}

		var superTri = new DelaunayTriangle();

		// The maximum is taken over the absolute x and y values of every vertex.
		float maxCoord = 0f;
		// maxCoord bounds how far the input reaches from the origin, so super vertices at ten
		// times it enclose every point.
		for( int i = 0; i < vertsN; i++ )
		{
			float x = verts[ i ].x;
			x = x > 0f ? x : -x;
			float y = verts[ i ].y;
			y = y > 0f ? y : -y;
			maxCoord = maxCoord > x ? maxCoord : x;
			maxCoord = maxCoord > y ? maxCoord : y;
		}

		// The super vertices' indices are recorded so their triangles can be recognised and
		// removed afterwards. The caller's vertsN is unchanged, so these slots act as scratch
		// space.
		superTri.v0 = vertsN;
		verts[ vertsN++ ] = new DelaunayVertex()
		{
			x = 10f * maxCoord,
			y = 0f
		};

		superTri.v1 = vertsN;
		verts[ vertsN++ ] = new DelaunayVertex()
		{
			x = 0f,
			y = 10f * maxCoord
		};

		superTri.v2 = vertsN;
		verts[ vertsN++ ] = new DelaunayVertex()
		{
			x = -10f * maxCoord,
			y = -10f * maxCoord
		};

		tris[ trisN++ ] = superTri;

		// Temp edge array.
		// Note: The max number of possible edges is bounded by trisN * 3
		DelaunayEdge[] edges = new DelaunayEdge[ 10000 ];

		for (int i = 0; i < vertsN; ++i)
		{
			int edgesN = 0;

			DelaunayVertex vertex = verts[ i ];

			// Walks the triangles backward so that the swap-with-last removal below never skips a
			// triangle that has not been visited yet.
			for( int j = trisN - 1; j >= 0; j-- )
			{
				DelaunayTriangle triangle = tris[ j ];

				DelaunayVertex v0 = verts[ triangle.v0 ];
				DelaunayVertex v1 = verts[ triangle.v1 ];
				DelaunayVertex v2 = verts[ triangle.v2 ];

				// Center points
				float dx = v0.x - vertex.x;
				float dy = v0.y - vertex.y;
				float ex = v1.x - vertex.x;
				float ey = v1.y - vertex.y;
				float fx = v2.x - vertex.x;
				float fy = v2.y - vertex.y;

				// Circumflex determinant
				float ap = dx * ey - ex * dy;
				// These terms build the incircle determinant with the vertex moved to the origin.
				// For counterclockwise triangles, which is how the super triangle is ordered, a
				// positive value means the vertex lies strictly inside the circumcircle.
				float bp = ex * fy - fx * ey;
				float cp = fx * dy - dx * fy;

				// Squard distance to center
				float aa = dx * dx + dy * dy;
				float bb = ex * ex + ey * ey;
				float cc = fx * fx + fy * fy;

				// Do we need to fuckin flip?
				if (aa * bp + bb * cp + cc * ap > 0f)
				{
					// Each removed triangle contributes its three edges in vertex order, so an
					// edge shared by two removed triangles appears twice.
					edges[ edgesN++ ] = new DelaunayEdge()
					{
						v0 = triangle.v0, 
						v1 = triangle.v1,
					};
					edges[ edgesN++ ] = new DelaunayEdge()
					{
						v0 = triangle.v1, 
						v1 = triangle.v2,
					};
					edges[ edgesN++ ] = new DelaunayEdge()
					{
						v0 = triangle.v2, 
						v1 = triangle.v0,
					};

					// Swap the tri we're squashing with the last avail tri, and decrement
					tris[ j ] = tris[ --trisN ];
				}
			}

			// Find duplicate edges and nuke.
			// This works since edges are represented as vertex indices,
			// doesn't depend on vertex positions.
			// Also it's O(N^2).
			for (int j = edgesN - 2; j >= 0; --j)
			{
				// An edge seen twice lies inside the hole, so both copies are removed, each
				// replaced from the end of the list. The edges seen once form the hole's boundary.
				DelaunayEdge edge0 = edges[ j ];
				for (int k = edgesN - 1, kMin = j + 1; k >= kMin; --k)
				{
					DelaunayEdge edge1 = edges[ k ];
					if ((edge0.v0 == edge1.v0 && edge0.v1 == edge1.v1) ||
						(edge0.v0 == edge1.v1 && edge0.v1 == edge1.v0))
					{
						edges[ k ] = edges[ --edgesN ];
						edges[ j ] = edges[ --edgesN ];
						--k;
					}
				}
			}

			// Replace with new tris generated from these non-conflicting edges
			for (int j = 0; j < edgesN; j++)
			{
				// Each boundary edge joined to vertex i yields one new triangle, fanning the hole
				// around the new vertex.
				DelaunayEdge edge = edges[ j ];
				tris[ trisN++ ] = new DelaunayTriangle()
				{
					v0 = edge.v0,
					v1 = edge.v1,
					v2 = i,
				};
			}
		}

		// Remove any remaining supertris
		for( int i = trisN - 1; i >= 0; --i) 
		{
			DelaunayTriangle tri = tris[ i ];
			// Any triangle with a corner among the three super vertices is removed by the same
			// backward swap-with-last. trisN then counts only triangles over input vertices.
			if (tri.v0 == superTri.v0 || tri.v0 == superTri.v1 || tri.v0 == superTri.v2 ||
				tri.v1 == superTri.v0 || tri.v1 == superTri.v1 || tri.v1 == superTri.v2 ||
				tri.v2 == superTri.v0 || tri.v2 == superTri.v1 || tri.v2 == superTri.v2)
			{
				tris[ i ] = tris[ --trisN ];
			}
		}

		return DelaunayTriangulatorReturnStatus.Success;
	}

	[Serializable]
	public struct PoissonDiskSample
	{
		public float x, y, r;
	}

	[Serializable]
	public struct PoissonDiskSampleDomain
	{
		public float x0, y0, x1, y1;

		/// <summary>
		/// x0, y0 become the position and the spans become the size, so 0, 0, 10, 5 gives width 10
		/// and height 5.
		/// </summary>
		public static implicit operator Rect( PoissonDiskSampleDomain d )
		{
			return new Rect( d.x0, d.y0, d.x1 - d.x0, d.y1 - d.y0 );
		}
	};

	public delegate float PoissonDiskSampleRadiusFunc( Random rng );

	/// <summary>
	/// Every sample gets the same radius r.
	/// </summary>
	public static PoissonDiskSampleRadiusFunc PoissonDiskSampleRadiusFuncStatic( float r )
	{
		return ( Random rng ) => r;
	}

	/// <summary>
	/// Uniform radius between rMin and rMax.
	/// </summary>
	public static PoissonDiskSampleRadiusFunc PoissonDiskSampleRadiusFuncRandom( float rMin, float rMax )
	{
		float rDelta = rMax - rMin;
		return ( Random rng ) => rMin + rDelta * rng.Rand01();
	}

	/// <summary>
	/// The product of two uniform draws averages 1/4, so radii cluster near rMin: rMin 1 and rMax 5
	/// average 2.
	/// </summary>
	public static PoissonDiskSampleRadiusFunc PoissonDiskSampleRadiusFuncRandomBiasMin( float rMin, float rMax )
	{
		float rDelta = rMax - rMin;
		return ( Random rng ) => rMin + rDelta * rng.Rand01() * rng.Rand01();
	}

	/// <summary>
	/// Mirrors the product trick so radii average 3/4 of the span: rMin 1 and rMax 5 average 4.
	/// </summary>
	public static PoissonDiskSampleRadiusFunc PoissonDiskSampleRadiusFuncRandomBiasMax( float rMin, float rMax )
	{
		float rDelta = rMax - rMin;
		return ( Random rng ) => rMin + rDelta * ( 1f - rng.Rand01() * rng.Rand01() );
	}

	public enum PoissonDiskSamplerReturnStatus
	{
		Success = 0,
		ExceedSampleCapacity,
		ExceedMaxIter,
	}

	/// <summary>
	/// Grows non-overlapping disks inside the domain, appending to any samples already held in the
	/// first samplesCount slots. A random active sample is chosen, sampleIterations candidates are
	/// tried around it, and each accepted candidate is appended and made active. A sample with no
	/// accepted candidate in a round is retired. samplesCount is updated in place and stays valid
	/// after an early return.
	/// </summary>
	public static PoissonDiskSamplerReturnStatus PoissonDiskSampler( Random rng, PoissonDiskSampleDomain domain, PoissonDiskSampleRadiusFunc radiusFunc, int sampleIterations, PoissonDiskSample[] samples, ref int samplesCount )
	{
		int iterations = 0;

		float x0 = domain.x0;
		float y0 = domain.y0;
		float x1 = domain.x1;
		float y1 = domain.y1;

		// The active list shares the output capacity, so it can hold every sample.
		PoissonDiskSample[] activeSamples = new PoissonDiskSample[ samples.Length ];
		int activeSamplesN = 0;

		// With no seed samples, the first disk is placed uniformly where it fits entirely inside
		// the domain.
		if( samplesCount == 0 )
		{
			var initSpawn = radiusFunc( rng );
			var initSample = new PoissonDiskSample()
			{
				x = x0 + initSpawn + rng.Rand01() * (x1 - x0 - 2f * initSpawn),
				y = y0 + initSpawn + rng.Rand01() * (y1 - y0 - 2f * initSpawn),
				r = initSpawn
			};
			activeSamples[ activeSamplesN++ ] = initSample;
			samples[ samplesCount++ ] = initSample;
		}
		else
		{
			// Existing samples all start active and take part in the collision tests.
			System.Array.Copy( samples, activeSamples, samplesCount );
			activeSamplesN += samplesCount;
		}

		while (activeSamplesN > 0)
		{
			// A spawner stays active after any successful round, so it may be picked again until
			// one of its rounds fails.
			int spawnIndex = rng.RandRange( activeSamplesN );
			var spawnSample = activeSamples[ spawnIndex ];

			bool isValid = false;
			// Each iteration draws its own radius and direction. Several candidates from one round
			// can be accepted, and later ones are tested against the earlier ones.
			for( int i = 0; i < sampleIterations; ++i )
			{
				var newR = radiusFunc( rng );

				var combinedR = newR + spawnSample.r;
				var angle = rng.Rand01() * TAU;
				// Sampling the annulus by picking random radius and multiplying by extended radius is NOT uniform
				var dist = rng.Rand01() * combinedR + combinedR;

				// Candidate centres lie between combinedR and twice combinedR from the spawner, so
				// a new disk never overlaps its spawner and sits no more than one combined radius
				// beyond touching.
				float candidateX = spawnSample.x + dist * Mathf.Cos( angle );
				float candidateY = spawnSample.y + dist * Mathf.Sin( angle );

				// Check if candidate is outside of domain
				if( candidateX - newR < x0 || candidateX + newR > x1 ||
					candidateY - newR < y0 || candidateY + newR > y1 )
				{
					continue;
				}
				// Check if candidate collides with existing samples
				bool isCollide = false;
				for( int j = 0; j < samplesCount; ++j )
				{
					++iterations;
					// iterations counts pairwise checks over the whole call rather than per round,
					// which bounds the total work on a crowded domain.
					if( iterations > 100000000 ) 
					{
						return PoissonDiskSamplerReturnStatus.ExceedMaxIter;
					}

					var sample = samples[ j ];
					var dx = candidateX - sample.x;
					var dy = candidateY - sample.y;
					var dr = newR + sample.r;
					// Collision if squared dist between two centers is less
					// than squared combined dist. Sqrt not needed.
					if( dx * dx + dy * dy < dr * dr )
					{
						isCollide = true;
						break;
					}
				}
				if( isCollide )
				{
					continue;
				}

				isValid = true;

				// Haz valid sample!
				if( samplesCount == samples.Length ) 
				{
					// Reached only by a candidate that has already passed both tests; that
					// candidate is not stored.
					return PoissonDiskSamplerReturnStatus.ExceedSampleCapacity;
				}
				var candidateSample = new PoissonDiskSample()
				{
					x = candidateX,
					y = candidateY,
					r = newR
				};
				activeSamples[ activeSamplesN++ ] = candidateSample;
				samples[ samplesCount++ ] = candidateSample;
			}
			// If nothing could spawn around this sample, remove it from the active list and move on.
			if( !isValid ) 
			{
				// Swap-with-last removal; order in the active list carries no meaning.
				activeSamples[ spawnIndex ] = activeSamples[ --activeSamplesN ];
			}
		}

		return PoissonDiskSamplerReturnStatus.Success;
	}

	/// <summary>
	/// Multiplies the startup ticks by the elapsed stopwatch ticks, wrapping on overflow. The value
	/// changes as the stopwatch advances.
	/// </summary>
	public static ulong GenerateEntropy64()
	{
		return unchecked( ( ulong )( swSeed * sw.ElapsedTicks ) );
	}

	public const uint FNV1A32_PRIME = 16777619;
	public const uint FNV1A32_OFFSET_BASIS = 2166136261;

	/// <summary>
	/// FNV-1a step for each byte: xor in the byte, then multiply by the prime with 32-bit
	/// wraparound. Passing a previous result as hash continues the same stream.
	/// </summary>
	public static uint HashFnv1a32( uint hash, byte[] seed )
	{
		for( int i = 0, iN = seed.Length; i < iN; i++ )
		{
			hash = ( hash ^ ( seed[ i ] ) ) * FNV1A32_PRIME;
		}
		return hash;
	}

	public static uint HashFnv1a32( byte[] seed )
	{
		return HashFnv1a32( FNV1A32_OFFSET_BASIS, seed );
	}

	public static uint HashFnv1a32()
	{
		return HashFnv1a32( BitConverter.GetBytes( GenerateEntropy64() ) );
	}

	/// <summary>
	/// ASCII encoding turns every non-ASCII character into the same replacement byte, so strings
	/// that differ only there collide.
	/// </summary>
	public static uint HashFnv1a32( string seed )
	{
		return HashFnv1a32( System.Text.Encoding.ASCII.GetBytes( seed ) );
	}

	public static uint HashFnv1a32( params int[] seeds )
	{
		return HashFnv1a32( FNV1A32_OFFSET_BASIS, seeds );
	}

	/// <summary>
	/// Each int is fed as its four BitConverter bytes, continuing one running hash, so the order of
	/// the seeds changes the result.
	/// </summary>
	public static uint HashFnv1a32( uint hash, params int[] seeds )
	{
		for (int i = 0, iN = seeds.Length; i < iN; i++)
		{
			hash = HashFnv1a32( hash, BitConverter.GetBytes( seeds[ i ] ) );
		}
		return hash;
	}

	public static uint HashFnv1a32( params float[] seeds )
	{
		return HashFnv1a32( FNV1A32_OFFSET_BASIS, seeds );
	}

	/// <summary>
	/// Floats are hashed by their bit pattern, so 0f and -0f hash differently.
	/// </summary>
	public static uint HashFnv1a32( uint hash, params float[] seeds )
	{
		for (int i = 0, iN = seeds.Length; i < iN; i++)
		{
			hash = HashFnv1a32( hash, BitConverter.GetBytes( seeds[ i ] ) );
		}
		return hash;
	}


	/// <summary>
	/// Holds one uint state. Each Rand, Rand01, RandRange and Pick call advances it by one xorshift
	/// step and uses the new state, so a given seed replays the same sequence.
	/// </summary>
	public sealed class Random
	{
		private const float RAND01_MULT = 1f / uint.MaxValue;

		private uint hash;

		/// <summary>
		/// Seeds from GenerateEntropy64 through FNV-1a, so the sequence is not reproducible.
		/// </summary>
		public Random()
		{
			this.hash = HashFnv1a32();
		}

		public Random( uint hash )
		{
			this.hash = hash;
		}

		public Random( string seed )
		{
			this.hash = HashFnv1a32( seed );
		}

		public uint Rand()
		{
			hash = PrngXorshift32( hash );
			return hash;
		}

		/// <summary>
		/// Scales the new state by 1/uint.MaxValue into the 0..1 range.
		/// </summary>
		public float Rand01()
		{
			hash = PrngXorshift32( hash );
			return RAND01_MULT * ( float )hash;
		}

		/// <summary>
		/// Takes the new state modulo maxExcluded, so maxExcluded must be positive.
		/// </summary>
		public int RandRange( int maxExcluded )
		{
			hash = PrngXorshift32( hash );
			return TetraMath.RandRange( hash, maxExcluded );
		}

		public int RandRange( int minIncluded, int maxExcluded )
		{
			hash = PrngXorshift32( hash );
			return TetraMath.RandRange( hash, minIncluded, maxExcluded );
		}

		public T PickRandom< T >( IList< T > entries )
		{
			hash = PrngXorshift32( hash );
			return TetraMath.PickRandom< T >( hash, entries );
		}

		public T PickRandom< T >( IList< T > entries, int minIncluded, int maxExcluded )
		{
			hash = PrngXorshift32( hash );
			return TetraMath.PickRandom< T >( hash, entries, minIncluded, maxExcluded );
		}

		public T PickRandomWeighted< T >( IList< T > entries, Func< T, int > weightFunc )
		{
			hash = PrngXorshift32( hash );
			return TetraMath.PickRandomWeighted( hash, entries, weightFunc );
		}

		public T PickRandomWeighted< T >( IList< T > entries, int totalWeight, Func< T, int > weightFunc )
		{
			hash = PrngXorshift32( hash );
			return TetraMath.PickRandomWeighted( hash, entries, totalWeight, weightFunc );
		}

		public T[] Shuffle< T >( T[] arr )
		{
			return TetraMath.Shuffle( this, arr );
		}

		public T[] Shuffle< T >( T[] arr, int i0, int i1 )
		{
			return TetraMath.Shuffle( this, arr, i0, i1 );
		}

		public List< T > Shuffle< T >( List< T > arr )
		{
			return TetraMath.Shuffle( this, arr );
		}

		public List< T > Shuffle< T >( List< T > arr, int i0, int i1 )
		{
			return TetraMath.Shuffle( this, arr, i0, i1 );
		}

		public T[] Shuffle< T >( T[] src, T[] dst )
		{
			return TetraMath.Shuffle( this, src, dst );
		}

		public T[] Shuffle< T >( IEnumerator< T > src, T[] dst )
		{
			return TetraMath.Shuffle( this, src, dst );
		}
	}

	/// <summary>
	/// PID controller that keeps a running integral and the last error between ticks; ResetCache
	/// drops that history.
	/// </summary>
	public sealed class PidScalar
	{
		public float kp;
		public float ki;
		public float kd;

		float integral;
		float errorPrev;

		public void ResetCache()
		{
			integral = 0f;
			errorPrev = 0f;
		}

		/// <summary>
		/// Returns kp*error + ki*integral + kd*derivative, and dt must be nonzero. Right after a
		/// reset errorPrev is 0, so the first derivative is error/dt: error 2 at dt 0.1 gives 20,
		/// which is then weighted by kd.
		/// </summary>
		public float Tick( float error, float dt )
		{
			integral += error * dt;
			float derivative = ( error - errorPrev ) / dt;
			errorPrev = error;
			return kp * error + ki * integral + kd * derivative;
		}
	}

	public sealed class PidVector
	{
		public float kp;
		public float ki;
		public float kd;

		Vector3 integral;
		Vector3 errorPrev;

		public void ResetCache()
		{
			integral = Vector3.zero;
			errorPrev = Vector3.zero;
		}

		/// <summary>
		/// Component-wise counterpart of PidScalar.Tick, with the same nonzero dt rule and the same
		/// first-tick derivative jump.
		/// </summary>
		public Vector3 Tick( Vector3 error, float dt )
		{
			integral += error * dt;
			Vector3 derivative = ( error - errorPrev ) / dt;
			errorPrev = error;
			return kp * error + ki * integral + kd * derivative;
		}
	}


	// Linear Congruential PRNG - similar to C stdlib rand function.
	public const uint PRNGLCG32_MULTIPLIER = 134775813;
	public const uint PRNGLCG32_INCREMENT = 1;

	/// <summary>
	/// Wraps modulo 2^32 on overflow.
	/// </summary>
	public static uint PrngLcg32( uint hash )
	{
		return hash * PRNGLCG32_MULTIPLIER + PRNGLCG32_INCREMENT;
	}

	/// <summary>
	/// Three shift-xor steps. Each step is invertible, so the map is a bijection on 32-bit values
	/// and a nonzero state never becomes zero.
	/// </summary>
	public static uint PrngXorshift32( uint hash )
	{
		hash = hash ^ ( hash << 13 );
		hash = hash ^ ( hash >> 17 );
		hash = hash ^ ( hash << 5 );
		return hash;
	}

	/// <summary>
	/// hash modulo maxExcluded: hash 10 with maxExcluded 4 gives 2.
	/// </summary>
	public static int RandRange( uint hash, int maxExcluded )
	{
		return ( int )( hash % ( uint )maxExcluded );
	}

	/// <summary>
	/// Offsets a modulo of the span: hash 10 over 3..7 gives 3 + 10 % 4 = 5. maxExcluded must
	/// exceed minIncluded.
	/// </summary>
	public static int RandRange( uint hash, int minIncluded, int maxExcluded )
	{
		return minIncluded + ( ( int )( hash % ( uint )( maxExcluded - minIncluded ) ) );
	}
}
