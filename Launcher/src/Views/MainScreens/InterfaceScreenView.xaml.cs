using System;
using System.Windows;
using System.Windows.Controls;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Interaction logic for InterfaceScreenView.xaml
    /// </summary>
    public partial class InterfaceScreenView : UserControl
    {
        public InterfaceScreenViewModel ViewModel
        {
            get { return DataContext as InterfaceScreenViewModel; }
            set { DataContext = value; }
        }

        public InterfaceScreenView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Moves the ResetPassword subscription from the old view model to the new one.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as InterfaceScreenViewModel;
            if (oldViewModel != null)
                oldViewModel.ResetPassword -= OnResetPassword;

            var newViewModel = e.NewValue as InterfaceScreenViewModel;
            if (newViewModel != null)
                newViewModel.ResetPassword += OnResetPassword;
        }

        /// <summary>
        /// An unloaded view stops listening, since the view model outlives it.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
                ViewModel.ResetPassword -= OnResetPassword;
        }

        private void OnResetPassword(object sender, EventArgs e)
        {
            OldPassBox.ResetPassword();
            NewPassBox.ResetPassword();
            ConfPassBox.ResetPassword();
        }
    }
}
