/*
 * Builds new lists and leaves the input lists unchanged. One method interleaves two lists; the
 * other inserts a fixed element after every given number of items.
 */
using System;
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common
{
    public static class ListExtensions
    {
        public static List<T> CombineAlternate<T>(this List<T> list, List<T> listCombine)
        {
            var newlist = new List<T>();
            if (listCombine == null)
            {
                throw new ArgumentNullException("listCombine == null");
            }

            // Looping to the longer count appends the rest of whichever list is longer: {a, b, c}
            // with {x} gives a, x, b, c. A null first list throws NullReferenceException here.
            var count = Math.Max(list.Count, listCombine.Count);

            for (var index = 0; index < count; index += 1)
            {
                if (list.Count > index)
                {
                    newlist.Add(list[index]);
                }

                if (listCombine.Count > index)
                {
                    newlist.Add(listCombine[index]);
                }
            }

            return newlist;
        }

        public static List<T> Inject<T>(this List<T> list, T injectionElement, int afterEveryNth)
        {
            var newlist = new List<T>();
            if (afterEveryNth < 1)
            {
                afterEveryNth = 1;
            }

            int count = list.Count;
            int index = 0, n = 0;

            for (; index < count; index += 1)
            {
                newlist.Add(list[index]);
                // The counter resets after each insertion, so {1, 2, 3, 4, 5} with every 2 gives
                // 1, 2, X, 3, 4, X, 5. A count below 1 is treated as 1, which inserts after every
                // item.
                if ((++n) == afterEveryNth)
                {
                    newlist.Add(injectionElement);
                    n = 0;
                }
            }

            return newlist;
        }
    }
}
