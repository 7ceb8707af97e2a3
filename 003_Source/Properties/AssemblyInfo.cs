using System.Runtime.CompilerServices;

// The tests drive the game's objects through the same internal members the game's own input and weapons use.
[assembly: InternalsVisibleTo("GartaLix.Tests")]
