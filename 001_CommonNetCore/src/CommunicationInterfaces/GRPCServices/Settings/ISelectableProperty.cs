/*
 * Contract for any property that carries a settable selected flag.
 */
namespace CommonNetCore.CommunicationInterfaces.GRPCServices.Settings;

public interface ISelectableProperty
{
    public bool IsSelected { get; set; }
}
