namespace Dalvovo.Application.Services
{
    /// <summary>
    /// The asset source handed to InstantiateService.
    /// </summary>
    public interface IAddressablesService
    {
    }

    public class AddressablesService : IAddressablesService
    {
    }
}
