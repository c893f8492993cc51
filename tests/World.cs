using StandIn;
using Xunit;

// The engine stand-in's world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test class starts from an empty world with the build's scenes, and keeps the log quiet.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Host.Echo = false;
    }
}
