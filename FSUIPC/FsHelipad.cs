using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// Helipad defined at an airport.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ProtoContract]
    public class FsHelipad:IDataStoreObject
    {
        private FsLatLonQuadrilateral? calculatedBounds;

        /// <summary>
        /// The ICAO of the airport this helipad is at
        /// </summary>
        [ProtoMember(1)]
        public string ICAO { get; internal set; }
        /// <summary>
        /// The ID of this helipad as defined in the scenery
        /// </summary>
        [ProtoMember(2)]
        public string ID;
        /// <summary>
        /// The airport this object is defined at
        /// </summary>
        [ProtoIgnore]
        public FsAirport Airport { get; internal set; }
        /// <summary>
        /// Location of the helipad
        /// </summary>
        [ProtoMember(3)]
        public FsLatLonPoint Location { get; internal set; }
        /// <summary>
        /// Elevation of the helipad in feet AMSL
        /// </summary>
        [ProtoMember(4)]
        public double AltitudeFeet { get; internal set; }
        /// <summary>
        /// Elevation of the helipad in meters AMSL.
        /// </summary>
        [ProtoIgnore]
        public double AltitudeMetres { get { return AltitudeFeet / Geo.FeetPerMetre; } }
        /// <summary>
        /// Magnetic heading for this helipad
        /// </summary>
        [ProtoIgnore]
        public double HeadingMagnetic { get { return HeadingTrue - this.Airport.MagVar; } }
        /// <summary>
        /// The true heading of the helipad
        /// </summary>
        [ProtoMember(5)]
        public double HeadingTrue { get; internal set; }
        /// <summary>
        /// The length (X dimension) of the helipad in feet.
        /// </summary>
        [ProtoMember(6)]
        public double LengthFeet { get; internal set; }
        /// <summary>
        /// The length (X dimension) of the helipad in meters.
        /// </summary>
        [ProtoIgnore]
        public double LengthMetres { get { return LengthFeet / Geo.FeetPerMetre; } }
        /// <summary>
        /// The width (Y dimension) of the helipad in feet.
        /// </summary>
        [ProtoMember(7)]
        public double WidthFeet { get; internal set; }
        /// <summary>
        /// The width (Y dimension) of the helipad in meters.
        /// </summary>
        [ProtoIgnore]
        public double WidthMetres { get { return WidthFeet / Geo.FeetPerMetre; } }
        /// <summary>
        /// The surface of the helipad (mostly grass or concrete)
        /// </summary>
        [ProtoMember(8)]
        public FsSurface Surface { get; internal set; }
        /// <summary>
        /// Calculated bounds (as quadrilateral coordinates) of the helipad
        /// </summary>
        [ProtoIgnore]
        public FsLatLonQuadrilateral Bounds
        {
            get
            {
                if (calculatedBounds is null)
                {
                    calculatedBounds = FsLatLonQuadrilateral.ForRunway(this.Location, HeadingTrue, WidthFeet, LengthFeet);
                }
                return (FsLatLonQuadrilateral)calculatedBounds;
            }
        }
        /// <summary>
        /// Distance to this helipad in nautical miles from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceNauticalMiles { get { return DistanceMetres / 1852.0; } }
        /// <summary>
        /// Distance to this helipad in feet from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceFeet { get { return DistanceMetres * Geo.FeetPerMetre; } }
        /// <summary>
        /// Distance to this helipad in metres from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceMetres { get; internal set; }
        /// <summary>
        /// The true bearing to this helipad (from the last point loadReferencelocation was called with)
        /// </summary>
        [ProtoIgnore]
        public double BearingToTrue { get; internal set; }
        /// <summary>
        /// The magnetic bearing to this helipad (from the last point loadReferencelocation was called with)
        /// </summary>
        [ProtoIgnore]
        public double BearingToMagnetic { get; internal set; }
        /// <summary>
        /// Whether the player was within bounds of this helipad, or not, the last time loadReferenceLocation was called
        /// </summary>
        [ProtoIgnore]
        public bool IsPlayerOnHelipad { get; internal set; }
        /// <summary>
        /// The type of helipad defined here: mostly you can ignore this
        /// </summary>
        [ProtoMember(9)]
        public FsHelipadType Type { get; internal set; }
        /// <summary>
        /// Whether the helipad is closed
        /// </summary>
        [ProtoMember(10)]
        public bool Closed { get; internal set; }
        /// <summary>
        /// The taxiways that intersect with this helipad location, filled by FsAirport.CalculateTaxiwayIntersections
        /// </summary>
        [Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsTaxiway>), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsTaxiwayIntersectionCollection<FsTaxiway> TaxiwayIntersections { get; internal set; }
        /// <summary>
        /// String representation of this helipad, e.g. EGKK HELIPAD 2
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ID;
        }
        /// <summary>
        /// Creates a new instance of a helipad
        /// </summary>
        public FsHelipad()
        {
            TaxiwayIntersections = new FsTaxiwayIntersectionCollection<FsTaxiway>();
        }
        /// <summary>
        /// Moves the player aircraft to this helipad. Can only be used if FSUIPC is currently connected
        /// </summary>
        /// <param name="LeavePaused">Whether the sim should be left paused (true) after the move, or resumed (false) after the move is complete</param>
        public void MoveAircraftHere(bool LeavePaused)
        {
            FSUIPCConnection.MoveAircraft(this,LeavePaused);
        }
    }
}
