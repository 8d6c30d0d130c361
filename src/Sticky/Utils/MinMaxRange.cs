using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A range of values from Min to Max.
	/// </summary>
	[Serializable]
	public struct MinMaxRange
	{
		[SerializeField]
		private float min;

		[SerializeField]
		private float max;

		public MinMaxRange(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		public float Min
		{
			get { return min; }
		}

		public float Max
		{
			get { return max; }
		}
	}
}
