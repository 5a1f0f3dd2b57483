/*
 * Holds the text shown in the flight summary panel and links it to the current session. When the
 * view activates, three subscriptions start. Edits to the notes field are copied into the
 * session's PIREP. A PIREP state of PIREP_ENDED renders the summary from an embedded Scriban
 * template. A session StateChanged event with FLIGHT_ENDED puts the placeholder summary back. All
 * subscriptions are tied to the activation's CompositeDisposable, so they end when the view
 * deactivates.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Client.Windows.ViewModels.Scriban;
using Acars.SimClient.Events;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.VisualStudio.Threading;
using ReactiveUI;
using Serilog;
using BRILEVIO.Utilities;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class SummaryViewModel : ObservableObject, IActivatableViewModel
{
	private readonly IAppManager _appManager;


	[ObservableProperty] private string actionButtonText = "Start Flight";

	[ObservableProperty]
	private string pirepSummary = "The summary will be available at the end of the flight";

	[ObservableProperty]
	private string pirepNotes = "";

	public ViewModelActivator Activator { get; } = new();

	public SummaryViewModel(IAppManager appManager)
	{
		_appManager = appManager;
		this.WhenActivated(RegisterListeners);

		DefaultPirepSummary();
	}

	private void RegisterListeners(CompositeDisposable disposable)
	{
		// Notes typed before a session and its PIREP exist are kept only in this property; edits
		// made after they exist are copied into the PIREP.
		this.WhenAnyValue(x => x.PirepNotes)
			.ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(notes =>
			{
				if (_appManager.Session is null || _appManager.Session.Pirep is null)
				{
					return;
				}

				_appManager.Session.Pirep.Notes = notes;
			})
			.DisposeWith(disposable);

		this.WhenAnyValue(x => x._appManager.Session.Pirep.State)
			.WhereNotNull()
			.ObserveOn(RxApp.MainThreadScheduler)
			.SelectMany(async state =>
			{
				if (state == PirepState.PIREP_ENDED)
				{
					await FlightComplete();
				}

				return Unit.Default;
			})
			.Subscribe()
			.DisposeWith(disposable);

		// Holds the unsubscribe action for the current session's handler. Assigning a new one
		// disposes the previous one, so when the session is replaced the old session no longer
		// calls back into this view model.
		var stateChanged = new SerialDisposable().DisposeWith(disposable);
		this.WhenAnyValue(x => x._appManager.Session)
			.WhereNotNull()
			.ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(session =>
			{
				AsyncEventHandler<SessionStateChangedEventArgs> onStateChanged = (_, args) =>
				{
					if (args.State == SessionStateChange.FLIGHT_ENDED)
					{
						ResetAndClearFlight();
					}

					return Task.CompletedTask;
				};
				session.StateChanged += onStateChanged;
				stateChanged.Disposable = Disposable.Create(() => session.StateChanged -= onStateChanged);
			})
			.DisposeWith(disposable);
	}

	private void DefaultPirepSummary()
	{
		PirepSummary = "The summary will be available at the end of the flight";
	}

	public Task FlightComplete()
	{
		DispatcherHelper.RunOnMainThread(() =>
		{
			PirepSummary = CreatePirepSummary(_appManager.Session.Pirep);
		});

		return Task.CompletedTask;
	}

	public static string CreatePirepSummary(Pirep pirep)
	{
		Log.Information("Creating PIREP summary");

		var summaryData = new Formatter
		{
			{ "Pirep", pirep }
		};

		// The renamer returns each member name unchanged instead of Scriban's default snake_case,
		// so the template must use .NET names as written, such as Pirep.Notes.
		var context = new global::Scriban.TemplateContext();
		context.PushGlobal(summaryData);
		context.MemberRenamer = member => member.Name;

		// Takes the first embedded resource whose name contains this text. If none matches, the
		// summary becomes an empty string and no exception is raised.
		var resource =
			Assembly.GetExecutingAssembly().GetManifestResourceNames()
				.FirstOrDefault(q => q.Contains("Summary.template"));
		if (resource is null)
		{
			Log.Error("Resource for summary template not found!");
			return "";
		}

		using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
		using var reader = new StreamReader(stream ?? throw new InvalidOperationException());
		var sharedTemplate = global::Scriban.Template.Parse(reader.ReadToEnd());

		return sharedTemplate.Render(context);
	}

	// Event Handlers

	private void ResetAndClearFlight()
	{
		DefaultPirepSummary();
	}
}
