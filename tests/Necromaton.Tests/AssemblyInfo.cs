// The engine stand-in is one player per process: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
