/*
 * A reusable note text tied to a container, typed by a nested enum whose only member is
 * SampleTemperature.
 */
namespace EldeLio.Models.AdminObjects
{
    public class CannedNote
    {
        public int Pkey { get; set; }
        public ENoteType NoteType { get; set; }
        public long ContainerPkey { get; set; }
        public string Note { get; set; }
        public enum ENoteType
        {
            SampleTemperature
        }
    }
}
