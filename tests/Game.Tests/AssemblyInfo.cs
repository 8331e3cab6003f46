using Xunit;

// The game keeps its tables, messages and player in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
