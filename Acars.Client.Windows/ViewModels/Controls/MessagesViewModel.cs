/*
 * Exposes the realtime manager's message collection to the view as a bindable property, keeping no
 * state of its own.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Acars.Configuration;
using Acars.Managers.Interfaces;
using Acars.Models;
using Acars.Models.Client.Enums;
using Acars.Models.Events;
using Acars.Realtime;
using Acars.Realtime.Events;
using CommunityToolkit.Mvvm.ComponentModel;
using Mapsui;
using Serilog;
using BRILEVIO.Utilities;

namespace Acars.Client.Windows.ViewModels.Controls;

public class MessagesViewModel(IRealtimeManager realtimeManager) : ObservableRecipient
{
    /// <summary>
    /// Read anew on each get; while the manager's collection is null, each read returns a new empty
    /// collection.
    /// </summary>
    public ObservableCollection<MessageEvent> Messages => realtimeManager.Messages ?? [];
}
