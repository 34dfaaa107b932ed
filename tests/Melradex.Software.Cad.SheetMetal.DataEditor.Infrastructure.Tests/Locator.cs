/*
 * Registers one LocalizationService and one SimpleLogger in a Unity container and makes that
 * container the global service locator, once per process. The lock and the ready flag let tests
 * that run in parallel share a single setup.
 */
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Tests
{
    /// <summary>
    /// Sets up the service locator as the program does: localisation and logger from a Unity container.
    /// </summary>
    internal static class Locator
    {
        private static readonly object Gate = new object();
        private static bool ready;

        public static void Ensure()
        {
            lock (Gate)
            {
                if (ready) return;
                var container = new UnityContainer();
                container.RegisterInstance<ILocalization>(new LocalizationService());
                container.RegisterInstance<ILoggerFacade>(new SimpleLogger());
                // The provider lambda creates a new adapter on each call, but every adapter wraps
                // the same container and therefore the same instances.
                ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(container));
                ready = true;
            }
        }
    }
}
