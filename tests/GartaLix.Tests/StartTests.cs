/*
 * Runs the start-up path and the pieces it relies on. The intro state is driven by reflective
 * calls to its protected update and key handlers, and each change of state shows after the next
 * Host.Update. A world raises load, start and update on a component that is built by reflection. A
 * Steam storage stream is built around an in-memory gzip payload and is then disposed twice.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;

using Engine.Framework;
using Engine.Input;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.GameStates;
using GartaLix.ObjectSystem;
using SteamApiNet;
using Xunit;

namespace GartaLix.Tests
{
    /// <summary>
    /// The start-up: the first state handing on to the main menu, the world driving its components, and the Steam
    /// wrappers the start-up reads through.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// OnKeyReleased is not public, so it is looked up once by reflection and called on
        /// whichever state is current.
        /// </summary>
        private static readonly MethodInfo StateKeyReleased_ = typeof(GameState).GetMethod("OnKeyReleased", BindingFlags.Instance | BindingFlags.NonPublic);

        [Fact]
        public void IntroStateHandsOnToTheMainMenuWhenItsTimeIsUpOrAKeyIsReleased()
        {
            using (new ConfigHome())
            using (Host game = new Host())
            {
                // Options come first because they set the language that the string table is loaded
                // in.
                game.LoadOptions();
                game.StartSession();
                game.ShowIntro();
                // 2.5 seconds in a single step is not yet enough to leave the intro, but a further
                // 0.5 (3.0 in total) is.
                Host.UpdateState(game.GameState, 2.5f, 2.5f);
                game.Update();
                Assert.IsType<IntroState>(game.GameState);

                Host.UpdateState(game.GameState, 3.0f, 0.5f);
                game.Update();
                Assert.IsType<MainMenuState>(game.GameState);

                game.ShowIntro();
                // Releasing a key leaves the intro at once, without waiting for the time to run
                // out.
                StateKeyReleased_.Invoke(game.GameState, new object[] { new KeyEventArgs(KeyCode.Space) });
                game.Update();
                Assert.IsType<MainMenuState>(game.GameState);
            }
        }

        [Fact]
        public void WorldGivesAComponentItsLoadStartAndUpdateCalls()
        {
            // SineComponent sways its object around where the object stood when loaded, from the time offset it
            // takes at start, as far as the updates have advanced it.
            Type sineType = typeof(LevelManager).Assembly.GetType("GartaLix.ObjectSystem.BasicComponents.SineComponent", true);
            // The constructor is not public, hence the true for nonPublic.
            Component sine = (Component)Activator.CreateInstance(sineType, true);
            // With rotation off, only the position moves, and that is all the asserts check.
            sineType.GetProperty("RotAnimEnabled").SetValue(sine, false, null);
            sineType.GetProperty("TimeOffset").SetValue(sine, 0.5f, null);

            using (GameWorld world = GameWorld.Load("worlds/test.world"))
            {
                GameObject mover = new GameObject("mover", sine);
                mover.Position = new Vector3(10.0f, 20.0f, 30.0f);
                world.GameObjects.Add(mover);

                // The load records where the object stood; zeroing its position afterwards shows
                // that the sway is centred on that recorded place.
                world.RaiseLoadEvent(new LoadEventArgs(false, false, null));
                mover.Position = Vector3.Zero;

                world.RaiseStartEvent(new StartEventArgs(null));
                // Only the steps advance the component: 0.1 + 0.2 = 0.3.
                world.Update(new UpdateEventArgs(0.2f, 0.1f));
                world.Update(new UpdateEventArgs(0.3f, 0.2f));

                // The start offset of 0.5 plus the two steps gives t = 0.8. X, for example,
                // becomes 10 + 0.5 * sin(1.464), about 10.497.
                const float t = 0.5f + 0.1f + 0.2f;
                Assert.Equal(10.0f + 0.5f * (float)Math.Sin(1.83f * t), mover.Position.X, 4);
                Assert.Equal(20.0f + 0.5f * (float)Math.Sin(1.72f * t), mover.Position.Y, 4);
                Assert.Equal(30.0f + 0.5f * (float)Math.Sin(1.61f * t), mover.Position.Z, 4);
            }
        }

        [Fact]
        public void SteamCloudFileStreamReadsThroughAGZipStreamAndMayBeDisposedTwice()
        {
            // The profile is read as PlayerProfile.LoadData reads it from the cloud: the gzip stream closes the file
            // stream, then the using block disposes it again.
            byte[] data = { 1, 2, 3, 4, 5 };
            MemoryStream packed = new MemoryStream();
            using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress))
            {
                // The gzip stream has to be disposed before ToArray, because disposing writes out
                // its final block.
                zip.Write(data, 0, data.Length);
            }

            SteamRemoteStorageFileStream stream = (SteamRemoteStorageFileStream)Activator.CreateInstance(
                typeof(SteamRemoteStorageFileStream), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { null, "player_profile.dat", false, new MemoryStream(packed.ToArray(), false) }, null);
            byte[] read = new byte[16];
            using (stream)
            {
                Assert.True(stream.CanRead);
                Assert.False(stream.CanWrite);
                Assert.Throws<NotSupportedException>(() => stream.Write(data, 0, 1));
                using (GZipStream zip = new GZipStream(stream, CompressionMode.Decompress))
                {
                    Assert.Equal(data.Length, zip.Read(read, 0, read.Length));
                }
            }

            // Only the five original bytes come back, although the buffer holds 16.
            Assert.Equal(data, new ArraySegment<byte>(read, 0, data.Length));
            // Disposing a second time throws nothing, and the stream then reports that it cannot
            // read and throws on Read.
            Assert.False(stream.CanRead);
            Assert.Throws<ObjectDisposedException>(() => stream.Read(read, 0, 1));
        }
    }
}
