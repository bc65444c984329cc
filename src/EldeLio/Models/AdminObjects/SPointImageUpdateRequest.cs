/*
 * Wraps the SPointImage whose bytes and metadata are sent for update.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImageUpdateRequest
    {
        public SPointImage Image { get; set; }
    }
}
