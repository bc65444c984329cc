/*
 * Filters master profile reads; AllProfileSets starts true, and ProfileSet starts at 0.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileMastersRequestData
    {
        public bool AllProfileSets { get; set; }
        public byte ProfileSet { get; set; }

        public SPointProfileMastersRequestData()
        {
            this.AllProfileSets = true;            
        }
    }
}
