// The engine stand-in keeps one scene in static state: tests run one at a time, each starting with EngineHost.Reset().
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
