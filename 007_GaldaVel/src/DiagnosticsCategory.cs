/*
 * Holds the category name strings for diagnostics output, grouped into nested static classes by
 * area; every name starts with "GaldaVel", and some are built by appending a suffix to their
 * group's Default.
 */
namespace GaldaVel
{
    /// <summary>
    /// Category names used for diagnostics output
    /// </summary>
    public static class DiagnosticsCategory
    {
        /// <summary>
        /// Base and Schema are compile-time constants, while the nested fields below are static
        /// fields set when their class is initialized.
        /// </summary>
        public const string Base = "GaldaVel.";
        public const string Schema = "GaldaVel.Schema";

        public static class Component
        {
            public static string Default = "GaldaVel.Component";
            /// <summary>
            /// Static initializers run in textual order, so Default must stay above this line to
            /// give "GaldaVel.Component.Registration"; placed after it, Default would still be null
            /// here and the result would be ".Registration".
            /// </summary>
            public static string Registration = Default + ".Registration";
            public static string Status = Default + ".Status";
        }

        public static class Service
        {
            public static string Default = "GaldaVel.Service";
        }

        public static class Job
        {
            public static string Default = "GaldaVel.Job";
        }

        public static class Workflow
        {
            public static string Default = "GaldaVel.Workflow";
        }

        public static class Database
        {
            public static string Default = "GaldaVel.Database";
            /// <summary>
            /// Not built from Default, so this name falls outside the "GaldaVel.Database" prefix.
            /// </summary>
            public static string SqlException = "GaldaVel.SQLException";
        }

        public static class NotificationService
        {
            public static string Default = "GaldaVel.HostProvider.NotificationService";
        }

        public static class Sso
        {
            public static string Default = "GaldaVel.Sso";
            public static string Events = Default + ".Events";
        }

        public static class SData
        {
            public static string Default = "GaldaVel.SData";
            public static string ResourceValidator = Default + ".ResourceValidator";
        }

        public static class WCF
        {
            public static string Default = "GaldaVel.WCF";
        }

        public static class TokenManager
        {
            public static string Default = "GaldaVel.TokenManager";
        }

        public static class HandleError
        {
            public static string Default = "GaldaVel.HandleError";
        }
    }
}
