using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
	/// <summary>
	/// A link from one node to another, taken when all its conditions hold.
	/// </summary>
	[Serializable]
	public class Link
	{
		[SerializeField]
		internal Node source;

		[SerializeField]
		internal Node destination;

		[SerializeField]
		internal List<LinkCondition> conditions;

		private Link()
		{
		}

		public Link(Node source, Node destination, List<LinkCondition> conditions)
		{
			this.source = source;
			this.destination = destination;
			this.conditions = conditions;
		}

		public Node Destination
		{
			get { return destination; }
		}

		public IEnumerable<LinkCondition> Conditions
		{
			get { return conditions; }
		}

		internal bool IsValid
		{
			get { return conditions.TrueForAll(condition => condition.Valid); }
		}

		/// <summary>
		/// Tells the conditions that the link is used and activates the destination.
		/// </summary>
		/// <param name="deactivateSource">Whether the source is deactivated too.</param>
		public void Activate(bool deactivateSource)
		{
			foreach (LinkCondition condition in conditions)
				condition.OnLinkUsed();

			if (deactivateSource)
				source.Deactivate();

			destination.Activate();
		}
	}
}
