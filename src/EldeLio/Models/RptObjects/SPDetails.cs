using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SPDetails
    {
        public long SPointPkey { get; set; }
        public SPoint SP { get; set; }
        public SPointState SPState { get; set; }
        public SensorState SState { get; set; }
        public List<Alert> AlertsList { get; set; }

        /// <summary>
        /// Checks in a set order. Any open alert means Critical, a defrosting point is OK,
        /// and otherwise Warning is given when IsA2TempCritical is true. SPState must not be null
        /// once AlertsList is empty.
        /// </summary>
        public SPointState.ETempState GetCurrentTempState()
        {
            if ((AlertsList != null) && (AlertsList.Count > 0))
                return SPointState.ETempState.Critical;


            if (SPState.LastDefrostState == (int)SPointState.EDefrostState.Defrosting)
                return SPointState.ETempState.OK;


            if (SPState.IsA2TempCritical())
            {
                return SPointState.ETempState.Warning;
            }
            else
            {
                return SPointState.ETempState.OK;
            }
        }

        /// <summary>
        /// Only the first alert in the list decides this. With no alerts it returns false.
        /// </summary>
        public bool IsAcked
        {
            get
            {
                if ((AlertsList != null) && (AlertsList.Count > 0))
                    return AlertsList[0].AckTime != null;

                return false;
            }
        }

    }
}
