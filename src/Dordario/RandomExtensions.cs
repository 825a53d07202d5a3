/*
 * Extension methods on System.Random for normal, triangular and boolean draws, for in-place
 * shuffling and for drawing distinct integers, plus a Test that logs a text histogram of Gaussian
 * samples.
 */
using System;
using System.Collections.Generic;


namespace Dordario
{
	public static class RandomExtensions
	{
	 	public static double NextGaussian(this Random r, double mu = 0, double sigma = 1)
		{
			var u1 = r.NextDouble();
			var u2 = r.NextDouble();
			
			// Box–Muller transform: two uniform samples give one standard normal value, which is
			// then scaled by sigma and shifted by mu.
			var rand_std_normal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);

			return mu + sigma * rand_std_normal;
		}
		
		public static double NextTriangular(this Random r, double a, double b, double c)
		{
			var rd = r.NextDouble();
			// Inverse of the triangular CDF with minimum a, maximum b and mode c; expects a < b
			// and a <= c <= b.
			if (rd < (c-a)/(b-a))
				return a + Math.Sqrt(rd*(b-a)*(c-a)); 
			else
				return b - Math.Sqrt((1.0-rd)*(b-a)*(b-c));
		}
		
		public static bool NextBoolean(this Random r)
		{
			return r.Next(2) > 0;
		}
		
		public static void Shuffle(this Random r, System.Collections.IList list)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				// Swaps item i with a random index in [0, i], which yields a uniform permutation.
				var indexToSwap = r.Next(0, i + 1);
				var t = list[indexToSwap];
				list[indexToSwap] = list[i];
				list[i] = t;
			}
		}
		
		public static int[] Permutation(this Random rand, int n, int k)
		{
			var res = new List<int>();
			var SelectedValues = new SortedList<int, int>();
			
			for (int i = 0; i < k; i++)
			{
				// Draws among the values not yet picked, then shifts the draw past each picked
				// value in ascending order. For example, with n=5 and 3 taken, a draw of 3 becomes
				// 4. The result is k distinct numbers in 1..n, which needs k <= n.
				int value = rand.Next(1, n+1-i);
				for (int j = 0; j < i; j++)
				{
					if (value >= SelectedValues.Values[j])
 						value++;
				}
				
				res.Add(value);
				SelectedValues.Add(value, value);
			}
			
			return res.ToArray();
		}
		
		public static void Test()
		{
			var rand = new Random();
			var stat = new int[20];
			
			float sigma = 1f;
			
			for (int i = 0; i < 100; i++)
			{
				var r = rand.NextGaussian(0, sigma);
				if (Math.Abs(r) >= 10)
					r = (rand.NextDouble() - .5) * 19;
				stat[(int)(r+10)]++;
			}
			
			var s = string.Empty;
			foreach (var item in stat)
			{
				for (int i = 0; i < item; i++)
				{
					s += "+";
				}
				s += "\n";
			}
			UnityEngine.Debug.Log(s);
		}
	}
}
