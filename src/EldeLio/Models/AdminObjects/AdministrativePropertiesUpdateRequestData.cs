/*
 * Pairs administrative properties with an account container key for an update.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdministrativePropertiesUpdateRequestData
    {	
    	public HBContainerAdministrativeProperties AdministrativeProperties { get; set; }
        public long AccountContainerPkey { get; set; }
    }
}
