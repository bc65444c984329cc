/*
 * Pairs the outcome of a profile create with the SmiProfile it concerns.
 */
using EldeLio.Models.AdminObjects;


namespace EldeLio.Models.AdminObjects
{
    public class SmiProfileCreateResponse
    {
        public CreateObjectResult Result { get; set; }
        public SmiProfile SmiProfile { get; set; }
    }
}
