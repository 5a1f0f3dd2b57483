using System.Collections.Generic;
using ProtoBuf;

namespace FSUIPC;

/// <summary>
/// A taxiway on a <see cref="FsAirport" /> destination.
/// </summary>
[ProtoContract]
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsTaxiway : IDataStoreObject
{
    #region Properties

    /// <summary>
    /// The ICAO identifier of the airport this taxiway is on.
    /// </summary>
    [ProtoMember(1)]
    public string ICAO { get; internal set; }

    /// <summary>
    /// The taxiway's name.
    /// </summary>
    [ProtoMember(2)]
    public string Name { get; internal set; }

    /// <summary>
    /// The airport this taxiway sits on.
    /// </summary>
    [ProtoIgnore]
    public FsAirport Airport { get; internal set; }

    /// <summary>
    /// The taxiway's start point. This is <see cref="FsTaxiwaySegment.StartPoint" /> for the first entry in <see cref="Segments" />.
    /// </summary>
    [ProtoMember(3)]
    public FsLatLonPoint StartPoint { get; internal set; }

    /// <summary>
    /// The taxiway's end point. This is <see cref="FsTaxiwaySegment.EndPoint" /> for the last entry in <see cref="Segments" />.
    /// </summary>
    [ProtoMember(4)]
    public FsLatLonPoint EndPoint { get; internal set; }

    /// <summary>
    /// The width in metres of this taxiway's narrowest point.
    /// </summary>
    [ProtoIgnore]
    public double MinimumWidthMetres { get; internal set; }

    /// <summary>
    /// The width in feet of this taxiway's narrowest point.
    /// </summary>
    [ProtoIgnore]
    public double MinimumWidthFeet => MinimumWidthMetres * Geo.FeetPerMetre;

    /// <summary>
    /// The width in metres of this taxiway's widest point.
    /// </summary>
    [ProtoIgnore]
    public double MaximumWidthMetres { get; internal set; }

    /// <summary>
    /// The width in feet of this taxiway's widest point.
    /// </summary>
    [ProtoIgnore]
    public double MaximumWidthFeet => MaximumWidthMetres * Geo.FeetPerMetre;

    /// <summary>
    /// Whether the player aircraft is currently on this taxiway.
    /// </summary>
    [ProtoIgnore]
    public bool IsPlayerOnTaxiway { get; internal set; }

    // Parts

    /// <summary>
    /// Segments that make up this taxiway. Most taxiways will only have one entry here, but wider taxiways will have two or more unless Something Special(tm) is applied to make it a single taxiway.
    /// </summary>
    [ProtoMember(5)]
    public List<FsTaxiwaySegment> Segments { get; internal set; }

    /// <summary>
    /// Taxiways that intersect this taxiway. Does not include taxiways whose start or endpoints are this taxiway, unless the endpoints lie on a segment of this taxiway.
    /// </summary>
    [System.ComponentModel.Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsTaxiway>), typeof(System.Drawing.Design.UITypeEditor))]
    [ProtoIgnore]
    public FsTaxiwayIntersectionCollection<FsTaxiway> TaxiwayIntersections { get; internal set; }
    
    /// <summary>
    /// Runways that intersect this taxiway. Does not include runways whose locations lie on a segment of this taxiway.
    /// </summary>
    [System.ComponentModel.Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsRunway>), typeof(System.Drawing.Design.UITypeEditor))]
    [ProtoIgnore]
    public FsTaxiwayIntersectionCollection<FsRunway> RunwayIntersections { get; internal set; }
    
    /// <summary>
    /// Helipads that intersect this taxiway. Does not include helipads whose locations lie on a segment of this taxiway.
    /// </summary>
    [System.ComponentModel.Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsHelipad>), typeof(System.Drawing.Design.UITypeEditor))]
    [ProtoIgnore]
    public FsTaxiwayIntersectionCollection<FsHelipad> HelipadIntersections { get; internal set; }
    
    /// <summary>
    /// Gates that intersect this taxiway. Does not include gates whose locations lie on a segment of this taxiway.
    /// </summary>
    [System.ComponentModel.Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsGate>), typeof(System.Drawing.Design.UITypeEditor))]
    [ProtoIgnore]
    public FsTaxiwayIntersectionCollection<FsGate> GateIntersections { get; internal set; }

    #endregion  

    #region Methods

    /// <summary>
    /// Creates a new taxiway with empty sets of intersections.
    /// </summary>
    public FsTaxiway()
    {
        GateIntersections = new FsTaxiwayIntersectionCollection<FsGate>();
        HelipadIntersections = new FsTaxiwayIntersectionCollection<FsHelipad>();
        RunwayIntersections = new FsTaxiwayIntersectionCollection<FsRunway>();
        TaxiwayIntersections = new FsTaxiwayIntersectionCollection<FsTaxiway>();
    }

    /// <summary>
    /// Gets a string describing this object.
    /// </summary>
    /// <returns>See summary.</returns>
    public override string ToString()
    {
        if (!string.IsNullOrWhiteSpace(Name))
            return Name;
        return "";
    }

    /// <summary>
    /// Gets whether any segment of this taxiway contains a specified point. It's probably best to use this with interpolated versions of <see cref="HelipadParkingInfo.Points" /> and <see cref="GateParkingInfo.Points" />.
    /// </summary>
    /// <param name="Point">The <see cref="FsLatLonPoint" /> to check.</param>
    /// <returns>See summary.</returns>
    public bool ContainsPoint(FsLatLonPoint Point)
    {
        for (int i = 0; i < Segments.Count; i++)
        {
            if (Segments[i].Bounds.ContainsPoint(Point))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Links each segment to its neighbours through <see cref="FsTaxiwaySegment.Previous" /> and <see cref="FsTaxiwaySegment.Next" />.
    /// </summary>
    internal void chainSegments()
    {
        for (int i = 0; i < Segments.Count; i++)
        {
            FsTaxiwaySegment segment = Segments[i];
            if (i > 0)
            {
                segment.Previous = Segments[i - 1];
                Segments[i - 1].Next = segment;
            }
        }
    }
    #endregion
}
