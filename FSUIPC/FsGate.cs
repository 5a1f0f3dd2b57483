using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// Gate or parking position defined at an airport.
    /// </summary>
    [ProtoContract]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FsGate:IDataStoreObject
    {
        private FsLatLonCircle? calculatedBounds;

        /// <summary>
        /// ICAO of the airport this gate is at
        /// </summary>
        [ProtoMember(1)]
        public string ICAO { get; internal set; }
        /// <summary>
        /// String ID of this gate as defined in the airport scenery
        /// </summary>
        [ProtoMember(2)]
        public string ID { get; internal set; }
        /// <summary>
        /// Name of the gate as defined in the airport scenery.
        /// </summary>
        [ProtoMember(3)]
        public string Name { get; internal set; }
        /// <summary>
        /// String number of this gate as defined in the airport scenery
        /// </summary>
        [ProtoMember(4)]
        public string Number { get; internal set; }
        /// <summary>
        /// Airport this gate is defined at
        /// </summary>
        [ProtoIgnore]
        public FsAirport Airport { get; internal set; }
        /// <summary>
        /// Radius of this gate in feet of a circle representing the gate area.
        /// </summary>
        [ProtoIgnore]
        public double RadiusFeet { get { return RadiusMetres*Geo.FeetPerMetre; } }
        /// <summary>
        /// Radius of this gate in metres of a circle representing the gate area.
        /// </summary>
        [ProtoMember(5)]
        public double RadiusMetres { get; internal set; }
        /// <summary>
        /// Centre point of this gate.
        /// </summary>
        [ProtoMember(6)]
        public FsLatLonPoint Location { get; internal set; }
        /// <summary>
        /// Magnetic heading of the gate required for aircraft to align
        /// </summary>
        [ProtoIgnore]
        public double HeadingMagnetic { get { return HeadingTrue - this.Airport.MagVar; } }
        /// <summary>
        /// True heading of the gate required for aircraft to align (See also HeadingMagnetic)
        /// </summary>
        [ProtoMember(7)]
        public double HeadingTrue { get; internal set; }
        /// <summary>
        /// The type of gate. This mostly inicates whether it is a ramp/gate or a dock/hangar
        /// </summary>
        [ProtoMember(8)]
        public FsGateType Type { get; internal set; }
        /// <summary>
        /// The bounds associated with this gate, represented as a geographic Lat/Lon circle
        /// </summary>
        [ProtoIgnore]
        public FsLatLonCircle Bounds
        {
            get
            {
                if (calculatedBounds is null)
                {
                    calculatedBounds = FsLatLonCircle.FromMetres(this.Location, this.RadiusMetres);
                }
                return (FsLatLonCircle)calculatedBounds;
            }
        }
        /// <summary>
        /// Distance to this gate in nautical miles from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceNauticalMiles { get { return DistanceMetres / 1852.0; } }
        /// <summary>
        /// Distance to this gate in feet from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceFeet { get { return DistanceMetres * Geo.FeetPerMetre; } }
        /// <summary>
        /// Distance to this gate in metres from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceMetres { get; internal set; }
        /// <summary>
        /// The true bearing to this gate (from the last point loadReferencelocation was called with)
        /// </summary>
        [ProtoIgnore]
        public double BearingToTrue { get; internal set; }
        /// <summary>
        /// The magnetic bearing to this gate (from the last point loadReferencelocation was called with)
        /// </summary>
        [ProtoIgnore]
        public double BearingToMagnetic { get; internal set; }
        /// <summary>
        /// Whether the player was on the ground within the radius of this gate the last time loadReferenceLocation was called
        /// </summary>
        [ProtoIgnore]
        public bool IsPlayerAtGate { get; internal set; }
        /// <summary>
        /// Whether an AI Plane was detected at this gate
        /// </summary>
        [ProtoIgnore]
        public bool IsAIPlaneAtGate { get; internal set; }
        /// <summary>
        /// The AI Plane that is at this gate, if IsAIPlaneAtGate is true, otherwise null.
        /// </summary>
        [ProtoIgnore]
        public AIPlaneInfo AIPlaneAssigned { get; internal set; }

        /// <summary>
        /// The taxiways that intersect with this gate location, filled by FsAirport.CalculateTaxiwayIntersections
        /// </summary>
        [Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsTaxiway>), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsTaxiwayIntersectionCollection<FsTaxiway> TaxiwayIntersections { get; internal set; }
        /// <summary>
        /// Airlines that can be parked at this gate, or empty list if this gate is not reserved for any airlines
        /// </summary>
        [ProtoMember(9, OverwriteList = true)]
        public List<string> Airlines { get; internal set; } = new List<string>();
        /// <summary>
        /// String representation of this gate, e.g., GATE 3 (RAMP_GA)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ID + " (" + Type.ToString() + ")";
        }
        /// <summary>
        /// Moves the player aircraft to this gate. Can only be used if FSUIPC is currently connected
        /// </summary>
        /// <param name="LeavePaused">Whether the sim should be left paused (true) after the move, or resumed (false) after the move is complete</param>
        public void MoveAircraftHere(bool LeavePaused)
        {
            FSUIPCConnection.MoveAircraft(this,LeavePaused);
        }
        /// <summary>
        /// Creates a new instance of a Gate/dock object
        /// </summary>
        public FsGate()
        {
            TaxiwayIntersections = new FsTaxiwayIntersectionCollection<FsTaxiway>();
        }
    }
}
