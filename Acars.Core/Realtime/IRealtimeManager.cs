using System.Collections.ObjectModel;
using System.ComponentModel;
using Acars.Configuration;
using Acars.Models.Remote;
using Acars.Realtime.Events;

namespace Acars.Managers.Interfaces;

/// <summary>
/// The user's presence on the realtime server and the messages received there.
/// </summary>
public interface IRealtimeManager : INotifyPropertyChanged
{
    /// <summary>
    /// The messages received, newest last; one collection for the whole run, so every view sees the new ones.
    /// </summary>
    ObservableCollection<MessageEvent>? Messages { get; }

    Task Subscribe(User user, Profile? profile);

    Task Unsubscribe();
}
