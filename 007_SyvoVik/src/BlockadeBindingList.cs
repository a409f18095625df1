/*
 * Extends BindingList so that bound controls such as grids can sort by any property. ApplySortCore
 * sorts the wrapped list in place with a comparison that puts nulls, NaN doubles and ints below 1
 * after all other values in either direction. It then raises a Reset change so bound controls
 * redraw. RemoveSortCore only forgets the sort property and direction, and the items keep their
 * current order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyvoVik
{
    public class BlockadeBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortProperty;

        /// <summary>
        /// Collection wraps the given list rather than copying it, so sorting reorders the caller's
        /// list, and ApplySortCore requires that list to be a List&lt;T&gt;.
        /// </summary>
        public BlockadeBindingList(IList<T> vars) : base(vars)
        {
        }

        protected override bool IsSortedCore => _isSorted;

        protected override ListSortDirection SortDirectionCore => sortDirection;

        protected override PropertyDescriptor SortPropertyCore => sortProperty;
        protected override bool SupportsSortingCore => true;

        protected override void ApplySortCore(
            PropertyDescriptor prop, ListSortDirection direction)
        {
            // Store the sort property and direction.
            sortProperty = prop;
            sortDirection = direction;

            // Get list to sort.
            var items = (List<T>) Items;
            _isSorted = true;

            // Apply and set the sort, if items to sort.
            try
            {
                // Only the last branch is negated for Descending, so missing values stay last.
                // Doubles 3, NaN, 1 sort to 1, 3, NaN ascending and to 3, 1, NaN descending; ints
                // of 0 or below are treated as missing in the same way.
                items.Sort((lhs, rhs) =>
                {
                    if (sortProperty == null)
                    {
                        return 0;
                    }

                    int result;

                    try
                    {
                        // Get property values
                        var lhsValue = lhs == null ? null : sortProperty.GetValue(lhs);
                        var rhsValue = rhs == null ? null : sortProperty.GetValue(rhs);

                        // handle nulls
                        if (lhsValue == null)
                        {
                            result = rhsValue == null ? 0 : 1;
                        }
                        else if (rhsValue == null)
                        {
                            result = -1;
                        }

                        // strip NaNs
                        else if (lhsValue is double && double.IsNaN((double) lhsValue))
                        {
                            result = rhsValue is double && double.IsNaN((double) rhsValue) ? 0 : 1;
                        }
                        else if (rhsValue is double && double.IsNaN((double) rhsValue))
                        {
                            result = -1;
                        }
                        else if (lhsValue is int && (int) lhsValue < 1)
                        {
                            result = rhsValue is int && (int) rhsValue < 1 ? 0 : 1;
                        }
                        else if (rhsValue is int && (int) rhsValue < 1)
                        {
                            result = -1;
                        }
                        else
                        {
                            // Relies on IComparable; values of types that cannot be compared
                            // throw, and the catch below turns that into 0, meaning equal.
                            result = Comparer<object>.Default.Compare(lhsValue, rhsValue);

                            if (sortDirection == ListSortDirection.Descending)
                            {
                                result = -result;
                            }
                        }
                    }
                    catch
                    {
                        result = 0;
                    }

                    return result;
                });
            }
            catch
            {
                // If Sort itself throws, the list is reported as unsorted, but the Reset change is
                // still raised.
                _isSorted = false;
            }

            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            sortDirection = ListSortDirection.Ascending;
            sortProperty = null;
        }
    }
}
