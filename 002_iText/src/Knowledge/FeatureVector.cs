using System;
using System.Text;
using System.Collections;

namespace iText.Knowledge
{
	/// <summary>
	/// A FeatureVector contains feature values.
	/// </summary>
	[Serializable]
	public class FeatureVector
	{
		private Hashtable v=null;

		/// <summary>
		/// The size of the vector space
		/// </summary>
		private int dim=0;

		/// <summary>
		/// Are the dot product of this vector up to date?
		/// </summary>
		private bool dotProductIsValid=false;

		/// <summary>
		/// Length of the Vector space represented by this vector
		/// </summary>
		private double selfDotProduct=0;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="initialCapacity">initialize space for this number of features</param>
		public FeatureVector(int initialCapacity)
		{
			// The very low load factor trades memory for fewer collisions. The capacity is only a
			// hint, and the table still grows.
			v = new Hashtable(initialCapacity, 0.1f);
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public FeatureVector() : this(0)
		{
		}

		/// <summary>
		/// Gets the dimension of the feature vector
		/// </summary>
		public int Dimension
		{
			get
			{
				// dim holds the highest index ever written, so the size is that index plus one.
				// Example: writing index 4 only gives Dimension 5. An empty vector still reports
				// 1.
				return dim+1;
			}
		}

		/// <summary>
		/// sets and gets the value of dimension by the given index
		/// </summary>
		public double this[int index]
		{
			get
			{
				return getDimension(index);
			}
			set
			{
				insertDimension(index, value);
			}
		}

		/// <summary>
		/// Gets the euklidean norm of this feature vector
		/// </summary>
		public double EuklNorm
		{
			get
			{
				return euklNorm();
			}
			
		}

		/// <summary>
		/// Returns the euklidean length of the vector
		/// Return 0, if vector is not set, or 0.
		/// </summary>
		/// <returns>Euklidean length</returns>
		private double euklNorm()
		{
			double eSum = 0;
			// Only stored entries are visited. Zeros are never stored, so the sum is the same as
			// over every dimension.
			foreach(int i in v.Keys) 
			{
				eSum += (this[i]*this[i]);
			}
			return Math.Sqrt(eSum);
		}

		/// <summary>
		/// Normalizes the vector.
		/// </summary>
		/// <returns>this vector</returns>
		public FeatureVector Normalize()
		{
			double norm = EuklNorm;
			// A zero vector is returned unchanged, which avoids dividing by zero. Callers later
			// drop such vectors as carrying no information.
			if (norm != 0) 
			{
				for (int i = 0; i < Dimension; i++) 
				{
					double vec_i = this[i];
					if (vec_i != 0) 
					{
						// Example: (3, 4) has norm 5 and becomes (0.6, 0.8). The setter
						// invalidates the cached self dot product.
						this[i] = vec_i / norm;
					}
				}
			}
			return this;
		}

		/// <summary>
		/// inserts a dimension into the vector in the vector space
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="value">The value</param>
		private void insertDimension(int index, double value)
		{
			// Any write invalidates the cached self dot product, even when the stored value ends
			// up unchanged.
			dotProductIsValid = false;
			if (v.Contains(index)) 
			{
				if (value != 0) 
				{
					v[index] = value;
				} 
				else 
				{
					// Writing zero removes the entry, so the table only ever holds non-zero
					// values.
					v.Remove(index);
				}
			} 
			else 
			{
				if (value != 0) 
				{
					v.Add(index, value);
				}
				// dim only grows; removing the top entry never shrinks Dimension. Writing zero to
				// a new index still extends it.
				if (index > dim) 
				{
					dim = index;
				}
			}
		}

		/// <summary>
		/// returns the dimension
		/// </summary>
		/// <param name="index"></param>
		/// <returns>value</returns>
		private double getDimension(int index)
		{
			double r = 0;
			if (v.Contains(index)) 
			{
				r = (double) v[index];
			}
			return r;
		}

		/// <summary>
		/// Scales each dimension of the vector by the given scalar
		/// </summary>
		/// <param name="scalar"> The scalar value to scale each dimension of the vector by</param>
		/// <returns>A new feature vector scaled by the given scalar</returns>
		public FeatureVector ScalarProduct(double scalar)
		{
				FeatureVector res = new FeatureVector();
	        
				foreach (DictionaryEntry de in v) 
				{
					int index = (int)(de.Key);
					double vDim=(double)de.Value;
					// Zero results are not stored, so scaling by 0 gives an empty vector whose
					// Dimension is 1.
					res[index] = scalar*vDim;
				}
				return res;
		}

		/// <summary>
		/// gets the self dotproduct of this vector
		/// </summary>
		/// <returns>the self dotproduct</returns>
		public double SelfDotProduct()
		{
			if (!dotProductIsValid) 
			{
				selfDotProduct=DotProduct(this, this);
				dotProductIsValid = true;
			}
			return selfDotProduct;
		}

		/// <summary>
		/// This static method calculates the dot product of the two given feature vectors
		/// </summary>
		/// <param name="v1">First vector</param>
		/// <param name="v2">Second vector</param>
		/// <returns>Gives back the dotProduct</returns>
		public static double DotProduct(FeatureVector v1, FeatureVector v2)
		{
			double dotProduct = 0;
			// Only keys present in both vectors contribute, since missing dimensions count as 0.
			foreach (int i in v1.v.Keys) 
			{
				if (v2.v.Contains(i)) 
				{
					dotProduct += (v1[i] * v2[i]);
				}
			}
			return dotProduct;
		}

		/// <summary>
		/// This two feature vectors are added
		/// </summary>
		/// <param name="v1">First vector</param>
		/// <param name="v2">Second vector</param>
		/// <returns>the resulting vector</returns>
		public static FeatureVector Add(FeatureVector v1, FeatureVector v2)
		{
			FeatureVector result = new FeatureVector();
            // The range covers the longer vector. Missing entries read as 0, and zero results are
            // not stored.
            for (int i=0; i < Math.Max(v1.Dimension, v2.Dimension); i++)
            {
                result[i] = v1[i] + v2[i];
            }
			return result;
		}

		/// <summary>
		/// This two feature vectors are subtracted
		/// </summary>
		/// <param name="v1">First vector</param>
		/// <param name="v2">Second vector</param>
		/// <returns>the resulting vector</returns>
		public static FeatureVector Subtract(FeatureVector v1, FeatureVector v2)
		{
			FeatureVector result = new FeatureVector();
			for (int i = 0; i < Math.Max(v1.Dimension, v2.Dimension); i++) 
			{
				result[i] = v1[i] - v2[i];
			}
			return result;
		}

		/// <summary>
		/// dot product
		/// </summary>
		/// <param name="v1">First vector</param>
		/// <param name="v2">Second vector</param>
		/// <returns>dotProduct</returns>
		public static double operator *(FeatureVector v1, FeatureVector v2)
		{
			return DotProduct(v1, v2);
		}

		/// <summary>
		/// This two feature vectors are added.
		/// </summary>
		/// <param name="v1">First vector</param>
		/// <param name="v2">Second vector</param>
		/// <returns>the sum</returns>
		public static FeatureVector operator +(FeatureVector v1, FeatureVector v2)
		{
			return FeatureVector.Add(v1, v2);
		}

		/// <summary>
		/// This two feature vectors are subtracted.
		/// </summary>
		/// <param name="v1">First vector</param>
		/// <param name="v2">Second vector</param>
		/// <returns>the difference</returns>
		public static FeatureVector operator -(FeatureVector v1, FeatureVector v2)
		{
			return FeatureVector.Subtract(v1, v2);
		}

		/// <summary>
		/// Print Output.
		/// </summary>
		/// <returns>output</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(" Dimension " + Dimension + " Length " + EuklNorm + " (");
			// The last element is written outside the loop so that no separator follows it. Every
			// dimension is printed, including zeros.
			for (int i = 0; i < Dimension - 1; i++) 
			{
				sb.Append(this[i] + "; ");
			}
			sb.Append(this[Dimension - 1] + ")");
			return sb.ToString();
		}
	}
}
