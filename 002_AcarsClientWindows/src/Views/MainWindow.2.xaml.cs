using Acars.Client.Windows.ViewModels;
using Acars.Managers.Interfaces;
using Acars.Scripting;
using CommunityToolkit.Mvvm.Messaging;
using Jot;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using ReactiveUI;
using Sentry.Protocol;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Interop;
using VersionChecker;
using Acars.BusinessLogic.MultiCore;
using Acars.Cache;
using Acars.Services.Interfaces;
using Akavache;
using CoreAudio;
using DryIoc;
using Newtonsoft.Json;
using Velopack;
using Velopack.Sources;
using Microsoft.Extensions.Hosting;
using Wpf.Ui;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;
using Acars.Configuration;
using Acars.Messaging.MediatR.Events;
using Acars.Services;
using Acars.Utils;
using Acars.Utils.Profiles;
using Button = Wpf.Ui.Controls.Button;
using Control = System.Windows.Controls.Control;

namespace Acars.Client.Windows.Views;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : FluentWindow
{
    public MainWindow(MainWindowViewModel viewModel, IAppManager appManager, IAppService appService)
    {
        InitializeComponent();

        DataContext = viewModel;
    }
}
