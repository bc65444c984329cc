/*
 * Gives separate create-or-update results for the address, operating hours, admin props and
 * container ID, so each part reports its own outcome.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdministrativePropertiesUpdateResponseData
    {
        public CreateUpdateObjectResult AddressResult { get; set; }
        public CreateUpdateObjectResult OphoursResult { get; set; }
        public CreateUpdateObjectResult AdminPropsResult { get; set; }
        public CreateUpdateObjectResult ContainerIDResult { get; set; }
    }
}
