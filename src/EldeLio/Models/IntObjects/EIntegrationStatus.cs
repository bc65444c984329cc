/*
 * Integration states; Disabled is -1 and no member uses 1.
 */
namespace EldeLio.Models.IntObjects
{
    public enum EIntegrationStatus
    {
        NotIntegrated = 0,
        IntegratedAndEnabled = 2,
        Disabled = -1,
    }
}
