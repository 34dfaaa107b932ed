using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.DefaultWindows;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests
{
	/// <summary>
	/// Zeigt ein PopopWindow im InteractionRequest - Pattern an
	/// </summary>
	public class PopupWindowAction : TriggerAction<FrameworkElement>
	{
        ///<summary>
        ///Returns or sets the DataTemplate to use as the View User Interface (UI) that the Action will use when SubWindow is displayed.
        ///</summary>
        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(PopupWindowAction), new PropertyMetadata(null));

        ///<summary>
        ///Returns or sets wether this Action will display the ‘WindowContent’ as a Modal or non-Modal Window. Modal Window displayed using ShowDialog() and Non-chromed window with close button not visible displayed using Show().
        ///</summary>
        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }
        public static readonly DependencyProperty IsModalProperty =
            DependencyProperty.Register("IsModal", typeof(bool), typeof(PopupWindowAction), new PropertyMetadata(false));


        ///<summary>
        /// determines if the created pop-up window is centered on associated object
        ///</summary>
        public bool CenterOverAssociatedObject
        {
            get { return (bool)GetValue(CenterOverAssociatedObjectProperty); }
            set { SetValue(CenterOverAssociatedObjectProperty, value); }
        }
        public static readonly DependencyProperty CenterOverAssociatedObjectProperty =
            DependencyProperty.Register("CenterOverAssociatedObject", typeof(bool), typeof(PopupWindowAction), new PropertyMetadata(false));

		/// <summary>
		/// Wird von System.Windows.Interactivity aufgerufen
		/// </summary>
		/// <param name="parameter">InteractionRequestedEventArgs</param>
		protected override void Invoke(object parameter)
		{
			// Anything other than InteractionRequestedEventArgs is ignored, so no window opens.
			var args = parameter as InteractionRequestedEventArgs;
			if (args == null)
			{
				return;
			}

			Window wrapperWindow = this.GetWindow(args.Context);
			Action callback = args.Callback;

			EventHandler handler = null;
			// The handler removes itself and clears Content before the callback, so the view model
			// is detached and the callback runs only once per window.
			handler = (o, e) =>
			{
				wrapperWindow.Closed -= handler;
				wrapperWindow.Content = null;
				callback();
			};
			wrapperWindow.Closed += handler;

			// Centering must wait for the first SizeChanged, because ActualWidth and ActualHeight
			// are zero before layout.
			if (CenterOverAssociatedObject)
			{
				SizeChangedEventHandler sizeHandler = null;
				sizeHandler = (o, e) =>
				{
					// Unsubscribes at once, so later resizes by the user do not snap the window
					// back.
					wrapperWindow.SizeChanged -= sizeHandler;

					FrameworkElement ele = AssociatedObject;
					Point parentPoint = ele.PointToScreen(new Point(0, 0));
					// Example: host at Y 100, height 400, popup height 200, giving Top = 100 +
					// (400 - 200) / 2 = 200.
					wrapperWindow.Top = parentPoint.Y + (ele.ActualHeight - wrapperWindow.ActualHeight) / 2;
					wrapperWindow.Left = parentPoint.X + (ele.ActualWidth - wrapperWindow.ActualWidth) / 2;
				};
				wrapperWindow.SizeChanged += sizeHandler;
			}

			if (this.IsModal)
			{
				// A modal popup is owned by the main window and reuses its icon, so it stays in
				// front of it and out of the taskbar.
				wrapperWindow.ShowInTaskbar = false;
                wrapperWindow.Owner = Application.Current.MainWindow;
                wrapperWindow.Icon = Application.Current.MainWindow.Icon;
                // ShowDialog blocks until the window closes, which runs the Closed handler and the
                // callback.
                wrapperWindow.ShowDialog();
			}
			else
			{
				wrapperWindow.Show();
			}
		}

		/// <summary>
		/// Übergibt Fenster und Notification an das ViewModel
		/// </summary>
		/// <param name="notification">INotification</param>
		/// <param name="wrapperWindow">Window</param>
		protected void PrepareContentForWindow(INotification notification, Window wrapperWindow)
		{
			// Only content implementing IPopupWindowActionAware gets the window and notification,
			// which lets it close its own host.
			var windowAware = notification.Content as IPopupWindowActionAware;
			if (windowAware != null)
			{
				windowAware.HostWindow = wrapperWindow;
				windowAware.HostNotification = notification;
			}
		}

		/// <summary>
		/// Erzeugt und liefert die Dialog-Box
		/// </summary>
		/// <param name="notification">INotification</param>
		/// <returns>Window</returns>
		protected Window GetWindow(INotification notification)
		{
			var wrapperWindow = new DefaultPopupWindow();

			// Without a ContentTemplate the window keeps its default template, and the content
			// type is read but not used.
			if (this.ContentTemplate == null)
			{
				var contentType = notification.Content.GetType();
			}
			else
			{
                wrapperWindow.ContentControl.ContentTemplate = this.ContentTemplate;
			}

			// The notification, not its content, is the window's DataContext, so bindings reach
			// the view model through Content.
			wrapperWindow.DataContext = notification;
			this.PrepareContentForWindow(notification, wrapperWindow);

			return wrapperWindow;
		}

		private bool HasDataTemplates(Window window, Type targetType)
		{
			return this.HasDataTemplates(window.Resources, targetType);
		}

		/// <summary>
		/// Searches this dictionary first, then its merged dictionaries recursively, matching only
		/// DataTemplates whose DataType equals the target type exactly.
		/// </summary>
		private bool HasDataTemplates(ResourceDictionary dictionary, Type targetType)
		{
			foreach (var resource in dictionary.Values)
			{
				var template = resource as DataTemplate;
				if (template != null)
				{
					var dataType = template.DataType as Type;
					if (dataType != null && dataType == targetType)
					{
						return true;
					}
				}
			}
			foreach (var innerDictionary in dictionary.MergedDictionaries)
			{
				if (this.HasDataTemplates(innerDictionary, targetType))
				{
					return true;
				}
			}
			return false;
		}
	}
}
