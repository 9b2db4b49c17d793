/*
 * Contract for a service that accepts tickable objects through registration.
 */
namespace BRARIMEX.Features.Timer
{
    public interface ITickService
    {
        void Register(ITickable tickable);
    }
}
