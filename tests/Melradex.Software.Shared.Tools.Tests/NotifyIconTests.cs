using System;
using System.Collections.Generic;
using System.Diagnostics;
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
            // Mono shows each balloon as a form made on the timer's pool thread; it must not leave a WinForms
            // context on that thread, or later awaits there (other tests' HttpWebRequest) never resume
            WindowsFormsSynchronizationContext.AutoInstall = false;
            MelradexNotifyIcon icon = new MelradexNotifyIcon();
            icon.Visible = true;
            // the balloons are observed on the tray icon that MelradexNotifyIcon wraps
            NotifyIcon shown = (NotifyIcon)typeof(MelradexNotifyIcon).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
            Stopwatch clock = Stopwatch.StartNew();
            List<long> times = new List<long>();
            shown.BalloonTipShown += (s, e) => times.Add(clock.ElapsedMilliseconds);

            icon.ShowBalloon("first", "1", ToolTipIcon.Info, 500);
            icon.EnqueueBalloon("second", "2", ToolTipIcon.Warning, 500);
            icon.EnqueueBalloon("third", "3", ToolTipIcon.Error, 500);
            for (int i = 0; i < 30; i++) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.Single(times);

            while (times.Count < 3 && clock.ElapsedMilliseconds < 15000) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.Equal(3, times.Count);
            Assert.InRange(times[1] - times[0], 1500, 6000);
            Assert.InRange(times[2] - times[1], 1500, 6000);
            icon.Visible = false;
        }
    }
}
