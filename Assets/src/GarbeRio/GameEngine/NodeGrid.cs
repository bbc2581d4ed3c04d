/*
 * The board is a fixed width-by-height array of Nodes. It answers position, adjacency, path and
 * creature queries by scanning that array. Queries based on GetAllNodes skip cells that
 * Customization marks as out of game. The creature counts and lists scan every cell. Copies for
 * the AI are built in two steps: the copy constructor allocates an empty array of the same size,
 * then CopyGridNodesFrom fills in the nodes and, afterward, their creatures. A static table of
 * layout strings, keyed by int, is shared by all grids and must be set through SetLayouts before
 * any layout lookup.
 */
using System;
using System.Collections.Generic;
using Messages;

namespace GarbeRio.GameEngine
{
	public class NodeGrid { 
		/// <summary>
		/// Set only by the copy constructor.
		/// </summary>
		public bool 	AI_COPY;	//Used for making a node grid copy for the AI sim
		/// <summary>
		/// Indexed [column, row], that is [x, y]. Every cell is expected to hold a Node, because
		/// most methods call members on each entry without a null check.
		/// </summary>
		Node[,] grid;
		int width;
		int height;
		
		//Loaded once from the play controller instance.
		static Dictionary<int, string> layouts;

		//Private constructor to require the use of a constructors that sets the column and row counts.
		private NodeGrid() {}
		
		public NodeGrid( int aWidth, int aHeight ) 
		{
			width = aWidth;
			height = aHeight;
			grid = new Node[width, height];
		}
		
		//CopyGridNodesFrom will copy from one grid to other
		// the copy constructor.  It is used for making copies.
		public NodeGrid( NodeGrid copy, bool AI_copy) 
		{
			AI_COPY = AI_copy;
			width = copy.width;
			height = copy.height;
			// Leaves every cell null, so CopyGridNodesFrom must run before any other method
			// touches the grid.
			grid = new Node[width, height];
		}
        
