using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
	/// <summary>
	/// A state graph: its nodes, its start node and any sub-canvases.
	/// </summary>
	public class NodeCanvas : ScriptableObject
	{
		[SerializeField]
		internal List<Node> nodes;

		[SerializeField]
		internal Node startNode;

		[SerializeField]
		internal List<NodeCanvas> subCanvases;

		public Node StartNode
		{
			get { return startNode; }
		}

		public IEnumerable<Node> EnumerateNodes()
		{
			return nodes;
		}

		public IEnumerable<Node> EnumerateNodesRecursively()
		{
			foreach (Node node in nodes)
				yield return node;

			foreach (NodeCanvas canvas in subCanvases)
			{
				foreach (Node node in canvas.EnumerateNodesRecursively())
					yield return node;
			}
		}

		/// <summary>
		/// Deactivates every active node, in sub-canvases too.
		/// </summary>
		public void Deactivate()
		{
			foreach (Node node in new List<Node>(EnumerateNodesRecursively()))
			{
				if (node.active)
					node.Deactivate();
			}
		}
	}
}
