using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The app's state is static (the Forms application, the platform services, the accounts),
    /// so the tests that start it run one after another.
    /// </summary>
    [CollectionDefinition("app", DisableParallelization = true)]
    public class AppCollection
    {
    }
}
