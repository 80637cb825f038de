/*
 * Limits a double to the range min to max, so 5 clamped to 0..3 gives 3.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
namespace IxsaLin.Core
{    
	public static class DoubleExtensions
	{
		public static double Clamp(this double self, double min, double max)
		{
			return Math.Min(max, Math.Max(self, min));
		}
	}
}
