/*
 * Registers the PIFT services with a Unity container, so IPift resolves to Pift and
 * IContinuousPift resolves to ContinuousPift.
 */
using Dradedor.Core.Pift.Contracts.Services;
using Dradedor.Core.Pift.Services;
using Unity;
namespace Dradedor.Core.Pift.Contracts
{
    public static class PiftInitializer
    {
        public static void Initialize(IUnityContainer unityContainer)
        {
            unityContainer.RegisterType<IPift, Dradedor.Core.Pift.Services.Pift>();
            unityContainer.RegisterType<IContinuousPift, ContinuousPift>();
        }
    }
}
