using System;

namespace Sticky.Utils.Nodes
{
	/// <summary>
	/// The group a node or condition is listed under in the graph editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ClassificationAttribute : Attribute
	{
		public readonly string Classification;

		public ClassificationAttribute(string classification)
		{
			Classification = classification;
		}
	}
}
