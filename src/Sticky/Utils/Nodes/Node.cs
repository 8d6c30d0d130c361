using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
	/// <summary>
	/// A node of a state graph, with its outgoing links.
	/// </summary>
	public abstract class Node : ScriptableObject
	{
		[SerializeField]
		internal List<Link> links;

		private bool willDeactivateRaised;

		public bool active { get; private set; }

		/// <summary>
		/// Raised when the node has been deactivated.
		/// </summary>
		internal event Action<Node> Deactivated = n => { };

		public IEnumerable<Link> Links
		{
			get { return links; }
		}

		protected void Awake()
		{
			OnCreated();
		}

		public void Activate()
		{
			foreach (LinkCondition condition in EnumerateConditions())
				condition.NodeBecameActive();

			active = true;
			willDeactivateRaised = false;
			OnActivate();
		}

		/// <summary>
		/// Tells the node, once for each activation, that it is about to be deactivated.
		/// </summary>
		public void WillDeactivate()
		{
			if (willDeactivateRaised)
				return;

			willDeactivateRaised = true;
			OnWillDeactivate();
		}

		public void Deactivate()
		{
			Deactivate(true);
		}

		/// <param name="willDeactivate">Whether to tell the node first that it is about to be deactivated.</param>
		public void Deactivate(bool willDeactivate)
		{
			if (!active)
				return;

			if (willDeactivate)
				WillDeactivate();

			active = false;
			OnDeactivate();
			Deactivated(this);
		}

		/// <summary>
		/// The outgoing links whose conditions all hold.
		/// </summary>
		public IEnumerable<Link> FindAllValidLinks()
		{
			foreach (Link link in links)
			{
				if (link.IsValid)
					yield return link;
			}
		}

		/// <summary>
		/// The conditions of the outgoing links.
		/// </summary>
		public IEnumerable<LinkCondition> EnumerateConditions()
		{
			foreach (Link link in links)
			{
				foreach (LinkCondition condition in link.Conditions)
					yield return condition;
			}
		}

		public virtual string DisplayName()
		{
			return name;
		}

		protected virtual void OnCreated() { }
		protected virtual void OnActivate() { }
		protected virtual void OnWillDeactivate() { }
		protected virtual void OnDeactivate() { }
	}
}
