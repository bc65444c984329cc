/*
 * Carries an accept flag and a history result for an actionable FSM item.
 */
using EldeLio.Models.FsmObjects;

namespace EldeLio.Events
{
    public class ActionableResultEventArgs
    {
        public bool Accepted { get; set; }
        public FsmActionableHistory Result;
    }
}
