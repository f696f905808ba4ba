using Xunit;

namespace Tests.Storm
{
    /// <summary>
    /// Mono's WinForms must not be driven from two test threads at once: the tests that create
    /// controls on their own thread run in this collection, alone.
    /// </summary>
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection
    {
    }
}
