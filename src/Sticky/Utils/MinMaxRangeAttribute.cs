using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Limits a <see cref="MinMaxRange"/> field to the given bounds in the inspector.
	/// </summary>
	public class MinMaxRangeAttribute : PropertyAttribute
	{
		public readonly float MinLimit;
		public readonly float MaxLimit;
		public readonly bool ShowValues;

		public MinMaxRangeAttribute(float minLimit, float maxLimit, bool showValues)
		{
			MinLimit = minLimit;
			MaxLimit = maxLimit;
			ShowValues = showValues;
		}
	}
}
