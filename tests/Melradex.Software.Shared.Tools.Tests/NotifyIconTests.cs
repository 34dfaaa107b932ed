using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melradex.Software.Shared.Tools.Notify;
using Xunit;

namespace Melradex.Software.Shared.Tools.Tests
{
    /// <summary>
    /// Mono's WinForms is not safe for two UI threads at once: the WinForms tests run one after another.
    /// </summary>
    [Collection("WinForms")]
    public class NotifyIconTests
    {
        [Fact]
        public void QueuedBalloonsShowOneAfterAnother()
        {
            // the icon makes its controls on the test's thread; they must not leave a WinForms context
            // there, or later awaits on that thread (other tests' HttpWebRequest) never resume
            WindowsFormsSynchronizationContext.AutoInstall = false;
            MelradexNotifyIcon icon = new MelradexNotifyIcon();
            icon.Visible = true;
            // the balloons are observed on the tray icon that MelradexNotifyIcon wraps
            NotifyIcon shown = (NotifyIcon)typeof(MelradexNotifyIcon).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
            Stopwatch clock = Stopwatch.StartNew();
            List<long> times = new List<long>();
            bool offThread = false;
            shown.BalloonTipShown += (s, e) =>
            {
                times.Add(clock.ElapsedMilliseconds);
                // Mono draws each balloon as a form: one made off the icon's thread is never drawn
                offThread |= Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "BalloonWindow" && f.InvokeRequired);
            };

            icon.ShowBalloon("first", "1", ToolTipIcon.Info, 500);
            icon.EnqueueBalloon("second", "2", ToolTipIcon.Warning, 500);
            icon.EnqueueBalloon("third", "3", ToolTipIcon.Error, 500);
            for (int i = 0; i < 30; i++) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.Single(times);

            while (times.Count < 3 && clock.ElapsedMilliseconds < 15000) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.Equal(3, times.Count);
            Assert.InRange(times[1] - times[0], 1500, 6000);
            Assert.InRange(times[2] - times[1], 1500, 6000);
            Assert.False(offThread);
            icon.Visible = false;
        }
    }
}
