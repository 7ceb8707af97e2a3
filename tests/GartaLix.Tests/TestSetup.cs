using Xunit;

// The game keeps its state in statics (Game.Instance, GameModel, AppSession): run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
