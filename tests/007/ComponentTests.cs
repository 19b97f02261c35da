/*
 * Checks the Component base class state machine through an empty subclass: a full start, pause,
 * continue, stop and shutdown cycle raises StatusChanged once per status in order, and stopping a
 * component that never started throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using GaldaVel.ComponentModel;
using Xunit;

namespace Tests.Framework
{
    public class Lamp : Component
    {
    }

    public class ComponentTests
    {
        [Fact]
        public void TheLifecycleRaisesEachStatusInTurn()
        {
            var lamp = new Lamp();
            var seen = new List<RunningStatus>();
            // The handler reads Status when each event fires, so the list records every status
            // reached, including the intermediate Starting and Stopping.
            lamp.StatusChanged += (s, e) => seen.Add(lamp.Status);

            Assert.True(lamp.StartComponent());
            lamp.Pause();
            lamp.Continue();
            lamp.Stop();
            lamp.Shutdown();

            Assert.Equal(
                new[] { RunningStatus.Starting, RunningStatus.Running, RunningStatus.Paused, RunningStatus.Running, RunningStatus.Stopping, RunningStatus.Stopped, RunningStatus.Shutdown },
                seen.ToArray());
        }

        [Fact]
        public void StoppingACreatedComponentIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => new Lamp().Stop());
        }
    }
}
