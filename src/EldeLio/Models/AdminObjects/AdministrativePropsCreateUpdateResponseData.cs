/*
 * Same four results as the update response: address, operating hours, admin props and container
 * ID.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdministrativePropsCreateUpdateResponseData
    {
        public CreateUpdateObjectResult AddressResult { get; set; }
        public CreateUpdateObjectResult OphoursResult { get; set; }
        public CreateUpdateObjectResult AdminPropsResult { get; set; }
        public CreateUpdateObjectResult ContainerIDResult { get; set; }
    }
}
