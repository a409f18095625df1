/*
 * Orders AdvTree nodes by the long size in the Tag of their "sizeCell" cell, smallest first, and
 * places nodes without a size before every sized node.
 */
using System.Collections;
using System.Linq;
using DevComponents.AdvTree;

namespace SyvoVik.aData.Dialogs
{
    public class NodeSizeComparer : IComparer
    {
        /// <summary>
        /// Reads the first cell named sizeCell whose Tag is a boxed long; a Tag holding an int or
        /// another numeric type does not match and counts as no size.
        /// </summary>
        public int Compare(object xx, object yy)
        {
            if (xx is Node && yy is Node)
            {
                var first = (Node)xx;
                var second = (Node)yy;

                long firstSize = 0;
                long secondSize = 0;
                
                var firstWasFound = false;
                var secondWasFound = false;

                if (first.Cells != null && first.Cells.Count > 0)
                {
                    foreach (var cell in first.Cells.Cast<Cell>().Where(cell => cell.Name == "sizeCell" && cell.Tag != null && cell.Tag is long))
                    {
                        firstSize = (long)cell.Tag;
                        firstWasFound = true;
                        break;
                    }
                }

                if (second.Cells != null && second.Cells.Count > 0)
                {
                    foreach (var cell in second.Cells.Cast<Cell>().Where(cell => cell.Name == "sizeCell" && cell.Tag != null && cell.Tag is long))
                    {
                        secondSize = (long)cell.Tag;
                        secondWasFound = true;
                        break;
                    }
                }

                if (firstWasFound & secondWasFound)
                    return firstSize.CompareTo(secondSize);
                
                // Only the first node has a size, so returning 1 puts it after the unsized node;
                // an unsized row sorts above a row of size 2048.
                if (firstWasFound)
                    return 1;

                if (secondWasFound)
                    return -1;
            }
            // Reached when either argument is not a Node or when neither node has a size.
            return 0;
        }
    }
}
