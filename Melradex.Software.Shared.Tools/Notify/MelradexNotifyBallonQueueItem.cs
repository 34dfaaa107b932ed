/*
 * Carries one balloon tip's title, text, icon and timeout; MelradexNotifyIcon wraps each enqueued
 * request in one of these, dequeues it when its timer is idle and passes the fields to
 * ShowBalloonTip.
 */
using System;
using System.Windows.Forms;

namespace Melradex.Software.Shared.Tools.Notify
{
  /// <summary>
  /// Summary description for MelradexNotifyBallonQueueItem.
  /// </summary>
  public class MelradexNotifyBallonQueueItem
  {
    private string title;
    private string text;
    private ToolTipIcon icon;
    /// <summary>
    /// Milliseconds passed to ShowBalloonTip; the queue also waits at least 2000 ms per item, so a
    /// timeout of 500 still holds the next balloon back for 2000 ms.
    /// </summary>
    private int timeout;

    public MelradexNotifyBallonQueueItem(string title, string text, ToolTipIcon icon, int timeout)
    {
      this.title   = title;
      this.text    = text;
      this.icon    = icon;
      this.timeout = timeout;
    }

    #region overrides
    /// <summary>
    /// String representation of this object.
    /// </summary>
    public override string ToString()
    {
      return base.ToString();
    }
    #endregion

    public string Title
    {
      get
      {
        return title;
      }
      set
      {
        title = value;
      }
    }

    public string Text
    {
      get
      {
        return text;
      }
      set
      {
        text = value;
      }
    }

    public ToolTipIcon Icon
    {
      get
      {
        return icon;
      }
      set
      {
        icon = value;
      }
    }

    public int Timeout
    {
      get
      {
        return timeout;
      }
      set
      {
        timeout = value;
      }
    }
  }
}
