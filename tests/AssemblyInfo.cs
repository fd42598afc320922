using Xunit;

// Mono's Windows Forms takes one UI thread at a time, so every test runs on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
