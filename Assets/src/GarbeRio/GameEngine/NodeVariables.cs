namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Base of a node's statistics (NodeStats).
	/// </summary>
	public abstract class NodeVariables
	{
		/// <summary>
		/// The Node passed in at construction; subclasses read it.
		/// </summary>
		protected Node node;

		public NodeVariables(Node owner)
		{
			node = owner;
		}

		/// <summary>
		/// MakeCopy must return an independent copy, because NodeEffect's copy constructor relies
		/// on it to keep copies apart.
		/// </summary>
		public abstract void SwapOwner();
		public abstract NodeVariables MakeCopy();
		public abstract void ApplyReplacing(NodeVariables newData);
		public abstract void ApplyAdditive(NodeVariables newData);
	}
}
