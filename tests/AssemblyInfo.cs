using Xunit;

// The engine stand-in keeps one world (objects, time, input) for the whole process, as Unity does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
