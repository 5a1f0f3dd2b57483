/*
 * Polls a group of FSUIPC offsets, turns each read into an AcarsDataRequest and hands it to the
 * TelemetryEvent handlers. Start registers the offsets and launches a loop that opens the
 * connection, reads a sample and waits Interval, until Stop cancels its source.
 * ReceiveSimConnectMessage reads outside that loop. Both paths go through ReadSample, whose
 * semaphore keeps reads and handler calls one at a time, with sample ids in order.
 */
using Acars.Managers.Interfaces;
using Acars.Models.Client.Enums;
using Acars.Models.Events;
using Acars.Models.SimClient;
using Acars.Models.SimClient.Enums;
using BRILEVIO.Utilities.GeoUtils;
using FSUIPC;
using Microsoft.VisualStudio.Threading;
using Serilog;

namespace Acars.Managers;

/// <summary>
/// Reads the aircraft's state from the simulator through FSUIPC (the address comes from the FSUIPC_SIMULATOR setting)
/// every <see cref="Interval"/>, and raises TelemetryEvent with each sample; handlers run one sample at a time. Until
/// the simulator answers (and after it is lost), each round tries to open the link again.
/// </summary>
public class SimManager : ISimManager
{
    /// <summary>
    /// Every offset is registered in this named group, so that Process reads them together and
    /// DeleteGroup can drop them before Start registers them again.
    /// </summary>
    private const string Group = "AcarsTelemetry";
    /// <summary>
    /// 3600 seconds per hour over 1852 metres per nautical mile: 1 m/s is about 1.944 knots.
    /// </summary>
    private const double KnotsPerMetrePerSecond = 3600.0 / 1852.0;
    private const double FeetPerMetre = 3.28084;

    /// <summary>
    /// Holds one permit for a whole sample, including the wait for the handlers, so the loop and
    /// ReceiveSimConnectMessage never read at the same time.
    /// </summary>
    private readonly SemaphoreSlim _reading = new(1, 1);
    /// <summary>
    /// Non-null only while started; ReadSample returns without reading while it is null, which also
    /// covers calls made before Start.
    /// </summary>
    private CancellationTokenSource? _stop;
    /// <summary>
    /// Incremented under _reading, so the ids rise by one per sample in the order the handlers see
    /// them.
    /// </summary>
    private long _sampleId;

    private Offset<FsLatitude> _latitude = null!;
    private Offset<FsLongitude> _longitude = null!;
    private Offset<long> _altitude = null!;
    private Offset<uint> _heading = null!;
    private Offset<int> _groundSpeed = null!;
    private Offset<int> _indicatedAirspeed = null!;
    private Offset<int> _verticalSpeed = null!;
    private Offset<ushort> _onGround = null!;
    private Offset<FsBitArray> _lights = null!;
    private Offset<short> _engine1 = null!;
    private Offset<short> _engine2 = null!;
    private Offset<short> _paused = null!;

    public event AsyncEventHandler<TelemetryEventArgs>? TelemetryEvent;

    /// <summary>
    /// Read at each wait, so a change applies from the next round.
    /// </summary>
    public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(1);

