/*
 * Gives design-time code one shared instance each of a repository, localization, event aggregator,
 * logger and settings object. Each property creates its object on the first read, stores it in a
 * static field and returns that same instance on later reads. Nothing resets these fields.
 * IsInDesignMode lets callers decide whether to use these objects.
 */
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.PubSubEvents;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using System.ComponentModel;
using System.Windows;


namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps
{
    /// <summary>
    /// Use this class exclusively for the purpose of providing mock up objects during the Design Mode of an application.
    /// </summary>
    public static class DesignMode
    {
        /// <summary>
        /// Stays null until the first read of Repository, then holds that instance for the life of
        /// the process.
        /// </summary>
        static IRepository repository;


        static ILocalization localization;


        static IEventAggregator eventAggregator;


        static ILoggerFacade logger;


        static IApplicationSettings applicationSettings;


        public static bool IsInDesignMode
        {
            // A new DependencyObject carries the default value of the attached design-mode
            // property; the WPF designer sets that default to true, and at normal run time it is
            // false.
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }


        public static IRepository Repository
        {
            get {
                if (repository == null)
                {
                    repository = new Repository();
                }
                return repository;
            }
        }


        public static ILocalization Localization
        {
            get
            {
                if (localization == null)
                {
                    localization = new LocalizationService();
                }
                return localization;
            }
        }


        public static IEventAggregator EventAggregator
        {
            get
            {
                if (eventAggregator == null)
                {
                    // The full name picks this namespace's EventAggregator, whose GetEvent only
                    // returns a new event object, and not Prism's type of the same name.
                    eventAggregator = new Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps.EventAggregator();
                }
                return eventAggregator;
            }
        }


        public static ILoggerFacade Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = new SimpleLogger();
                }
                return logger;
            }
        }


        public static IApplicationSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    // Resolves to the MockUps ApplicationSettings class, so callers get settings
                    // that throw on most reads.
                    applicationSettings = new ApplicationSettings();
                }
                return applicationSettings;
            }
        }
    }
}
