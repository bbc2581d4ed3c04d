global using Xunit;

// The Unity stand-in and the game keep static state (scenes, Game.Instance, CardManager): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
