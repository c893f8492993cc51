using System.Collections;
using System.Reflection;
using LearningRecordStore;
using StandIn;
using Xunit;

// The engine stand-in's world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from an empty world and an empty learning record store, and keeps the log quiet.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Host.Echo = false;
        // The stand-in store keeps its documents for the process's life; each test starts with none.
        ((IDictionary)typeof(RemoteLRS).GetField("states", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }
}
