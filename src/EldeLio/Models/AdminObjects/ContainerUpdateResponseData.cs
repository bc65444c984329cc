namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Result of updating a container, with the state of its unit properties.
    /// </summary>
    public class ContainerUpdateResponseData
    {
        public UpdateObjectResult Result { get; set; }
        public CreateUpdateObjectResult UnitPropertiesResult { get; set; }  // If the unit properties are not updated we need to return this to the client in another update request.
        public HBContainer HbContainer { get; set; }                        // Used to return the distribution center pkey.
    }
}
