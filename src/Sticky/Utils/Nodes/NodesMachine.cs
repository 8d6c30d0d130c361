using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
	/// <summary>
	/// Runs its own copy of a state graph: activates the start node and takes the valid links of the active nodes.
	/// </summary>
	public class NodesMachine : MonoBehaviour
	{
		[SerializeField]
		private NodeCanvas canvas;

		private readonly List<Object> copies = new List<Object>();

		/// <summary>
		/// This machine's copy of the canvas, with its own nodes, links and conditions.
		/// </summary>
		public NodeCanvas nodesInstance { get; private set; }

		public bool DataInitialized { get; private set; }

		/// <summary>
		/// The copy of the canvas and its sub-canvases.
		/// </summary>
		public Tree<NodeCanvas> CanvasTree { get; private set; }

		public IEnumerable<Node> AllNodes
		{
			get { return nodesInstance.EnumerateNodesRecursively(); }
		}

		public IEnumerable<Node> ActiveNodes
		{
			get { return AllNodes.Where(node => node.active); }
		}

		protected void Awake()
		{
			var map = new Dictionary<Object, Object>();
			CanvasTree = CopyCanvas(canvas, map);
			nodesInstance = CanvasTree.Data;

			foreach (Node node in AllNodes)
			{
				node.links = node.links.Select(link => new Link(Copy(link.source, map), Copy(link.destination, map),
					link.conditions.Select(condition => Copy(condition, map)).ToList())).ToList();
				node.Deactivated += NodeBecameInactive;
			}

			DataInitialized = true;
		}

		protected void Start()
		{
			OnInitialize();
		}

		protected void Update()
		{
			PerformNodeActivation(ActiveNodes.ToList());
		}

		/// <summary>
		/// Activates the start node.
		/// </summary>
		protected virtual void OnInitialize()
		{
			nodesInstance.StartNode.Activate();
		}

		/// <summary>
		/// Takes the first valid link of each active node.
		/// </summary>
		protected virtual void PerformNodeActivation(IEnumerable<Node> currentActive)
		{
			foreach (Node node in currentActive)
			{
				Link link = node.FindAllValidLinks().FirstOrDefault();
				if (link != null)
					link.Activate(true);
			}
		}

		protected virtual void NodeBecameInactive(Node n)
		{
		}

		protected virtual void OnDestroy()
		{
			foreach (Object copy in copies)
				Destroy(copy);
		}

		private Tree<NodeCanvas> CopyCanvas(NodeCanvas original, Dictionary<Object, Object> map)
		{
			NodeCanvas copy = Copy(original, map);
			copy.nodes = original.nodes.Select(node => Copy(node, map)).ToList();
			copy.startNode = Copy(original.startNode, map);

			var tree = new Tree<NodeCanvas>(copy);
			foreach (NodeCanvas sub in original.subCanvases)
				tree.Children.Add(CopyCanvas(sub, map));
			copy.subCanvases = tree.Children.Select(child => child.Data).ToList();
			return tree;
		}

		private T Copy<T>(T original, Dictionary<Object, Object> map) where T : Object
		{
			if (original == null)
				return null;

			Object copy;
			if (!map.TryGetValue(original, out copy))
			{
				copy = Instantiate(original);
				copy.name = original.name;
				map[original] = copy;
				copies.Add(copy);
			}
			return (T)copy;
		}
	}
}