		/// <summary>
		/// Assumes the source grid has the same size and a Node in every cell. Strongholds are
		/// rebuilt as Strongholds so their overridden effect handling is kept.
		/// </summary>
		public void CopyGridNodesFrom( NodeGrid copy, Game copyGame)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    //Copies all the nodes first without the game being set on the card yet.
					if( copy.grid[x,y] is Stronghold)
						grid[x, y] = new Stronghold((copy.grid[x,y] as Stronghold), copyGame, true );
					else
                   		grid[x, y] = new Node(copy.grid[x,y], copyGame, true);
				}
			}

            // A second pass is needed because the Creature copy constructor takes its new node.
            // Assigning through the Card setter can also raise CardPlayedOnNodeEvent when events
            // are allowed.
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Creature copyCreature = copy.grid[x,y].Card;

                    // We omit copying the card in constructor for a node copy.
                    // We instead run copy creature passing in the current node.
                    // Note: This is not true for node because it has to find the needed field for node copy.
                    if(copyCreature != null)
                    {
                        grid[x,y].Card = new Creature(copyCreature, grid[x, y], copyGame, true);
                    }
                }
            }
		}	
		
        public static void SetLayouts(Dictionary<int, string> aLayouts)
        {
			// Copies the dictionary, so later changes to the caller's instance do not affect the
			// stored layouts.
			layouts = new Dictionary<int, string>(aLayouts);
        }
        public static int GetLayoutCount()
        {
            if (layouts == null)
            {
                throw new Exception("No Layouts");
            }

            return layouts.Count;
        }
        public static string GetLayout(int id)
        {
            if (layouts == null)
            {
                throw new Exception("No Layouts"); 
            }

            // Throws KeyNotFoundException for an unknown id rather than returning null.
            return layouts[id];
        }
        public static string GetRandomLayout()
        {
            if (layouts == null || layouts.Count < 1)
            {
                throw new Exception("No layouts");
            }

            // Picks uniformly among the values and returns the layout string itself, not its id.
            Random rand = new Random();
            string[] keys = new string[layouts.Count];
            layouts.Values.CopyTo(keys, 0);
            int index = rand.Next(0, layouts.Count);
            return keys[index];
        }

		public Node[,] Nodes 
		{
			get { return grid; }
		}
		
		public List<Node> GetAllNodes() 
		{
			// The capacity is only a starting size. The list grows if more nodes are in the game.
			List<Node> myList = new List<Node>(25);

			foreach( Node node in grid ) 
			{
				if(Customization.IsNodeInGame(node))
					myList.Add(node);
			}
		
			return myList;
		}
		
		public List<Node> GetAllNodesWithCondition( Predicate<Node> condition )
		{
			List<Node> myList = new List<Node>(8);
			
			foreach( Node node in GetAllNodes() ) 
			{
				if(condition(node))
					myList.Add(node);
			}
		
			return myList;
		}
		
		
		/// <summary>
		/// Manhattan distance. For example, nodes at (1,2) and (3,0) give |1−3| + |2−0| = 4. A node
		/// not found in the grid is treated as being at (−1,−1).
		/// </summary>
		public int GetDistanceBetweenNodes(Node n1, Node n2) 
		{
			KeyValuePair<int, int> loc1 = GetIndexFromReference(n1);
			KeyValuePair<int, int> loc2 = GetIndexFromReference(n2);
			
			int x = loc1.Key - loc2.Key;
			int y = loc1.Value - loc2.Value; 
			
			x = Math.Abs(x);
			y = Math.Abs(y);
			
			return x + y;
		}
        
        /// <summary>
        /// Breadth-first search from n1 that uses the shared visited flags, so two searches on the
        /// same grid must not overlap. n2 counts as reached as soon as it is adjacent, even if
        /// isPassable would reject it. Intermediate nodes are tested against n1's owner.
        /// </summary>
        public bool AreNodesConnected(Node n1, Node n2, Func<Node, Node.NodeOwner, bool> isPassable)
        {
            if( n1 == n2 ) // An optimization for same node. Technically, every thing is connected to itself.
                return true;
			
			foreach (Node n in grid) 
			{
				n.visited = false;
			}
		
            List<Node> nodesToProcessList = new List<Node>();
            nodesToProcessList.Add(n1);

            while (nodesToProcessList.Count > 0)
            {
                Node processNode = nodesToProcessList[0];
                // A node is marked only when taken off the queue, so a node can be queued more
                // than once before it is processed.
                processNode.visited = true;

                List<Node> adjacentNodes = AdjacentNodesTo(processNode);
                foreach (Node an in adjacentNodes)
                {
                    if (an == n2)
                    {
                        return true; // Nodes are connected.
                    }
                    else if (!an.visited && isPassable(an, Customization.NodeOwner(n1)))
                    {
                        nodesToProcessList.Add(an);
                    }
                }

                nodesToProcessList.RemoveAt(0);
            }
			
			// Reached here means node grid was explored for n1 and no path was found.
            return false; 
        }
		
		public Card GetCardWithID(int id)
		{
			foreach( Node node in grid ) 
			{
				if(node.Card != null && node.Card.CardID == id )
					return node.Card;
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns up to four orthogonal neighbours, in the order left, right, down, up. Cells past
		/// the edges and out-of-game cells are omitted. Finding the node's position costs a full
		/// grid scan.
		/// </summary>
		public List<Node> AdjacentNodesTo(Node node) 
		{
			List<Node> retList = new List<Node>(4);

			KeyValuePair<int,int> loc = GetIndexFromReference(node);
			int x = loc.Key;
			int y = loc.Value;
			
			if( (x-1 >= 0) && Customization.IsNodeInGame(grid[x-1,y]) )
				retList.Add(grid[x-1,y]);
	
			if( (x+1 < width) && Customization.IsNodeInGame(grid[x+1,y]) )
				retList.Add(grid[x+1,y]);
	
			if( (y-1 >= 0) && Customization.IsNodeInGame(grid[x,y-1]))
				retList.Add(grid[x,y-1]);

			if( (y+1 < height) && Customization.IsNodeInGame(grid[x,y+1]) )
				retList.Add(grid[x,y+1]);
				
			return retList;
		}
		
		public void SetNode(int column, int row, Node node) 
		{
			// Gives the node its back-reference to this grid before storing it.
			node.Grid = this;
			grid[column, row] = node; 
		}
		
		public Node GetNode(int column, int row) 
		{
			return grid[column, row]; 
		}
		
		public int NumberOfCardsForPlayer(Player.PLAYER_ID playerID)
		{
			return NumberOfCardsWithCondition( (Card card) => { return card.Owner == playerID; } );
		}
		
		public int NumberOfCardsOfFaction(GameConstants.Faction faction, Player.PLAYER_ID owner)
		{
			return NumberOfCardsWithCondition((Card card) => { return card.Owner == owner && card.Faction == faction; } );
		}
		
		/// <summary>
		/// Counts creatures on every cell, including cells Customization marks as out of game,
		/// unlike GetAllNodes.
		/// </summary>
		public int NumberOfCardsWithCondition(Predicate<Card> condition)
		{
			int cnt = 0;
			
			foreach( Node node in grid )
			{
				if(node.Card != null && condition(node.Card))
					cnt++;
			}
				
			return cnt;
		}
		
		public List<Creature> GetAllCreaturesWithCondition(Predicate<Creature> condition)
		{
            List<Creature> myCards = new List<Creature>(8);

			foreach( Node node in grid ) 
			{
				if(node.Card != null && condition(node.Card))
					myCards.Add(node.Card);
			}
		
			return myCards;
		}
		
		public List<Creature> GetAllCreatures() 
		{
			List<Creature> myCards = new List<Creature>(16);

			foreach( Node node in grid ) 
			{
				if(node.Card != null)
					myCards.Add(node.Card);
			}
		
			return myCards;
		}
		
		public List<Creature> GetCreaturesForPlayer(Player.PLAYER_ID playerID) 
		{
			List<Creature> myCards = new List<Creature>(25);

			foreach( Node node in grid ) 
			{
				if(node.Card != null && node.Card.Owner == playerID)
					myCards.Add(node.Card);
			}
		
			return myCards;
		}
		
		public void RelayTriggerToAllCards( GameConstants.Trigger trigger ) {
			foreach( Node node in grid ) 
		    {
				if(node.Card != null)
					node.Card.Trigger(trigger);
		    }
		}
		
		public KeyValuePair<int, int> GetIndexFromReference(Node node) {
			int x;
			int y;
			
			GetIndexFromReference(node, out x, out y);
			
			return new KeyValuePair<int, int>(x,y);
		}

		/// <summary>
		/// Linear scan that goes column by column. Node does not override Equals, so this matches
		/// by reference and returns the first match. The result is (−1,−1) when the node is not in
		/// this grid.
		/// </summary>
		public void GetIndexFromReference(Node node, out int x, out int y) {
			x = -1;
			y = -1;

			for( int i = 0; i < width; i++ ) 
			{
				for( int j = 0; j < height; j++ ) 
				{
					if( grid[i,j].Equals(node) ) 
					{
						x = i;
						y = j;
						return;
					}
				}
			}
		}
		
        public int GetNodeGridScoreForPlayer(Player player)
        {
            List<Node> nodes = this.GetAllNodes();
            // The score is three times the resources of the player's in-game nodes. For example, 4
            // resources give 12.
            int controlled = this.GetResourcesForPlayer(player.PlayerID, nodes) * 3;

            return controlled;
        }
        
        public int GetResourcesForPlayer(Player.PLAYER_ID playerID)
        {
            return GetResourcesForPlayer(playerID, null);
        }
        
        public int GetResourcesForPlayer(Player.PLAYER_ID playerID, List<Node> nodes)
        {
            // With null, all in-game nodes are used. A caller that already holds that list can
            // pass it in to avoid a second scan.
            if (nodes == null)
                nodes = this.GetAllNodes();
            
            int resources = 0;

            foreach (Node node in nodes)
                resources += node.GetResourceForPlayer(playerID);

            return resources;
        }

        public override string ToString()
        {
            bool tmp = true;
            string TheString = string.Empty;
            // Row-major output: each row is one line, with cells left to right. Occupied cells
            // show the start of the creature's name. Other cells show the first deployability or
            // out-of-game flag that is set, checked in that order, and 0 otherwise.
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    if (grid[i, j].Card != null)
                        TheString += grid[i, j].Card.Name.Substring(0,5) + "  ";
                    else if ((grid[i, j].GetActiveStats() as NodeStats).deployableForP1 == tmp)
                        TheString += "\t\t1\t\t";
                    else if ((grid[i, j].GetActiveStats() as NodeStats).deployableForP2 == tmp)
                        TheString += "\t\t2\t\t";
                    else if ((grid[i, j].GetActiveStats() as NodeStats).outOfGame == tmp)
                        TheString += "\t\t_\t\t";
                    else
                        TheString += "\t\t0\t\t";
                }

                TheString += "\n";
            }

            return TheString;
        }
	}
}
