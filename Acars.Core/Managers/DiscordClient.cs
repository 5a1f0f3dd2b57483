/*
 * Mirrors the current session's PIREP into the Discord status. It watches the app manager for a
 * new Session and that PIREP for changes of State, moving its PIREP subscription whenever the
 * session changes and rewriting the presence each time. Stop must be called to detach both
 * handlers and dispose the connection.
 */
using System.ComponentModel;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using DiscordRPC;

namespace Acars.Managers;

/// <summary>
/// Shows the flight in progress and its phase as the pilot's Discord status, through the Discord desktop app; without
/// it running nothing is shown.
/// </summary>
public class DiscordClient
{
    private readonly IAppManager _appManager;
    private readonly DiscordRpcClient _client;
    private Pirep? _pirep;

    public DiscordClient(string applicationId, IAppManager appManager)
    {
        _appManager = appManager;
        _client = new DiscordRpcClient(applicationId);
        _client.Initialize();
        _appManager.PropertyChanged += OnAppManagerChanged;
        FollowSession();
    }

    /// <summary>
    /// Clears the status and closes the link to Discord.
    /// </summary>
    public void Stop()
    {
        _appManager.PropertyChanged -= OnAppManagerChanged;
        if (_pirep != null)
            _pirep.PropertyChanged -= OnPirepChanged;
        _client.ClearPresence();
        _client.Dispose();
    }

    private void OnAppManagerChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IAppManager.Session))
            FollowSession();
    }

    private void OnPirepChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Pirep.State))
            ShowPirep();
    }

    private void FollowSession()
    {
        // The old PIREP's handler is removed first, so a PIREP from a replaced session no longer
        // updates the status.
        if (_pirep != null)
            _pirep.PropertyChanged -= OnPirepChanged;
        _pirep = _appManager.Session?.Pirep;
        if (_pirep != null)
            _pirep.PropertyChanged += OnPirepChanged;
        ShowPirep();
    }

    private void ShowPirep()
    {
        var pirep = _pirep;
        // With no session the status reads Not flying. Otherwise it shows departure and arrival,
        // the state, and the time elapsed since the PIREP was created.
        _client.SetPresence(pirep == null
            ? new RichPresence { Details = "Not flying" }
            : new RichPresence
            {
                Details = $"{pirep.DepartureIcao} - {pirep.ArrivalIcao}",
                State = pirep.State.ToStringFast(),
                Timestamps = new Timestamps(pirep.CreatedOn)
            });
    }
}
