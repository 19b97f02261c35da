/*
 * Tests how a RegisteredService is filled by reflecting on a service type, saved to a settings
 * file and loaded back, and how the inspector finds registrations by type name or by scanning a
 * DLL. It relies on the EchoService and ClockService types declared in ServiceTests.cs, and on
 * EchoService's dependency on ClockService.
 */
using System;
using System.IO;
using System.Linq;
using GaldaVel.ComponentModel;
using GaldaVel.ServiceManager;
using Xunit;

namespace Tests.Framework
{
    public class RegistrationTests
    {
        [Fact]
        public void ARegistrationIsFilledFromItsTypeAndRoundTripsThroughAFile()
        {
            var registration = new RegisteredService();
            // LoadFromType succeeds for a service class; the class's own name comes first in
            // Implements, its interfaces follow, and its DependentComponent attribute fills
            // DependentOn.
            Assert.True(registration.LoadFromType(typeof(EchoService)));
            Assert.Equal("EchoService", registration.Name);
            Assert.Equal(typeof(EchoService).AssemblyQualifiedName, registration.Implements[0]);
            Assert.Contains(typeof(IEcho).AssemblyQualifiedName, registration.Implements);
            Assert.Equal(new[] { typeof(ClockService).AssemblyQualifiedName }, registration.DependentOn);

            var file = Path.Combine(Path.GetTempPath(), "echo.settings");
            RegisteredComponent.Save(new[] { registration }, file);
            bool upToDate;
            // The out flag is expected to be true straight after the save.
            var loaded = RegisteredComponent.Load<RegisteredService>(file, out upToDate).Single();
            Assert.True(upToDate);
            Assert.Equal(registration.AssemblyQualifiedName, loaded.AssemblyQualifiedName);
            Assert.Equal(registration.Implements, loaded.Implements);
        }

        [Fact]
        public void TypesThatAreNotServicesAreNotRegistered()
        {
            // Both an interface and a plain component that is not a service are refused.
            Assert.False(new RegisteredService().LoadFromType(typeof(IEcho)));
            Assert.False(new RegisteredService().LoadFromType(typeof(Lamp)));
        }

        [Fact]
        public void TheInspectorFindsRegistrationsByNameAndTheServicesOfADll()
        {
            using (var inspector = new RegisteredComponentInspector<RegisteredService>())
            {
                // Registrations come back in the order their names were given.
                var found = inspector.GetRegisteredComponents(new[] { typeof(EchoService).AssemblyQualifiedName, typeof(ClockService).AssemblyQualifiedName });
                Assert.Equal(new[] { "EchoService", "ClockService" }, found.Select(r => r.Name).ToArray());

                var dll = typeof(EchoService).Assembly.Location;
                // Deleting the settings file makes the first scan reflect over the DLL and write a
                // new file; the repeated call must give the same answer once that file exists.
                File.Delete(dll + ".settings");
                var echoes = inspector.GetRegisteredComponentsSupporting(dll, typeof(IEcho).AssemblyQualifiedName);
                Assert.Equal(new[] { "EchoService" }, echoes.Select(r => r.Name).ToArray());
                Assert.True(File.Exists(dll + ".settings"));
                Assert.Equal(new[] { "EchoService" }, inspector.GetRegisteredComponentsSupporting(dll, typeof(IEcho).AssemblyQualifiedName).Select(r => r.Name).ToArray());
                Assert.Contains("ClockService", inspector.GetRegisteredComponents(dll).Select(r => r.Name));
            }
        }
    }
}
