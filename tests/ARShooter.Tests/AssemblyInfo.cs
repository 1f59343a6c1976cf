// The tests share the program's singletons (the sensor handler, the visualizers, the game).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
