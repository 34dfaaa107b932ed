using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Melradex.Software.Shared.Tools.Notify
{
  /// <summary>
  /// Custom notifyIcon supporting tray baloon queue
  /// </summary>
  public class MelradexNotifyIcon
  {
    
    private Queue   balloonQueue;
    
    private Timer   timer;

    private NotifyIcon notifyIcon;

    private bool forceTimeOut = true;

    #region constructor / destructor
    /// <summary>
    /// Constructor
    /// </summary>
    public MelradexNotifyIcon()
    {
      notifyIcon = new NotifyIcon();
      
      timer = new Timer();
      // Each balloon restarts the timer through NextBalloonTip, and OnTimer stops it on every
      // tick.
      timer.AutoReset = true;
      timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
      // Elapsed is raised on the thread that creates the icon: a balloon shown from a pool thread,
      // which has no message loop, is never drawn.
      Control owner = new Control();
      owner.CreateControl();
      timer.SynchronizingObject = owner;

      // Elapsed fires on the icon's thread while EnqueueBalloon runs on the caller's thread, so
      // the queue is wrapped for synchronized access.
      balloonQueue = Queue.Synchronized(new Queue());

      // balloon closed event catcher
      notifyIcon.BalloonTipClosed += new EventHandler(MelradexNotifyIcon_BalloonClose);

      // catch threads running on app closed for smooth exit
      Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
    }

    /// <summary>
    /// The finalizer hides the tray icon when the object is collected without the exit event having
    /// run.
    /// </summary>
    ~MelradexNotifyIcon()
    {
      Remove();
    }
    #endregion

    #region add baloons to queue
    /// <summary>
    /// enqueue baloon job
    /// </summary>
    /// <param name="title">job title (max 63 chars)</param>
    /// <param name="text">job text (max 255 chars)</param>
    /// <param name="icon">job icon</param>
    /// <param name="timeout">job timeout</param>
    public void EnqueueBalloon(string title, string text, ToolTipIcon icon, int timeout)
    {
      balloonQueue.Enqueue(new MelradexNotifyBallonQueueItem(title, text, icon, timeout));

      // When no balloon is showing, the new item is shown at once; otherwise it waits in the
      // queue.
      if(!timer.Enabled)
      {
        NextBalloonTip();
      }
    }
    #endregion

    #region process queue
    /// <summary>
    /// when balloon closed event raised, process queue
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MelradexNotifyIcon_BalloonClose(object sender, System.EventArgs e)
    {
      NextBalloonTip();
    }

    /// <summary>
    /// process queue
    /// </summary>
    private void NextBalloonTip()
    {
      // Both the timer and the balloon-closed event call this; a running timer means a balloon is
      // still on screen, so the queued item waits for the timer to stop.
      if(!timer.Enabled && balloonQueue.Count > 0)
      {
        // Only EnqueueBalloon adds to the queue and it always adds this type, so the cast does not
        // yield null.
        MelradexNotifyBallonQueueItem item = balloonQueue.Dequeue() as MelradexNotifyBallonQueueItem;
        // The timer always runs at least 2000 ms, so a balloon with Timeout 500 still holds the
        // queue for 2 s, and Timeout 5000 holds it for 5 s.
        timer.Interval =  Math.Max(2000, item.Timeout);
        // Started before the balloon shows: showing it closes the previous one, and that closed event
        // must find the timer running or it would show the next item at once.
        timer.Start();
        notifyIcon.ShowBalloonTip(item.Timeout, item.Title, item.Text, item.Icon);
      }
    }

    /// <summary>
    /// Timer elapsed method
    /// </summary>
    private void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
      OnTimer();
    }
    
    private void OnTimer()
    {
      // Stopping first makes timer.Enabled false, which NextBalloonTip needs before it will
      // dequeue the next item.
      timer.Stop();

      if(balloonQueue.Count > 0)
      {
        HideBalloon();
      }

      NextBalloonTip();
    }

    private void HideBalloon()
    {
    }

    /// <summary>
    /// removes itself from the tray
    /// </summary>
    private void Remove()
    {
      // Mark the icon as not visible and remove it
      // just in case the Application.ApplicationExit
      // event was not caught.
      try
      {
        // An exception while hiding the icon is swallowed so that exit and finalization do not
        // fail here.
        notifyIcon.Visible = false;
      }
      catch(Exception)
      {}
    }

    #endregion

    #region events
    /// <summary>
    /// Remove this icon when the application is closed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Application_ApplicationExit(object sender, EventArgs e)
    {
      Remove();
    }
    #endregion
    
    #region overrides
    /// <summary>
    /// String representation of this object.
    /// </summary>
    public override string ToString()
    {
      return base.ToString();
    }
    #endregion

    #region dispose
    /// <summary>
    /// should be implemented via <see cref="IDisposable"/> but because
    /// of strange behaviour whith COM interfaces inherited from <see cref="Component"/>
    /// issuing "The object has been disconnected" exceptions
    /// </summary>
    protected void Dispose(bool disposing) 
    {
      // Only the wrapped icon is disposed; the timer and the ApplicationExit subscription stay as
      // they are.
      notifyIcon.Dispose();
    }
    #endregion

    #region public methods
    /// <summary>
    /// displays the specified balloon for the specified amount of time
    /// </summary>
    /// <param name="title"></param>
    /// <param name="text"></param>
    /// <param name="icon"></param>
    /// <param name="timeout"></param>
    public void ShowBalloon(string title, string text, ToolTipIcon icon, int timeout)
    {
      // This is the same as EnqueueBalloon: the balloon is queued, not shown over the current one.
      EnqueueBalloon(title, text, icon, timeout);
    }
    #endregion

    #region properties
    [Category("Timing"), DefaultValue(true)]
    public bool ForceTimeOut
    {
      get
      {
        return forceTimeOut;
      }
      set
      {
        forceTimeOut = value;
      }
    }

    public bool Visible
    {
      get
      {
        return notifyIcon.Visible;
      }
      set
      {
        notifyIcon.Visible = value;
      }
    }

    public Icon Icon
    {
      get
      {
        return notifyIcon.Icon;
      }
      set
      {
        notifyIcon.Icon = value;
      }
    }

    public ContextMenu ContextMenu
    {
      get
      {
        return notifyIcon.ContextMenu;
      }
      set
      {
        notifyIcon.ContextMenu = value;
      }
    }

    public string Text
    {
      get
      {
        return notifyIcon.Text;
      }
      set
      {
        notifyIcon.Text = value;
      }
    }

    #endregion
  }
}
