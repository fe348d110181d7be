// The engine stand-in is one static world (objects, frame loop, scene, PlayerStats), so the tests
// run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
