/*
 * Orders AdvTree nodes by the DateTime stored in the Tag of their cell named "dateCell", oldest
 * first, as a non-generic IComparer.
 */
using System;
using System.Collections;
using System.Linq;
using DevComponents.AdvTree;

namespace SyvoVik.aData.Dialogs
{
    public class NodeDateComparer : IComparer
    {
        /// <summary>
        /// Each node's date comes from the first cell named dateCell whose Tag is a DateTime; the
        /// loop stops after that one. The dates are compared only when both nodes have such a cell.
        /// If either lacks one, or either argument is not a Node, the result is 0 and the pair
        /// counts as equal.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x is Node && y is Node)
            {
                var first = (Node)x;
                var second = (Node)y;

                var firstDate = new DateTime(0);
                var secondDate = new DateTime(0);

                
                var firstWasFound = false;
                var secondWasFound = false;

                if (first.Cells != null && first.Cells.Count > 0)
                {
                    foreach (var cell in first.Cells.Cast<Cell>().Where(cell => cell.Name == "dateCell" && cell.Tag != null && cell.Tag is DateTime))
                    {
                        firstDate = (DateTime)cell.Tag;
                        firstWasFound = true;
                        break;
                    }
                }

                if (second.Cells != null && second.Cells.Count > 0)
                {
                    foreach (var cell in second.Cells.Cast<Cell>().Where(cell => cell.Name == "dateCell" && cell.Tag != null && cell.Tag is DateTime))
                    {
                        secondDate = (DateTime)cell.Tag;
                        secondWasFound = true;
                        break;
                    }
                }

                if (firstWasFound & secondWasFound)
                    return firstDate.CompareTo(secondDate);
            }
            return 0;
        }
    }
}
