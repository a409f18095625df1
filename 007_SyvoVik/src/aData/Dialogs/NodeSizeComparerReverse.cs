/*
 * Orders AdvTree nodes by the long in the Tag of their "sizeCell" cell, largest first, the mirror
 * of NodeSizeComparer including its handling of unsized nodes.
 */
using System.Collections;
using System.Linq;
using DevComponents.AdvTree;

namespace SyvoVik.aData.Dialogs
{
    public class NodeSizeComparerReverse : IComparer
    {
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

                // Swapped operands give descending order: for sizes 100 and 5000 the result is
                // positive, so 5000 comes first.
                if (firstWasFound & secondWasFound)
                    return secondSize.CompareTo(firstSize);
                
                // Only the first node has a size, so -1 puts it first and unsized nodes sink to
                // the end.
                if (firstWasFound)
                    return -1;

                if (secondWasFound)
                    return 1;
            }
            // Non-Node arguments, or two nodes without a size, count as equal.
            return 0;
        }
    }
}
