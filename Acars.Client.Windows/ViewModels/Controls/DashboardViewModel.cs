/*
 * When the view is activated, it watches the app manager's News and User values, skips nulls, and
 * copies each new value into an observable property for binding. News updates are moved onto the
 * dispatcher, and the news body is run through the shared Html2Markdown converter into
 * BodyMarkdownToHtml. Both subscriptions are tied to the activation's disposables, so they end
 * when the view deactivates.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Acars.Managers.Interfaces;
using Acars.Models.Remote;
using CommunityToolkit.Mvvm.ComponentModel;
using Html2Markdown;
using ReactiveUI;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class DashboardViewModel : ObservableRecipient, IActivatableViewModel
{
    #region Reactive UI

    public ViewModelActivator Activator { get; } = new();

    #endregion

    private readonly IAppManager _appManager;

    /// <summary>
    /// One converter instance is shared by every instance of this view model.
    /// </summary>
    private static readonly Converter _htmlConverter = new();

    #region Constructor

    public DashboardViewModel(IAppManager appManager)
    {
        _appManager = appManager;

        this.WhenActivated(RegisterEvents);
    }

    #endregion

    #region Observable properties

    [ObservableProperty]
    private string _bodyMarkdownToHtml = "";
    
    [ObservableProperty]
    private News? _news;

    [ObservableProperty]
    private User? _user;

    #endregion

    private void RegisterEvents(CompositeDisposable disposables)
    {
        this.WhenAnyValue(x => x._appManager.News)
            .WhereNotNull()
            .ObserveOnDispatcher()
            .Subscribe(news =>
            {
                News = news;
                BodyMarkdownToHtml = _htmlConverter.Convert(news.Body);
            })
            .DisposeWith(disposables);

        // Unlike the news stream, this is not moved onto the dispatcher here, so User is set on
        // the thread that raised the change.
        this.WhenAnyValue(x => x._appManager.User)
            .WhereNotNull()
            .Subscribe(user =>
            {
                User = user;
            })
            .DisposeWith(disposables);
    }
}
