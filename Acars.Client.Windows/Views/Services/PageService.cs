/*
 * Resolves pages from the dependency injection container and refuses any type that is not a WPF
 * FrameworkElement.
 */
using System;
using System.Windows;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace Acars.Client.Windows.Views.Services;

/// <summary>
/// Represents a service that resolves pages by their data type.
/// </summary>
public class PageService : IPageService
{
    private readonly IServiceProvider _serviceProvider;

    public PageService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <inheritdoc />
    public T GetPage<T>() where T : class
    {
        if (!typeof(FrameworkElement).IsAssignableFrom(typeof(T)))
        {
            throw new InvalidOperationException("The page is not a valid control.");
        }

        // The check above tests only the type; a type the container does not know yields null,
        // which the cast passes through.
        return (T) _serviceProvider.GetService(typeof(T))!;
    }

    /// <inheritdoc />
    public FrameworkElement? GetPage(Type pageType)
    {
        if (!typeof(FrameworkElement).IsAssignableFrom(pageType))
        {
            throw new InvalidOperationException("The page should be a WPF control.");
        }

        // Returns null when the container has no registration for the type or returns something
        // that is not a FrameworkElement.
        return _serviceProvider.GetService(pageType) as FrameworkElement;
    }
}
