/*
 * Same shape as the update request, used to create or update administrative properties.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdministrativePropsCreateUpdateRequestData
    {	
    	public HBContainerAdministrativeProperties AdministrativeProperties { get; set; }
        public long AccountContainerPkey { get; set; }
    }
}
