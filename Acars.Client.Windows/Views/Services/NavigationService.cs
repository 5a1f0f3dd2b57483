/*
 * Wraps a navigation view so callers can navigate by page type or tag. The view and an optional
 * page service are set separately and in either order, and whichever arrives second links them.
 * Without a page service, the view resolves pages from the service provider. Every navigation call
 * throws ArgumentNullException until the view is set.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace Acars.Client.Windows.Views.Services;

/// <summary>
/// Service that provides navigation for the implementations of <see cref="INavigationWindow"/>.
/// </summary>
public class NavigationService : INavigationService
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Null until SetPageService is called; it is kept so that a view set later can still receive
    /// it.
    /// </summary>
    private IPageService _pageService;

    public NavigationService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Navigation view associated with the <see cref="INavigationService"/>.
    /// </summary>
    protected INavigationView NavigationControl { get; set; } = null!;

    /// <inheritdoc />
    public INavigationView GetNavigationControl()
    {
        return NavigationControl ?? throw new ArgumentNullException(nameof(NavigationControl));
    }

    /// <inheritdoc />
    public void SetNavigationControl(INavigationView navigation)
    {
        NavigationControl = navigation;

        // A page service registered earlier takes precedence; the service provider is handed over
        // only when none was set.
        if (_pageService != null)
        {
            NavigationControl.SetPageService(_pageService);
            return;
        }

        NavigationControl.SetServiceProvider(_serviceProvider);
    }

    /// <inheritdoc />
    public void SetPageService(IPageService pageService)
    {
        _pageService = pageService;

        // With no view yet, the page service is only stored, and SetNavigationControl applies it
        // later.
        if (NavigationControl == null)
        {
            return;
        }

        // Passing null here throws, after the field has already been overwritten with null.
        ThrowIfPageServiceIsNull();
        NavigationControl.SetPageService(_pageService);
    }

    /// <inheritdoc />
    public bool Navigate(Type pageType)
    {
        ThrowIfNavigationControlIsNull();

        return NavigationControl.Navigate(pageType);
    }

    /// <inheritdoc />
    public bool Navigate(Type pageType, object dataContext)
    {
        ThrowIfNavigationControlIsNull();

        return NavigationControl.Navigate(pageType, dataContext);
    }

    /// <inheritdoc />
    public bool Navigate(string pageTag)
    {
        ThrowIfNavigationControlIsNull();

        // Navigating to the tag of the item already selected does nothing and returns false
        // instead of reloading the page.
        if (NavigationControl.SelectedItem?.TargetPageTag == pageTag)
        {
            return false;
        }

        return NavigationControl.Navigate(pageTag);
    }

    /// <inheritdoc />
    public bool Navigate(string pageTag, object dataContext)
    {
        ThrowIfNavigationControlIsNull();

        return NavigationControl.Navigate(pageTag, dataContext);
    }

    /// <inheritdoc />
    public bool GoBack()
    {
        ThrowIfNavigationControlIsNull();

        return NavigationControl.GoBack();
    }

    public bool NavigateWithHierarchy(Type pageType)
    {
        ThrowIfNavigationControlIsNull();

        return NavigationControl.NavigateWithHierarchy(pageType);
    }

    public bool NavigateWithHierarchy(Type pageType, object dataContext)
    {
        ThrowIfNavigationControlIsNull();

        return NavigationControl.NavigateWithHierarchy(pageType, dataContext);
    }

    /// <summary>
    /// Throws an exception if the <see cref="NavigationView"/> is not set.
    /// </summary>
    protected void ThrowIfNavigationControlIsNull()
    {
        if (NavigationControl == null)
            throw new ArgumentNullException(nameof(NavigationControl));
    }

    /// <summary>
    /// Throws an exception if the <see cref="_pageService"/> is not set.
    /// </summary>
    protected void ThrowIfPageServiceIsNull()
    {
        if (_pageService == null)
            throw new ArgumentNullException(nameof(_pageService));
    }
}
