/*
 * Carries an Smi together with flags that choose which parts of it an update touches.
 */
namespace EldeLio.Models.RptObjects
{
    // provides options 
    public class SmiUpdateRequestData
    {
        public Smi Smi { get; set; }
        public bool UpdateTestResults { get; set; }
        public bool UpdateVerdict { get; set; }
        public bool UpdateCertLevel { get; set; }
        public bool UpdateReleaseState { get; set; }
        public SmiUpdateRequestData()
        {
            // All four flags start false; this one is set explicitly, the others by default.
            UpdateReleaseState = false;
        }


    }
}
