using Tests.Host;
using Xunit;

namespace Tests.Storm
{
    /// <summary>
    /// Mono's WinForms must not be driven from two test threads at once: the tests that create
    /// controls on their own thread run in this collection, alone. The collection starts the test
    /// host first: Mono's WindowsFormsSynchronizationContext posts through one control, made on the
    /// first thread that touches it, so the host's UI thread must make it before a test thread does.
    /// </summary>
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection : ICollectionFixture<WinFormsCollection.HostStartedFirst>
    {
        public class HostStartedFirst
        {
            public HostStartedFirst()
            {
                Assert.NotNull(TestHost.Environment);
            }
        }
    }
}
