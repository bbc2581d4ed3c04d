/*
 * Builds a board by reading a layout string two characters per node, a type letter then a single
 * player digit, and placing each node into the grid five per row. Each token gets its own
 * NodeStats, starting neutral, targetable, active, in game and not deployable. The type letter
 * then adjusts these settings before a Node or Stronghold is made from them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine 
{
public static class NodeGridInitializer
{
	/// <summary>
	/// Positions fill left to right: s is the column passed first to SetNode and i is the row. So
	/// "S1N0N0N0N0R1" places the stronghold at (0,0), the four normal nodes at (1,0) to (4,0) and
	/// the resource node at (0,1). A trailing single character is ignored, and a player character
	/// that is not a digit makes int.Parse throw.
	/// </summary>
	public static bool InitFromString(NodeGrid grid, string boardLayout)
    {
        string localCopy = string.Copy(boardLayout);
        int s = 0;
        int i = 0;
        while (localCopy.Length >= 2)
        {
            char type = localCopy[0];
            int player = int.Parse(localCopy[1].ToString());

            //move to the next node
            localCopy = localCopy.Remove(0, 2);

            Node n = null;

            NodeStats custom = new NodeStats();
            custom.canTarget = true;
            custom.controlledBy = Node.NodeOwner.NEUTRAL;
            custom.deployableForOwner = false;
            custom.deployableForP1 = false;
            custom.deployableForP2 = false;
            custom.inactive = false;
            custom.outOfGame = false;
            // Every token's effect list starts with this resource change. Types R, D and S keep
            // the list, while N and E pass null instead.
            List<PlayerEffect> effect = new List<PlayerEffect>();
            effect.Add(Customization.CreateResourceChange(0, 1));
            switch (type)
            {
                case 'R': //resource nodes
                    if (player == -1)
                    {
                        return false;
                    }

                    // Resource nodes add a second change keyed on the player digit, and digit 1 or
                    // 2 selects RESOURCE_1 or RESOURCE_2.
                    effect.Add(Customization.CreateResourceChange(player, 0));

                    if (player == 1)
                    {
                        custom.type = NodeStats.NODE_TYPE.RESOURCE_1;
                    }

                    if(player == 2)
                    {
                        custom.type = NodeStats.NODE_TYPE.RESOURCE_2;
                    }

                    n = new Node(custom, effect);

                    break;

					case 'C': //card resources
					//not implemented
					if (player == -1)
					{
						return false;
					}
					// A 'C' token with a parsed digit ends parsing with this exception, leaving
					// nodes placed earlier already set in the grid.
					throw new System.NotImplementedException ("Card nodes not implemented.");

					case 'D': //deploy triggers
                    // Deploy nodes stay NEUTRAL yet are marked deployable for their owner.
                    custom.deployableForOwner = true;
                    custom.type = NodeStats.NODE_TYPE.DEPLOY;
                    n = new Node(custom, effect);

                    break;

                case 'N': // normal
                    custom.type = NodeStats.NODE_TYPE.NORMAL;
                    custom.inactive = false;
                    custom.deployableForOwner = false;
                    n = new Node(custom, null);

                    break;

                // A stronghold must name player 1 or 2. It starts controlled by and deployable for
                // that player, cannot be targeted, and is built as a Stronghold with an extra
                // resource change.
                case 'S':
                    if (player == 1)
                    {
                        custom.controlledBy = Node.NodeOwner.P1;
                        custom.deployableForP1 = true;
                    }
                    else if (player == 2)
                    {
                        custom.controlledBy = Node.NodeOwner.P2;
                        custom.deployableForP2 = true;
                    }
                    else
                    {
                        throw new System.NotSupportedException("Stronghold has no owner");
                    }

                    custom.deployableForOwner = true;
                    custom.canTarget = false;
                    custom.type = NodeStats.NODE_TYPE.STRONGHOLD;
                    effect.Add(Customization.CreateResourceChange(2, 0));

                    n = new Stronghold(custom, effect);

                    break;
                case 'E':
                    custom.outOfGame = true;
                    n = new Node(custom, null);
                    break;
                // An unrecognized letter leaves n null. SetNode is still called and the position
                // still advances, so later tokens keep their places.
                default:
                    break;
            }

            grid.SetNode(s, i, n);
            s += 1;

            if (s >= 5)
            {
                i += 1;
                s = 0;
            }
        }

        return true;
    }

}

}
