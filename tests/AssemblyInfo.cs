using Xunit;

// The Unity stand-in is one player with global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