    public void Start()
    {
        // Ends any running loop first, so calling Start twice leaves only one loop.
        Stop();
        // Drops the offsets from an earlier Start, so the group holds only this set.
        FSUIPCConnection.DeleteGroup(Group);
        _latitude = new(Group, 0x0560);
        _longitude = new(Group, 0x0568);
        _altitude = new(Group, 0x0570);
        _heading = new(Group, 0x0580);
        _groundSpeed = new(Group, 0x02B4);
        _indicatedAirspeed = new(Group, 0x02BC);
        _verticalSpeed = new(Group, 0x02C8);
        _onGround = new(Group, 0x0366);
        _lights = new(Group, 0x0D0C, 2);
        _engine1 = new(Group, 0x0894);
        _engine2 = new(Group, 0x092C);
        _paused = new(Group, 0x0264);

        // The loop keeps its own reference to the source, so it still sees its cancellation after
        // Stop clears _stop or a later Start replaces it.
        var stop = _stop = new CancellationTokenSource();
        _ = Task.Run(async () =>
        {
            while (!stop.IsCancellationRequested)
            {
                try
                {
                    // A failure to open or read is logged, and the round goes on to the wait, so
                    // the loop keeps running.
                    FSUIPCConnection.Open(0);
                    await ReadSample();
                }
                catch (Exception e)
                {
                    Log.Error("Error reading the simulator: {error}", e.Message);
                }

                try
                {
                    // Cancelling ends the wait early; the exception is swallowed and the while
                    // check then ends the loop.
                    await Task.Delay(Interval, stop.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
        });
    }

    public void Stop()
    {
        // Before Start or after an earlier Stop there is nothing to cancel, so a repeated call
        // does nothing.
        if (_stop == null) return;
        _stop.Cancel();
        _stop = null;
        FSUIPCConnection.Close();
    }

    /// <summary>
    /// Fire-and-forget read: only a faulted read is logged, using its inner exception's message.
    /// </summary>
    public void ReceiveSimConnectMessage() => _ = ReadSample().ContinueWith(
        t => Log.Error("Error reading the simulator: {error}", t.Exception?.InnerException?.Message),
        TaskContinuationOptions.OnlyOnFaulted);

    /// <summary>
    /// Reads one sample and waits for the TelemetryEvent handlers.
    /// </summary>
    public async Task ReadSample()
    {
        await _reading.WaitAsync();
        try
        {
            // When stopped or never started, no read happens and no event is raised.
            if (_stop == null) return;
            // Refreshes every offset in the group in one call; the Value reads below use that
            // snapshot.
            FSUIPCConnection.Process(Group);
            var lights = _lights.Value;
            // Worked conversions: an altitude raw value of 1000·2^32 gives 1000 m, or 3280.84 ft.
            // A heading of 2^31 gives 180°. A ground speed of 10·65536 gives about 19.44 kt. An
            // IAS of 128·250 gives 250. A vertical speed of 256 gives about 196.85 ft/min.
            var data = new AcarsDataRequest
            {
                Id = ++_sampleId,
                LatLon = new LatLonPoint(_latitude.Value.DecimalDegrees, _longitude.Value.DecimalDegrees),
                Altitude = _altitude.Value / 65536.0 / 65536.0 * FeetPerMetre,
                Heading = _heading.Value * 360.0 / 65536.0 / 65536.0,
                GroundSpeed = _groundSpeed.Value / 65536.0 * KnotsPerMetrePerSecond,
                IndicatedAirspeed = _indicatedAirspeed.Value / 128.0,
                VerticalSpeed = _verticalSpeed.Value / 256.0 * FeetPerMetre * 60.0,
                OnGround = _onGround.Value != 0,
                NavigationLights = lights[0],
                BeaconLights = lights[1],
                LandingLights = lights[2],
                TaxiLights = lights[3],
                StrobeLights = lights[4],
                WingLights = lights[7],
                LogoLights = lights[8],
                EnginesRunning = _engine1.Value != 0 || _engine2.Value != 0,
                Paused = _paused.Value != 0
            };
            // The same light states as above, keyed by AircraftFeature; the engine and pause
            // states are not included.
            data.Features = new Dictionary<AircraftFeature, bool?>
            {
                [AircraftFeature.BeaconLights] = data.BeaconLights,
                [AircraftFeature.NavigationLights] = data.NavigationLights,
                [AircraftFeature.StrobeLights] = data.StrobeLights,
                [AircraftFeature.LandingLights] = data.LandingLights,
                [AircraftFeature.TaxiLights] = data.TaxiLights,
                [AircraftFeature.LogoLights] = data.LogoLights,
                [AircraftFeature.WingLights] = data.WingLights
            };

            // With no subscribers the sample is numbered and dropped; with subscribers the
            // semaphore is held until every handler's task completes.
            if (TelemetryEvent != null)
                await TelemetryEvent.InvokeAsync(this, new TelemetryEventArgs { Data = data, LogType = AcarsLogType.Position });
        }
        finally
        {
            // Released even when Process or a handler throws, so later reads are not blocked.
            _reading.Release();
        }
    }
}
