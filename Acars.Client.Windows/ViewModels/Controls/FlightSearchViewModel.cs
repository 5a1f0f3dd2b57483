/*
 * Drives a flight search screen by querying either the user's bids or a paged flight list through
 * _phpvmsClient and publishing the results into bound properties. Every search path funnels into
 * FindFlights: the config listener, the search and bids commands, and the paging commands.
 * FindFlights shows a progress box, replaces Flights, and sets Pagination and PageLabel. Query
 * keeps the last command-driven search so paging can reissue it with a new page number, and
 * ClearSearch resets that shared state. Choosing a flight hands it to the app manager and switches
 * to the ACARS form tab.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Acars.ApiClient.Clients;
using Acars.ApiClient.Dto;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Enums;
using Acars.Models.Remote;
using Acars.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DynamicData.Binding;
using Flurl.Http;
using ReactiveUI;
using Serilog;
using Wpf.Ui;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class FlightSearchViewModel : ObservableRecipient, IActivatableViewModel
{
    private readonly IAppManager _appManager;
    private readonly INavigationService NavigationService;
    private readonly IPhpvmsClient _phpvmsClient;
    private readonly IUIStateService _uiStateService;

    public ViewModelActivator Activator { get; } = new();

    public FlightSearchViewModel(
        IAppManager appManager,
        INavigationService navigationService,
        IPhpvmsClient phpvmsClient,
        IUIStateService uiStateService
    )
    {
        _appManager = appManager;
        NavigationService = navigationService;
        _phpvmsClient = phpvmsClient;
        _uiStateService = uiStateService;
        Flights = [];

        // Listeners are registered on each activation and disposed together when the view
        // deactivates.
        this.WhenActivated(RegisterListeners);
    }

    [ObservableProperty]
    private string arrivalIcao;

    [ObservableProperty]
    private bool bidsOnly;

    [ObservableProperty]
    private string departureIcao;

    [ObservableProperty]
    private ObservableCollection<Flight> flights = [];

    [ObservableProperty]
    private string pageLabel;

    [ObservableProperty]
    private MetaDto? pagination;

    [ObservableProperty]
    private FlightQueryDto? query;

    [ObservableProperty]
    private bool showFlightSearch;

    private void RegisterListeners(CompositeDisposable disposable)
    {
        // WhenAnyValue emits the current AirlineConfig on subscription and again on every change.
        // Each emission sets bids-only mode and runs a search. SelectMany lets that async search
        // run inside the stream. A null config is skipped without searching.
        AppConfig.Instance
            .WhenAnyValue(a => a.AirlineConfig)
            .SelectMany(async airlineConfig =>
            {
                if (airlineConfig == null)
                {
                    return Unit.Default;
                }

                BidsOnly = airlineConfig.BidsOnly;
                // Free search is hidden when the airline restricts pilots to bids.
                ShowFlightSearch = !airlineConfig.BidsOnly;
                // This initial search does not set Query, so paging stays inactive until a
                // command-driven search runs.
                await FindFlights(new FlightQueryDto { GetBids = BidsOnly });
                return Unit.Default;
            })
            .Subscribe()
            .DisposeWith(disposable);
    }

    [RelayCommand]
    private Task LoadFlight(Flight flight)
    {
        Log.Information("Flight selected: {Flight}", flight.Ident);
        // The chosen flight is stored on the app manager before the view navigates to the ACARS
        // form tab.
        _appManager.LoadFlight = flight;
        NavigationService.Navigate(SelectedTab.AcarsForm.ToStringFast());

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task SearchFlights()
    {
        // A fresh query object drops any page number set earlier by paging. In bids-only mode the
        // same object is flagged to fetch bids.
        Query = new FlightQueryDto { DepartureIcao = DepartureIcao, ArrivalIcao = ArrivalIcao };

        if (BidsOnly)
        {
            Query.GetBids = true;
        }

        await FindFlights(Query);
    }

    [RelayCommand]
    private async Task GetBids()
    {
        Query = new FlightQueryDto { GetBids = true };
        Log.Information("Retrieving bids");

        await FindFlights(Query);
    }

    [RelayCommand]
    private void ClearSearch()
    {
        DepartureIcao = "";
        ArrivalIcao = "";
        Query = null;
        Pagination = null;
        PageLabel = "";
        Flights.Clear();
    }

    private async Task FindFlights(FlightQueryDto query)
    {
        // The progress box is closed on each return path below.
        _uiStateService.ShowProgressBox("Searching for flights...");

        if (query.GetBids)
        {
            // The bids come in one list, without pages
            Pagination = null;
            PageLabel = "";
            var response = await _phpvmsClient.GetUserBids(query);
            // A failed status, missing content or a reported error all leave an empty list. Only
            // the error object is logged.
            if (!response.IsSuccessStatusCode || response.Content == null || response.Error != null)
            {
                Flights = [];
                if (response.Error != null)
                {
                    Log.Error(response.Error, "API Error");
                }
                _uiStateService.CloseProgressBox();
                return;
            }

            var userBids = response.Content;
            if (userBids == null)
            {
                Flights = [];
            }
            else
            {
                Flights = new ObservableCollection<Flight>(userBids.Flights);
            }
        }
        else
        {
            var response = await _phpvmsClient.GetFlights(query);
            if (!response.IsSuccessStatusCode || response.Content == null)
            {
                Flights = [];
                Pagination = null;
                PageLabel = "";
                _uiStateService.CloseProgressBox();
                return;
            }

            var flightInfo = response.Content;
            // Missing metadata becomes an empty MetaDto, so Pagination is non-null for the label
            // step and the paging commands.
            Pagination = flightInfo.MetaDto ?? new MetaDto();
            Flights = new ObservableCollection<Flight>(flightInfo.Data ?? []);
        }

        if (Pagination != null)
        {
            // For example, CurrentPage 2 and LastPage 5 give "page 2/5", while LastPage 0 leaves
            // the label empty. After a bids search Pagination is null, so the label stays as
            // cleared above.
            PageLabel = Pagination.LastPage != 0 ? $"page {Pagination.CurrentPage}/{Pagination.LastPage}" : "";
        }

        _uiStateService.CloseProgressBox();
    }

    [RelayCommand]
    private async Task PreviousPage()
    {
        // Paging needs a command-driven search and its metadata. After a bids search Pagination is
        // null, so both paging commands do nothing.
        if (Query == null || Pagination == null)
        {
            return;
        }

        if (!Pagination.HasPreviousPage)
        {
            return;
        }

        // The stored query is changed in place and reissued, so the airports and bids flag carry
        // over. For example, on page 3 this requests page 2.
        Query.Page = Pagination.CurrentPage - 1;
        await FindFlights(Query);
    }

    [RelayCommand]
    private async Task NextPage()
    {
        if (Query == null || Pagination == null)
        {
            return;
        }

        if (!Pagination.HasNextPage)
        {
            return;
        }

        // For example, CurrentPage 1 with HasNextPage set requests page 2.
        Query.Page = Pagination.CurrentPage + 1;
        await FindFlights(Query);
    }
}
