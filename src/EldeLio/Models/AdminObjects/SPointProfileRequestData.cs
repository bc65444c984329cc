/*
 * Selects profiles for an account container; the constructor sets SelectableOnly to false.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileRequestData
    {
        public long AccountContainerPkey { get; set; }
        public bool SelectableOnly { get; set; }

        public SPointProfileRequestData()
        {
            this.SelectableOnly = false;
        }

    }
}
