using System.Reactive;
using System.Reactive.Linq;
using Acars.Configuration;
using Newtonsoft.Json;
using ReactiveUI;

namespace BRILEVIO.Utilities.IO.SuspensionDriver;

/// <summary>
/// Keeps ReactiveUI's application state of type <typeparamref name="T"/> between runs, as JSON in the app's blob
/// cache folder (<see cref="Files.BlobCacheDirectory"/>, which a first install clears).
/// </summary>
public class AkavacheSuspensionDriver<T>(string appName) : ISuspensionDriver where T : class
{
    private string StateFile => Files.BlobCacheDirectory / $"{appName}.appstate.json";

    public IObservable<object> LoadState() =>
        Observable.Start(() => (object)(JsonConvert.DeserializeObject<T>(File.ReadAllText(StateFile))
                                        ?? throw new InvalidDataException("Empty application state")));

    public IObservable<Unit> SaveState(object state) =>
        Observable.Start(() =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StateFile)!);
            File.WriteAllText(StateFile, JsonConvert.SerializeObject((T)state));
        });

    public IObservable<Unit> InvalidateState() =>
        Observable.Start(() => File.Delete(StateFile));
}
