using System;
using System.Collections.Generic;
using EldeLio.Utils;
using EldeLio.Models.FsmObjects;

namespace EldeLio.Fsm
{
    /// <summary>
    /// Orders schedule tasks by time frame, with the first two frames swapped.
    /// </summary>
    public class FsmTaskComparer : IComparer<FsmScheduleTask>
    {
        // First sorts by timeFrame, then by TaskDescripton
        public int Compare(FsmScheduleTask t1, FsmScheduleTask t2)
        {
            if (t1.TimeFrame == t2.TimeFrame)
            {
                return SemiNumericComparer.CompareNumStrings(t1.TaskDescriptionID, t2.TaskDescriptionID);
            }

            // The first two time frames swap places, the rest keep their order
            int tfA = (int)t1.TimeFrame;
            int tfB = (int)t2.TimeFrame;
            // Maps 0 to 1 and 1 to 0, so frame 1 sorts before frame 0; frame 2 and up keep their
            // value.
            if (tfA == 0 || tfA == 1)
            {
                tfA = 1 - tfA;
            }
            if (tfB == 0 || tfB == 1)
            {
                tfB = 1 - tfB;
            }

            return tfA.CompareTo(tfB);
        }
    }
}
