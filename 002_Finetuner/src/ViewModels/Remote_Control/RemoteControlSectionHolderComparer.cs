/*
 * Orders widget position numbers ascending and puts every negative (unselected) number after all
 * non-negative ones, so [2, -1, 1] sorts to [1, 2, -1].
 */
using System.Collections.Generic;

namespace Finetuner.ViewModels.Remote_Control
{
    public class RemoteControlSectionHolderComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            if (x < 0 && y < 0) return 0;
            else if (x < 0) return 1;
            else if (y < 0) return -1;
            else if (x < y) return -1;
            else if (x > y) return 1;
            else return 0;
        }
    }
}
