/*
 * Covers the data editor's base helpers: natural string order, round-trip encryption, binary
 * serialisation limited to stored value types, German names for enums, value checks and
 * AsyncDelegateCommand. The async tests share Run, which clears the synchronization context,
 * subscribes to AsyncCompleted on the progress object, starts the command and waits up to 30
 * seconds for completion before returning the completion arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Xunit;
using Convert = Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.Convert;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Tests
{
    public class BaseClassesTests
    {
        [Fact]
        public void AlphaNumericStringsSortInNaturalOrder()
        {
            // Digit runs compare by their numeric value, so a2 sorts before a10; a02x reads as a,
            // then 2, then x, so it follows a2 and precedes a10.
            var names = new List<AlphaNumericString>(new[] { "a10", "b1", "a2", "a02x", "a1" }.Select(s => new AlphaNumericString(s)));
            names.Sort();
            Assert.Equal(new[] { "a1", "a2", "a02x", "a10", "b1" }, names.Select(n => n.ToString()));
            Assert.True(new AlphaNumericString("a2").CompareTo("a10") < 0);
            // Compared with an object that is not a string, the instance ranks as greater.
            Assert.True(new AlphaNumericString("a").CompareTo(42) > 0);
        }

        [Fact]
        public void CrypterRoundTripsAlsoAfterResetAndNewInitialize()
        {
            const string plain = "Passwort äöü 123";
            var crypter = new Crypter();
            // Initialize takes the 24-character key and reports success.
            Assert.True(crypter.Initialize("0123456789abcdefghijklmn"));
            var cipher = crypter.Encrypt(plain);
            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, crypter.Decrypt(cipher));

            crypter.Reset();
            // After Reset the crypter holds no key, and Encrypt throws NotImplementedException
            // until Initialize is called again.
            Assert.Throws<NotImplementedException>(() => crypter.Encrypt(plain));
            Assert.True(crypter.Initialize("nmlkjihgfedcba9876543210"));
            // A different key gives a different cipher for the same text, and the round trip still
            // returns the plain text.
            Assert.NotEqual(cipher, crypter.Encrypt(plain));
            Assert.Equal(plain, crypter.Decrypt(crypter.Encrypt(plain)));
            // Disposing a crypter that was never initialised must not throw.
            new Crypter().Dispose();
        }

        [Fact]
        public void BinarySerializerReadsBackStoredValuesButNoOtherTypes()
        {
            // A list of nullable doubles, including a null entry, survives the round trip.
            BinarySerializer.GetSerializedValue(new List<double?> { 1.5, null }, out byte[] image, out string message);
            Assert.Equal(new double?[] { 1.5, null }, (List<double?>)BinarySerializer.GetDeserializedValue(image));
            BinarySerializer.GetSerializedValue(new System.Version(1, 2), out image, out message);
            // A type outside the permitted set, here System.Version, is refused on reading with a
            // SerializationException.
            Assert.Throws<SerializationException>(() => BinarySerializer.GetDeserializedValue(image));
        }

        [Fact]
        public void ConvertMapsNamesAndEnumsBothWays()
        {
            // Sets up localisation and logging in the service locator before Convert is used.
            Locator.Ensure();
            Assert.Equal("Biegewinkel", Convert.ConvertToString(BendAngleMeasuringMethod.BendAngle));
            Assert.Equal(BendAngleMeasuringMethod.InclusiveAngle, Convert.ConvertToBendAngleMeasuringMethod("Öffnungswinkel"));
            // Unknown names fall back to Default for bend angle methods and to Undefined for
            // machine bend types.
            Assert.Equal(BendAngleMeasuringMethod.Default, Convert.ConvertToBendAngleMeasuringMethod("unknown"));
            Assert.Equal(MachineBendType.ToolPairBendMachine, Convert.ConvertToMachineBendType(Convert.ConvertToString(MachineBendType.ToolPairBendMachine)));
            Assert.Equal(MachineBendType.Undefined, Convert.ConvertToMachineBendType("unknown"));
            Assert.Equal(1.5, Convert.ToDouble("1.5", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void CheckHelperPassesValidValues()
        {
            Assert.True(CheckHelper.CheckValueIsPositive(0.5, out string message));
            Assert.Equal(string.Empty, message);
            // Two values that differ by 1e-12 count as equal at the double precision.
            Assert.True(CheckHelper.AreValuesEqual(1.0, 1.0 + 1e-12, Precisions.PrecisionDoubleType));
            Assert.True(CheckHelper.CheckAttributeValueType(FoilType.OneSidedLaser, out message));
            Assert.True(CheckHelper.CheckValidFullFileName(Path.Combine(Path.GetTempPath(), "db.sdf"), out message));
        }

        [Fact]
        public void AsyncCommandRunsWithProgressAndReportsCompletion()
        {
            var progress = new ProgressStatus();
            // The action receives the progress object, and its change is visible once completion
            // has been signalled.
            var args = Run(p => p.Current = 5, progress);
            Assert.Null(args.Error);
            Assert.False(args.Cancelled);
            Assert.Equal(5, progress.Current);
        }

        [Fact]
        public void AsyncCommandReportsCancellation()
        {
            var source = new CancellationTokenSource();
            var progress = new ProgressStatus { CancellationToken = source.Token };
            // Cancelling the token from inside the action makes the completion report Cancelled
            // with no error.
            var args = Run(p => source.Cancel(), progress);
            Assert.True(args.Cancelled);
            Assert.Null(args.Error);
        }

        [Fact]
        public void AsyncCommandReportsException()
        {
            var failure = new InvalidOperationException("failed");
            // An exception thrown by the action is passed on unchanged as Error.
            var args = Run(p => throw failure, new ProgressStatus());
            Assert.Same(failure, args.Error);
        }

        [Fact]
        public void AsyncCommandIgnoresAnExecuteWhileItRuns()
        {
            var release = new ManualResetEventSlim();
            var runs = 0;
            // The first run blocks on release; meanwhile whileRunning calls Execute again and only
            // then releases it, so an accepted second run would raise runs to 2.
            var args = Run(p =>
            {
                Interlocked.Increment(ref runs);
                release.Wait();
            }, new ProgressStatus(), command =>
            {
                command.Execute(new ProgressStatus());
                release.Set();
            });
            Assert.Null(args.Error);
            Assert.Equal(1, runs);
        }

        /// <summary>
        /// Runs the action through AsyncDelegateCommand, optionally calls whileRunning while the
        /// command is still active, and returns the arguments of the AsyncCompleted event.
        /// </summary>
        private static AsyncCompletedEventArgs Run(Action<IProgressStatus> action, IProgressStatus progress, Action<AsyncDelegateCommand> whileRunning = null)
        {
            // Completion is posted to the thread pool, not to a test runner context that may be busy.
            SynchronizationContext.SetSynchronizationContext(null);
            // The completion handler runs on another thread, and done lets the test thread wait
            // for it.
            AsyncCompletedEventArgs result = null;
            var done = new ManualResetEventSlim();
            progress.AsyncCompleted += (s, e) => { result = e; done.Set(); };
            var command = new AsyncDelegateCommand(action);
            command.Execute(progress);
            whileRunning?.Invoke(command);
            // The bounded wait turns a lost completion into a failure instead of a hang; after
            // completion the command must no longer be active.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(command.IsActive);
            return result;
        }
    }
}
