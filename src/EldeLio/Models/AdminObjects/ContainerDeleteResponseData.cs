namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Result of deleting a container.
    /// </summary>
    public class ContainerDeleteResponseData
    {
        public DeleteObjectResult Result { get; set; }
        public HBContainer HbContainer { get; set; }         // Just used to return the parent container pkey.
    }
}
