using System.Windows;
using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Utility
{
	/// <summary>
	/// Makes the text of a password box bindable: <c>PasswordBoxBinding.Password</c> follows what
	/// the user types, and a new bound value replaces the text.
	/// </summary>
	public static class PasswordBoxBinding
	{
		// The default is null, so that the first bound value, even an empty one, is a change and
		// hooks up the password box.
		public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
			"Password", typeof(string), typeof(PasswordBoxBinding), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

		public static string GetPassword(DependencyObject passwordBox)
		{
			return (string)passwordBox.GetValue(PasswordProperty);
		}

		public static void SetPassword(DependencyObject passwordBox, string password)
		{
			passwordBox.SetValue(PasswordProperty, password);
		}

		private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var passwordBox = (PasswordBox)d;
			passwordBox.PasswordChanged -= OnPasswordBoxPasswordChanged;
			if (passwordBox.Password != (string)e.NewValue)
			{
				passwordBox.Password = (string)e.NewValue;
			}

			passwordBox.PasswordChanged += OnPasswordBoxPasswordChanged;
		}

		private static void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
		{
			var passwordBox = (PasswordBox)sender;
			SetPassword(passwordBox, passwordBox.Password);
		}
	}
}
