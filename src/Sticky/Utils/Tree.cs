using System;
using System.Collections.Generic;

namespace Sticky.Utils
{
	/// <summary>
	/// A value with a tree of children.
	/// </summary>
	public class Tree<T>
	{
		public Tree(T data)
		{
			Data = data;
			Children = new List<Tree<T>>();
		}

		public T Data { get; private set; }

		public List<Tree<T>> Children { get; private set; }

		/// <summary>
		/// The tree of the mapped values, in the same shape.
		/// </summary>
		public Tree<TResult> ConvertToTree<TResult>(Func<T, TResult> convert)
		{
			var result = new Tree<TResult>(convert(Data));
			foreach (Tree<T> child in Children)
				result.Children.Add(child.ConvertToTree(convert));
			return result;
		}
	}
}
