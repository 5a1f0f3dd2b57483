/*
 * Shows the settings view and keeps its API key password box in step with the view model in both
 * directions. On activation, each non-null Profile copies its ApiKey into the box. Each change in
 * the box is written back to the view model's ApiKey.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Configuration;
using Acars.Database.Entities;
using Acars.Utils;
using MediatR;
using Nuke.Common.IO;
using ReactiveUI;
using Serilog;
using BRILEVIO;
using BRILEVIO.Scenery;
using Wpf.Ui.Controls;

namespace Acars.Client.Windows.Views.Controls;

public sealed partial class Settings : UserControl, IActivatableViewModel 
{
    public ViewModelActivator Activator { get; } = new();
    
    public Settings(SettingsViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
        
        this.WhenActivated(disposable =>
        {
            viewModel.WhenAnyValue(x => x.Profile)
                .WhereNotNull()
                .SubscribeOn(RxApp.MainThreadScheduler)
                .Do(profile =>
                {
                    ApiKey.Password = profile.ApiKey;
                })
                .Subscribe()
                .DisposeWith(disposable);
        });
    }

    private void ApiKey_OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        var viewModel = DataContext as SettingsViewModel;
        // Throws if DataContext is not a SettingsViewModel or if the sender is not a Wpf.Ui
        // PasswordBox, because both casts are forced non-null.
        viewModel!.ApiKey = (sender as Wpf.Ui.Controls.PasswordBox)!.Password;
    }
}
