/*
 * Keeps the main window's navigation model in step with the application's state: a top item list
 * (pages, an optional Messages item, a named separator and one action button) and a footer (user
 * and settings). On activation it subscribes to configuration, user, session, PIREP state, current
 * tab and realtime message changes. Each subscription is observed on the main-thread scheduler and
 * is disposed through the activation's CompositeDisposable. The PIREP state decides which action
 * (New, Cancel, Stop, File) the shared UI state service exposes, and that choice rewrites the
 * action button item. Selecting the action button tab or invoking its command runs the matching
 * flight operation. Later code finds items by their Name, so the names set in the builders must
 * match those lookups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.VisualStudio.Threading;
using Acars.Client.Windows.ViewComponents.Snackbar;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Client.Windows.Views.Controls;
using Wpf.Ui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Models.Remote;
using Acars.Models.Enums;
using Acars.Models.Client.Enums;
using ReactiveUI;
using Serilog;
using Wpf.Ui.Controls;
using MenuItem = Wpf.Ui.Controls.MenuItem;
using ISnackbarService = Acars.Client.Windows.ViewComponents.Snackbar.ISnackbarService;
using BRILEVIO.Utilities;
using Acars.Configuration;
using Acars.Realtime.Events;
using Acars.Services.Interfaces;
using Acars.SimClient.Events;
using Visibility = System.Windows.Visibility;

namespace Acars.Client.Windows.ViewModels;

/// <summary>
/// MVVM ViewModel for the MainWindow.
/// </summary>
public partial class MainWindowViewModel : ObservableRecipient, IActivatableViewModel {
	/// <summary>
	/// Injected once in the constructor. _appManager, _sessionManager and _realtimeManager are also
	/// observed through WhenAnyValue property paths, so changes to their Session, User and Messages
	/// properties drive UI updates.
	/// </summary>
	private readonly IAppManager _appManager;
	private readonly IAudioService _audioService;
	private readonly IContentDialogService _dialogSvc;
	private readonly INavigationService _navSvc;
	private readonly IRealtimeManager _realtimeManager;
	private readonly ISessionManager _sessionManager;
	private readonly IServiceProvider _serviceProvider;

	private readonly ISnackbarService _snackbarService;

	/// <summary>
	/// Guards the New action against re-entry. It is cleared while a PIREP is being started and
	/// restored in a finally block, so a failed start still re-enables it.
	/// </summary>
	[ObservableProperty]
	private bool _actionButtonEnabled = true;

	[ObservableProperty]
	private SymbolRegular _actionButtonIcon;

	[ObservableProperty]
	private bool _alwaysOnTop;

	[ObservableProperty]
	private string _applicationTitle = "vmsACARS";

	[ObservableProperty]
	private int _contentPadding;

	/// <summary>
	/// Null when nothing is unread. Otherwise it is a critical badge showing the count, which
	/// MessagesOnCollectionChanged copies onto the Messages item.
	/// </summary>
	[ObservableProperty]
	private InfoBadge _messageBadge;

	/// <summary>
	/// Starting icon while no messages are unread. MessagesOnCollectionChanged swaps in an alert
	/// icon once the unread count is above zero.
	/// </summary>
	[ObservableProperty]
	private SymbolIcon _messageIcon = new(SymbolRegular.ChevronDown12, 14);

	[ObservableProperty]
	private ObservableCollection<Control> _navigationFooter = [];

	/// <summary>
	/// Assigned once by BuildTopNav. Later code edits or inserts items in this collection, found by
	/// Name, rather than replacing it.
	/// </summary>
	[ObservableProperty]
	private ObservableCollection<Control> _navigationItems = [];

	[ObservableProperty]
	private string _tabTitle;

	[ObservableProperty]
	private ObservableCollection<MenuItem> _trayMenuItems = [];

	[ObservableProperty]
	private int _unreadMessagesCount;

	[ObservableProperty]
	private bool _validLicense = true;

	/// <summary>
	/// Drives WhenActivated. RegisterListeners runs on each activation, and everything it adds to
	/// the disposable is torn down on deactivation.
	/// </summary>
	public ReactiveUI.ViewModelActivator Activator { get; } = new();
	public IUIStateService UiStateService { get; }

	public MainWindowViewModel(IAppManager appManager, INavigationService navSvc, IContentDialogService dialogSvc,
		ISessionManager sessionManager, IUIStateService uiStateService,
		ISnackbarService snackbarService, IRealtimeManager realtimeManager,
		IAudioService audioService, IServiceProvider serviceProvider) {
		_appManager = appManager;
		_navSvc = navSvc;
		_dialogSvc = dialogSvc;
		_sessionManager = sessionManager;
		_snackbarService = snackbarService;
		_realtimeManager = realtimeManager;
		_audioService = audioService;
		_serviceProvider = serviceProvider;
		UiStateService = uiStateService;

		// Both lists are built before any listener can run. The lookups that use First by Name
		// ("ActionButton", "ActionButtonSeparator", "User") throw if an item is missing.
		BuildTopNav();
		BuildBottomNav();

		this.WhenActivated(RegisterListeners);
	}

	/// <summary>
	/// Wires every reactive subscription for one activation. The two SerialDisposables hold event
	/// handlers on objects that can be replaced: the session and the messages collection. They are
	/// themselves added to the activation's disposable.
	/// </summary>
	protected void RegisterListeners(CompositeDisposable disposable) {
		// Re-applies the footer user entry whenever a non-null profile is set, as long as a user
		// is already known.
		AppConfig.Instance.WhenAnyValue(x => x.Profile).WhereNotNull().ObserveOn(RxApp.MainThreadScheduler)
			.Do(_ => { if (_appManager.User != null) AddUserToBottomBar(_appManager.User); })
			.Subscribe().DisposeWith(disposable);

		AppConfig.Instance.Settings.WhenAnyValue(x => x.AlwaysOnTop).ObserveOn(RxApp.MainThreadScheduler)
			.Do(value => { AlwaysOnTop = value; })
			.Subscribe().DisposeWith(disposable);

		// Each PIREP state change is mapped by UpdateOnPirepStateChange onto the current action
		// button and the presence of the Summary item.
		this.WhenAnyValue(x => x._appManager.Session.Pirep.State).ObserveOn(RxApp.MainThreadScheduler).Subscribe(UpdateOnPirepStateChange)
			.DisposeWith(disposable);

		// Any action button change rewrites the button item. The footer user entry is refreshed
		// alongside it.
		this.WhenAnyValue(x => x.UiStateService.CurrentActionButton).ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(_ => {
				TopNavUpdateActionButton();

				if (_appManager.User != null) AddUserToBottomBar(_appManager.User);
			})
			.DisposeWith(disposable);

		AppConfig.Instance.WhenAnyValue(x => x.AirlineConfig).WhereNotNull().ObserveOn(RxApp.MainThreadScheduler)
			.Do(airlineConfig => {
				// The title follows the airline name only under a premium license. An empty or
				// null name falls back to the default title, and without premium the title is left
				// unchanged.
				if (AppConfig.Instance.License != null && AppConfig.Instance.License.Premium)
					ApplicationTitle = string.IsNullOrEmpty(airlineConfig.AirlineName) ? "vmsACARS" : airlineConfig.AirlineName;
			})
			.Subscribe().DisposeWith(disposable);

		this.WhenAnyValue(x => x._appManager.User).WhereNotNull().ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(AddUserToBottomBar)
			.DisposeWith(disposable);

		// Choosing the action button tab runs the current action. SelectMany lets the async
		// handler be awaited inside the pipeline without blocking the observable.
		this.WhenAnyValue(x => x.UiStateService.CurrentTab).WhereNotNull().ObserveOn(RxApp.MainThreadScheduler)
			.SelectMany(async tab => {
				if (tab == SelectedTab.ActionButton) await ActionButtonEvent();
				return Unit.Default;
			})
			.Subscribe().DisposeWith(disposable);

		// Keeps only the handler for the latest session. Assigning a new Disposable disposes the
		// previous one, which unhooks StateChanged from the old session before the new one is
		// tracked.
		var stateChanged = new SerialDisposable().DisposeWith(disposable);
		this.WhenAnyValue(x => x._sessionManager.Session).WhereNotNull().ObserveOn(RxApp.MainThreadScheduler).Subscribe(
				(Session session) => {
					// Only the Cleared state has an effect here: it resets the action button to
					// New. Any other state change completes immediately.
					AsyncEventHandler<SessionStateChangedEventArgs> onStateChanged = (_, args) => {
						if (args.State == SessionStateChange.Cleared) ClearFlight();

						return Task.CompletedTask;
					};
					session.StateChanged += onStateChanged;
					stateChanged.Disposable = Disposable.Create(() => session.StateChanged -= onStateChanged);
				})
			.DisposeWith(disposable);

		// Same pattern for the messages collection. A replaced collection loses its
		// CollectionChanged handler. A null collection sets the holder to null, which disposes the
		// previous handler and attaches nothing.
		var messagesChanged = new SerialDisposable().DisposeWith(disposable);
		this.WhenAnyValue(x => x._realtimeManager.Messages).ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(messages => {
				if (messages != null) messages.CollectionChanged += MessagesOnCollectionChanged;
				messagesChanged.Disposable = messages == null ? null : Disposable.Create(() => messages.CollectionChanged -= MessagesOnCollectionChanged);
			})
			.DisposeWith(disposable);
	}

	/// <summary>
	/// Recounts unread messages on every collection change and applies the result on the main
	/// thread through DispatcherHelper. For example, 3 unread messages give an alert icon, a
	/// critical badge "3" and a notification sound. The sound plays on any change while the count
	/// stays above zero, such as going from 3 unread to 2.
	/// </summary>
	private void MessagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
		DispatcherHelper.RunOnMainThread(() => {
			UnreadMessagesCount = _realtimeManager.Messages?.Count(x => x.Unread) ?? 0;

			if (UnreadMessagesCount == 0) {
				MessageIcon = new SymbolIcon(SymbolRegular.ChevronDown12, 14);
				MessageBadge = null;
			}
			else {
				MessageIcon = new SymbolIcon(SymbolRegular.AlertOn16, 14);
				MessageBadge = new InfoBadge { Value = $"{UnreadMessagesCount}", Severity = InfoBadgeSeverity.Critical };
				_audioService.PlayAppNotification(Acars.Services.AudioService.AudioType.NotificationIn);
			}

			// The Messages item exists only under a premium license, so this lookup may return
			// null. The icon and badge fields are updated either way.
			var item =
				(NavigationViewItem)NavigationItems.FirstOrDefault(i => i is { Name: "Messages" });
			if (item != null) {
				item.Icon = MessageIcon;
				item.InfoBadge = MessageBadge;
			}
		});
	}

	/// <summary>
	/// Builds the fixed page items and converts each SelectedTab to its string for the label,
	/// tooltip and page tag. The page tag is parsed back into a SelectedTab by TabChanged.
	/// </summary>
	private void BuildTopNav() {
		var items = new List<Control> {
			new NavigationViewItem {
				Content = SelectedTab.Dashboard.ToStringFast(),
				Icon = new SymbolIcon {
					Symbol = SymbolRegular.Toolbox24
				},
				ToolTip = SelectedTab.Dashboard.ToStringFast(),
				TargetPageType = typeof(Dashboard),
				TargetPageTag = SelectedTab.Dashboard.ToStringFast(),
				Tag = SelectedTab.Dashboard
			},
			new NavigationViewItem {
				Content = SelectedTab.AcarsForm.ToStringFast(),
				ToolTip = SelectedTab.AcarsForm.ToStringFast(),
				Icon = new SymbolIcon {
					Symbol = SymbolRegular.Notebook24
				},
				TargetPageType = typeof(AcarsForm),
				TargetPageTag = SelectedTab.AcarsForm.ToStringFast(),
				Tag = SelectedTab.AcarsForm
			},
			new NavigationViewItem {
				Content = SelectedTab.FlightSearch.ToStringFast(),
				ToolTip = SelectedTab.FlightSearch.ToStringFast(),
				Icon = new SymbolIcon {
					Symbol = SymbolRegular.GlobeLocation24
				},
				TargetPageType = typeof(FlightSearch),
				TargetPageTag = SelectedTab.FlightSearch.ToStringFast(),
				Tag = SelectedTab.FlightSearch
			},
			new NavigationViewItemSeparator(),
			new NavigationViewItem {
				Content = SelectedTab.Briefing.ToStringFast(),
				ToolTip = SelectedTab.Briefing.ToStringFast(),
				Icon = new SymbolIcon {
					Symbol = SymbolRegular.DocumentOnePage24
				},
				TargetPageType = typeof(Briefing),
				TargetPageTag = SelectedTab.Briefing.ToStringFast(),
				Tag = SelectedTab.Briefing
			},
			new NavigationViewItem {
				Content = SelectedTab.LiveFlight.ToStringFast(),
				ToolTip = SelectedTab.LiveFlight.ToStringFast(),
				Icon = new SymbolIcon {
					Symbol = SymbolRegular.GlobeLocation24
				},
				TargetPageType = typeof(LiveFlight),
				TargetPageTag = SelectedTab.LiveFlight.ToStringFast(),
				Tag = SelectedTab.LiveFlight
			}
		};

		// The license is checked only once, at construction. A license that changes later does not
		// add or remove the Messages item.
		if (AppConfig.Instance.License != null && AppConfig.Instance.License.Premium)
			items.Add(new NavigationViewItem {
				Name = "Messages",
				Content = SelectedTab.Messages.ToStringFast(),
				ToolTip = SelectedTab.Messages.ToStringFast(),
				Icon = MessageIcon,
				InfoBadge = MessageBadge,
				TargetPageType = typeof(Messages),
				TargetPageTag = SelectedTab.Messages.ToStringFast(),
				Tag = SelectedTab.Messages
			});

		// Named so UpdateOnPirepStateChange can find its index and insert Summary directly before
		// the action button group.
		items.Add(new NavigationViewItemSeparator {
			Name = "ActionButtonSeparator",
			IsEnabled = false
		});

		// Has no target page. It runs ActionButtonEventCommand, and starts disabled until
		// TopNavUpdateActionButton applies the current action.
		items.Add(new NavigationViewItem {
			Name = "ActionButton",
			Content = UiStateService.CurrentActionButton.ToStringFast(),
			ToolTip = UiStateService.CurrentActionButton.ToStringFast(),
			Icon = new SymbolIcon {
				Symbol = UiStateService.ActionButtonIcon
			},
			Command = ActionButtonEventCommand,
			Tag = SelectedTab.ActionButton,
			IsEnabled = false
		});

		NavigationItems = new ObservableCollection<Control>(items);
	}

	/// <summary>
	/// Returns a new, disabled Summary item on each call, so every re-insertion after a removal
	/// gets a fresh control.
	/// </summary>
	private static NavigationViewItem CreateSummaryItem() {
		return new NavigationViewItem {
			Name = "Summary",
			Content = SelectedTab.Summary.ToStringFast(),
			ToolTip = SelectedTab.Summary.ToStringFast(),
			Icon = new SymbolIcon {
				Symbol = SymbolRegular.DocumentOnePage24
			},
			TargetPageType = typeof(Summary),
			TargetPageTag = SelectedTab.Summary.ToStringFast(),
			Tag = SelectedTab.Summary,
			IsEnabled = false
		};
	}

	/// <summary>
	/// The User item starts with a placeholder icon and no content. AddUserToBottomBar later fills
	/// in the display name and avatar.
	/// </summary>
	private void BuildBottomNav() {
		var items = new List<Control> {
			new NavigationViewItem {
				Name = "User",
				Icon = new SymbolIcon(SymbolRegular.HatGraduation28, 14),
				Tag = SelectedTab.User,
				IsActive = false
			},
			new NavigationViewItem {
				Content = "Settings",
				Icon = new SymbolIcon {
					Symbol = SymbolRegular.Settings24
				},
				TargetPageType = typeof(Settings),
				TargetPageTag = SelectedTab.Settings.ToStringFast(),
				Tag = SelectedTab.Settings
			}
		};


		NavigationFooter = new ObservableCollection<Control>(items);
	}

	/// <summary>
	/// With ActionButton.None the button is hidden and disabled while the separator is enabled. Any
	/// other value shows and enables the button, with its label and icon taken from the UI state
	/// service.
	/// </summary>
	private void TopNavUpdateActionButton() {
		NavigationItems.First(i => i.Name == "ActionButtonSeparator").IsEnabled =
			UiStateService.CurrentActionButton == ActionButton.None;

		var button = (NavigationViewItem)NavigationItems.First(i => i.Name == "ActionButton");
		button.Content = UiStateService.CurrentActionButton.ToStringFast();
		button.ToolTip = UiStateService.CurrentActionButton.ToStringFast();
		button.Icon = new SymbolIcon {
			Symbol = UiStateService.ActionButtonIcon
		};
		button.Visibility = UiStateService.CurrentActionButton == ActionButton.None ? Visibility.Hidden : Visibility.Visible;
		button.IsEnabled = UiStateService.CurrentActionButton != ActionButton.None;
	}

	/// <summary>
	/// Builds a bitmap from the user's avatar URI. A null or malformed value makes the Uri
	/// constructor or EndInit throw. The error is logged and null is returned, and the caller
	/// treats null as a reason to show a symbol icon.
	/// </summary>
	public static ImageSource AvatarImageSource(User user) {
		try {
			var image = new System.Windows.Media.Imaging.BitmapImage();
			image.BeginInit();
			image.UriSource = new Uri(user.Avatar);
			image.EndInit();
			return image;
		}
		catch (Exception e) {
			Log.Error("Error for profile image: " + e.Message);
		}

		return null;
	}

	private void AddUserToBottomBar(User user) {
		var item = (NavigationViewItem)NavigationFooter.First(i => i.Name == "User");


		IconElement iconElement;
		var avatarImage = AvatarImageSource(user);

		// The avatar is capped at 20×20 so it fits the footer item. A null image falls back to the
		// same icon BuildBottomNav uses.
		iconElement = avatarImage == null
			? new SymbolIcon(SymbolRegular.HatGraduation28, 14)
			: new ImageIcon {
				MaxHeight = 20,
				MaxWidth = 20,
				Source = avatarImage
			};

		item.Content = user.DisplayName;
		item.Icon = iconElement;
	}

	/// <summary>
	/// Reads the selection from the navigation control, not from the parameter, and parses its
	/// TargetPageTag back into a SelectedTab. It only navigates when that tab differs from the
	/// current one, so a selection that matches the service's state does not navigate again.
	/// </summary>
	[RelayCommand]
	private void TabChanged(INavigationViewItem selectedItem) {
		var item = _navSvc.GetNavigationControl().SelectedItem;
		if (item == null) return;

		var tag = SelectedTabExtensions.Parse(item.TargetPageTag, true, true);
		if (UiStateService.CurrentTab == tag) return;

		UiStateService.NavigateToTab(tag);
	}

	/// <summary>
	/// InitializePirep is dropped by the early return. Every other state sets the action button,
	/// and the Summary item is removed while a flight is being set up or flown and added once it is
	/// paused, stopped or ended.
	/// </summary>
	private void UpdateOnPirepStateChange(PirepState phase) {
		if (phase == PirepState.InitializePirep) return;

		var viewItem = (NavigationViewItem)NavigationItems.FirstOrDefault(i => i is { Name: "Summary" });

		// Inserting at the separator's index pushes the separator and action button down one slot,
		// so Summary sits just above them.
		var actionItemSeparator = NavigationItems.First(i => i.Name == "ActionButtonSeparator");
		var actionItemSeparatorInserIndex = NavigationItems.IndexOf(actionItemSeparator);

		switch (phase) {
			// No flight: offer New and drop any leftover Summary item. A failed removal is only
			// logged, and only when Debug logging is enabled.
			case PirepState.Inactive:
				UiStateService.CurrentActionButton = ActionButton.New;
				try {
					if (viewItem != null) NavigationItems.Remove(viewItem);
				}
				catch (Exception e) {
					if (Log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
						Log.Error("Summary button missing (1): {error}", e.Message);
				}

				break;
			// Flight being set up or in progress: offer Cancel and make sure Summary is absent.
			case PirepState.RequestedBids:
			case PirepState.RequestedAssignment:
			case PirepState.InitializePirep:
			case PirepState.Prefiled:
			case PirepState.Boarding:
			case PirepState.Departing:
			case PirepState.EnRoute:
			case PirepState.Arrived:
				if (viewItem != null && NavigationItems.Contains(viewItem))
					try {
						NavigationItems.Remove(viewItem);
					}
					catch (Exception e) {
						if (Log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
							Log.Error("Summary button missing (2): {error}", e.Message);
					}

				UiStateService.CurrentActionButton = ActionButton.Cancel;
				break;
			// These states offer Stop. The early return only avoids inserting a second Summary
			// item.
			case PirepState.Paused:
			case PirepState.Connecting:
			case PirepState.Resumed:
				UiStateService.CurrentActionButton = ActionButton.Stop;
				if (viewItem != null) return;

				NavigationItems.Insert(actionItemSeparatorInserIndex, CreateSummaryItem());
				break;
			// Flight stopped or ended: make sure Summary exists, switch to it, and offer File.
			case PirepState.Stopped:
			case PirepState.PIREP_ENDED:
				if (viewItem == null) NavigationItems.Insert(actionItemSeparatorInserIndex, CreateSummaryItem());

				UiStateService.NavigateToTab(SelectedTab.Summary);
				UiStateService.CurrentActionButton = ActionButton.File;
				break;
		}
	}

	/// <summary>
	/// Runs the operation for the current action button. Both the command and the ActionButton tab
	/// path in RegisterListeners call it.
	/// </summary>
	[RelayCommand]
	private async Task ActionButtonEvent() {
		switch (UiStateService.CurrentActionButton) {
			// A click while ActionButtonEnabled is false does nothing, so a second StartPirep
			// cannot start while the first is still awaited.
			case ActionButton.New: {
				if (ActionButtonEnabled) {
					ActionButtonEnabled = false;

					try {
						var viewModel =
							(AcarsFormViewModel)_serviceProvider.GetService(
								typeof(AcarsFormViewModel));
						await viewModel.StartPirep();
					}
					finally {
						ActionButtonEnabled = true;
					}
				}

				break;
			}
			case ActionButton.Cancel:
				await CancelFlightEvent();
				break;
			// Stopping requires ACARS data and the aircraft on the ground. Without data it returns
			// silently. In the air it shows an error snackbar.
			case ActionButton.Stop: {
				var pirep = _appManager.Session.Pirep;
				if (pirep?.AcarsData == null) return;

				if (!_appManager.Session.Pirep.AcarsData.OnGround) {
					_snackbarService.ShowError("", "You must be on the ground to stop",
						"");
					return;
				}

				await _appManager.Session.StateMachine.Fire(Triggers.Stopped);
				break;
			}
			case ActionButton.File:
				// File does nothing without ACARS data. Otherwise the session manager files the
				// app manager's current session.
				if (_appManager.Session.Pirep.AcarsData == null) return;

				await _sessionManager.FileReport(_appManager.Session);
				break;
			// ActionButton.None, or any value not listed, ends up here and throws.
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Only the primary (Yes) result cancels. Choosing No or dismissing the dialog leaves the
	/// session untouched.
	/// </summary>
	private async Task CancelFlightEvent() {
		var dialog = new ContentDialog {
			Title = "Cancel Flight?",
			Content = "Are you sure you want to cancel this flight?",
			PrimaryButtonText = "Yes",
			IsSecondaryButtonEnabled = false,
			CloseButtonText = "No",
			DefaultButton = ContentDialogButton.Primary
		};

		var result = await _dialogSvc.ShowAsync(dialog, CancellationToken.None);
		if (result != ContentDialogResult.Primary)
			return;

		await _sessionManager.CancelSession(_sessionManager.Session);
	}

	/// <summary>
	/// Called when the session reports Cleared. It only resets the action button. The Summary item
	/// is handled by the PIREP state path.
	/// </summary>
	private void ClearFlight() {
		UiStateService.CurrentActionButton = ActionButton.New;
	}
}
