using UnityEngine;

namespace Sticky.Utils.Nodes
{
	/// <summary>
	/// A condition that a link waits for.
	/// </summary>
	public abstract class LinkCondition : ScriptableObject
	{
		protected abstract bool IsValid { get; }

		internal bool Valid
		{
			get { return IsValid; }
		}

		/// <summary>
		/// Called when the link of this condition is taken.
		/// </summary>
		public virtual void OnLinkUsed() { }

		/// <summary>
		/// Called when the source node of this condition's link becomes active.
		/// </summary>
		public virtual void NodeBecameActive() { }

		public virtual string DisplayName()
		{
			return name;
		}
	}
}
