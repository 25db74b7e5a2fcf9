/*
 * Gives each test a fresh temporary folder for the Calrotor client's videos, a cleared upload
 * limit and a fresh messenger. Tests run one at a time because these environment variables and the
 * default messenger are shared by the whole process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenteLio.Tests
{
    /// <summary>
    /// Points the stand-in service at a fresh folder and makes video files in it.
    /// </summary>
    public class TestStore
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zentelio-" + Guid.NewGuid());

        public TestStore()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("CALROTOR_STORE", Folder);
            Environment.SetEnvironmentVariable("CALROTOR_MAX_UPLOAD_BYTES", null);
            Messenger.Reset();
        }

        public string File(string name, int bytes)
        {
            var path = Path.Combine(Folder, name);
            // Writes the given number of zero bytes, replacing any file of that name.
            System.IO.File.WriteAllBytes(path, new byte[bytes]);
            return path;
        }

        public static void WaitUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 10 ms and fails the test after ten seconds.
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Thread.Sleep(10);
            }
        }
    }
}
