namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Result of creating a container, with the state of its unit properties.
    /// </summary>
    public class ContainerCreateResponseData
    {
        public CreateObjectResult Result { get; set; }
        public CreateUpdateObjectResult UnitPropertiesResult { get; set; }  // State of the Unit Properties after the create.
        public HBContainer HbContainer { get; set; }                        // Used to return the distribution center pkey.
    }
}
