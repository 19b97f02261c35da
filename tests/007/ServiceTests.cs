/*
 * Defines a small set of services and checks the ServiceManager: starting services after their
 * dependencies, creating services named by a Service attribute when their owner starts, and
 * answering requests for a service nobody registered. TypeServiceReader supplies registrations
 * built by reflecting on the given types, so a manager can be created without settings files.
 * ClockService.Started is a static log shared by both service classes that records their start
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.ComponentModel;
using GaldaVel.ServiceManager;
using Xunit;

namespace Tests.Framework
{
    public interface IEcho : IService
    {
        string Echo(string text);
    }

    public interface IClock : IService
    {
    }

    public interface IMissing : IService
    {
    }

    public class ClockService : Service, IClock
    {
        /// <summary>
        /// Shared by ClockService and EchoService so one list shows their relative start order;
        /// being static, it keeps entries from earlier tests unless cleared.
        /// </summary>
        public static readonly List<string> Started = new List<string>();

        public ClockService(IServiceManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Logs before calling the base start, so the entry marks when this service's start began.
        /// </summary>
        protected override void OnStart()
        {
            Started.Add("clock");
            base.OnStart();
        }
    }

    /// <summary>
    /// Names ClockService as a dependency, which the ordering test expects the manager to start
    /// first.
    /// </summary>
    [DependentComponent(typeof(ClockService))]
    public class EchoService : Service, IEcho
    {
        public EchoService(IServiceManager manager) : base(manager)
        {
        }

        public string Echo(string text)
        {
            return "echo:" + text;
        }

        protected override void OnStart()
        {
            ClockService.Started.Add("echo");
            base.OnStart();
        }
    }

    public interface IOwner : IService
    {
    }

    /// <summary>
    /// Names ClockService by type and assembly name; the test expects the owner's start to create
    /// it and hand it out through the owner's GetService.
    /// </summary>
    [Service("Tests.Framework.ClockService, Tests", true)]
    public class OwnerService : Service, IOwner
    {
        public OwnerService(IServiceManager manager) : base(manager)
        {
        }
    }

    /// <summary>
    /// Registers the services of the given types.
    /// </summary>
    public class TypeServiceReader : RegisteredServiceReader
    {
        private readonly Type[] _types;

        public TypeServiceReader(params Type[] types)
        {
            _types = types;
        }

        /// <summary>
        /// Builds one registration per type, in the order given; the result of LoadFromType is not
        /// checked.
        /// </summary>
        protected override List<IRegisteredService> OnGetRegisteredServices()
        {
            return _types.Select(t =>
            {
                var registration = new RegisteredService();
                registration.LoadFromType(t);
                return (IRegisteredService)registration;
            }).ToList();
        }
    }

    public class ServiceTests
    {
        [Fact]
        public void AStartedManagerHandsOutRunningServicesAfterTheirDependencies()
        {
            ClockService.Started.Clear();
            // EchoService is listed before ClockService, so a "clock" then "echo" order can only
            // come from the dependency.
            var manager = new ServiceManager(new TypeServiceReader(typeof(EchoService), typeof(ClockService)));
            manager.Start();
            try
            {
                var echo = manager.GetService<IEcho>();
                Assert.Equal("echo:hi", echo.Echo("hi"));
                Assert.Equal(RunningStatus.Running, echo.Status);
                // Site is expected to be set once the manager hands out the service.
                Assert.NotNull(echo.Site);
                Assert.Equal(new[] { "clock", "echo" }, ClockService.Started);

                manager.Pause();
                Assert.Equal(RunningStatus.Paused, manager.Status);
                manager.Continue();
                Assert.Equal(RunningStatus.Running, manager.Status);
            }
            finally
            {
                // Stopping and disposing in finally shuts the services down even when an assertion
                // fails.
                manager.Stop();
                manager.Dispose();
            }
        }

        [Fact]
        public void ServicesNamedByAnAttributeAreMadeAtTheOwnersStart()
        {
            var manager = new ServiceManager(new TypeServiceReader(typeof(OwnerService)));
            manager.Start();
            try
            {
                var clock = manager.GetService<IOwner>().GetService<IClock>();
                Assert.IsType<ClockService>(clock);
                Assert.Equal(RunningStatus.Running, clock.Status);
            }
            finally
            {
                manager.Stop();
                manager.Dispose();
            }
        }

        [Fact]
        public void UnknownServicesAreNullOrRefused()
        {
            var manager = new ServiceManager(new TypeServiceReader(typeof(EchoService), typeof(ClockService)));
            manager.Start();
            try
            {
                // Asking twice checks that a missing service stays null on repeated lookups;
                // GetServiceNotNull turns that null into InvalidOperationException.
                Assert.Null(manager.GetService<IMissing>());
                Assert.Null(manager.GetService<IMissing>());
                Assert.Throws<InvalidOperationException>(() => manager.GetServiceNotNull<IMissing>());
            }
            finally
            {
                manager.Dispose();
            }
        }
    }
}
