/*
 * Groups temperature samples and actionable history records to be sent, together with the task
 * check items they came from.
 */
using System.Collections.Generic;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;

namespace ColdChain
{
    /// <summary>
    /// Combination of FSM items.
    /// </summary>
    public class FsmDataToSend
    {
        #region New Members

        public List<SPSampleTemperature> TemperatureItems { get; private set; }
        public List<FsmActionableHistory> ActionableItems { get; private set; }

        /// <summary>
        /// Element's count.
        /// </summary>
        public int Count
        {
            // SourceItems are not counted; for example, 2 temperature items and 3 actionable items
            // give 5.
            get { return TemperatureItems.Count + ActionableItems.Count; }
        }

        public List<TaskCheckItemBase> SourceItems { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// All three lists are created here and their setters are private, so they are never null.
        /// </summary>
        public FsmDataToSend()
        {
            TemperatureItems = new List<SPSampleTemperature>();
            ActionableItems = new List<FsmActionableHistory>();
            SourceItems = new List<TaskCheckItemBase>();
        }

        #endregion
    }
}
