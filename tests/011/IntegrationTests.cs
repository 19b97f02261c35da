/*
 * Checks the sign-in provider and the TryLock helper. SettingsProvider only exposes the protected
 * ClientID so the test can compare it with the expected configured value. Getting a token marks
 * the provider authorised and Cleanup clears that again. TryLock must fail on a monitor another
 * thread holds, succeed on a free one and release it on disposal.
 */
using System.Threading;
using Sage.SIPS.Integration;
using Xunit;

namespace Tests.SmallParts
{
    public class SettingsProvider : SIPSAuthenticationProvider
    {
        public string ConfiguredClientId { get { return ClientID; } }
    }

    public class IntegrationTests
    {
        [Fact]
        public void SigningInGivesATokenAndTheConfiguredClientId()
        {
            var provider = new SettingsProvider();
            Assert.False(provider.IsAuthorised);
            Assert.False(string.IsNullOrEmpty(provider.GetAuthoirsationToken()));
            Assert.True(provider.IsAuthorised);
            provider.Cleanup();
            Assert.False(provider.IsAuthorised);
            // "abc" must match the client id the provider reads from its settings.
            Assert.Equal("abc", provider.ConfiguredClientId);
        }

        [Fact]
        public void TryLockTakesOnlyAFreeMonitorAndReleasesIt()
        {
            var shared = new object();
            var held = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var holder = new Thread(() => { lock (shared) { held.Set(); release.Wait(); } });
            holder.Start();
            // Waiting here makes sure the holder owns the monitor before TryLock tries it.
            held.Wait();
            using (var busy = new SIPSWrapper.SIPSWrapperImpl.TryLock(shared))
                Assert.False(busy.IsLocked());
            release.Set();
            holder.Join();

            using (var free = new SIPSWrapper.SIPSWrapperImpl.TryLock(shared))
                Assert.True(free.IsLocked());
            var taken = false;
            // The check runs on a new thread because monitors are re-entrant: the test thread
            // could enter again even if TryLock had not released it.
            var other = new Thread(() => { taken = Monitor.TryEnter(shared); if (taken) Monitor.Exit(shared); });
            other.Start();
            other.Join();
            Assert.True(taken);
        }
    }
}
