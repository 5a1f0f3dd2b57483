using DryIoc;

namespace BRILEVIO.Utilities;

/// <summary>
/// The application's container, set once it is configured, for the places the container does not build.
/// </summary>
public static class ContainerLocator
{
    public static IContainer Container { get; set; } = null!;

    public static T Get<T>() => Container.Resolve<T>();
}
