using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// Object representing an airport from the airports database.
    /// Collections such as Runways, Taxiways, Gates, etc are only filled when requested to save memory and database lookups.
    /// Call the LoadComponents method to load the airport components.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ProtoContract]
    public class FsAirport : IDataStoreObject
    {
        private FsLatLonQuadrilateral? calculatedBounds;
        private double intersectionToleranceMetres = 5;
        private double airportBoundsPaddingMetres = 200;

        /// <summary>
        /// ICAO of the airport, e.g. EGKK
        /// </summary>
        [ProtoMember(1)]
        public string ICAO  {get; internal set;}
        /// <summary>
        /// Name of the airport, e.g. London Gatwick
        /// </summary>
        [ProtoMember(2)]
        public string Name {get; internal set;}
        /// <summary>
        /// Country, e.g. United Kingdom
        /// </summary>
        [ProtoMember(3)]
        public string Country { get; internal set; }
        /// <summary>
        /// State, e.g. Surrey
        /// </summary>
        [ProtoMember(4)]
        public string State { get; internal set; }
        /// <summary>
        /// City, e.g. London
        /// </summary>
        [ProtoMember(5)]
        public string City { get; internal set; }
        /// <summary>
        /// File path to the BGL scenery file the airport was defined in
        /// </summary>
        [ProtoMember(6)]
        public string SceneryFilePath { get; internal set; }
        /// <summary>
        /// Name of the scenery
        /// </summary>
        [ProtoMember(7)]
        public string SceneryName { get; internal set; }
        /// <summary>
        /// Location of the airport reference point (which is slightly different to any runway/taxiway locations - is
        /// sometimes the location of the VOR/NDB/TACAN, or a centroid of the various runways)
        /// </summary>
        [ProtoMember(8)]
        public FsLatLonPoint Location {get; internal set;}
        /// <summary>
        /// Elevation of the airport reference point in feet AMSL
        /// </summary>
        [ProtoMember(9)]
        public double AltitudeFeet { get; internal set; }
        /// <summary>
        /// Elevation of the airport reference point in metres AMSL
        /// </summary>
        [ProtoIgnore]
        public double AltitudeMetres
        {
            get
            {
                return AltitudeFeet / Geo.FeetPerMetre;
            }
        }
        /// <summary>
        /// The magnetic variation at the airport reference point in degrees
        /// </summary>
        [ProtoMember(10)]
        public double MagVar { get; internal set; }
        /// <summary>
        /// Distance to this airport in nautical miles from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceNauticalMiles
        {
            get
            {
                return DistanceKilometres * 0.5399565;
            }
        }
        /// <summary>
        /// Distance to this airport in kilometres from the last point loadReferencelocation was called with
        /// </summary>
        [ProtoIgnore]
        public double DistanceKilometres { get; internal set; }
        /// <summary>
        /// The true bearing to this airport (from the last point loadReferencelocation was called with)
        /// </summary>
        [ProtoIgnore]
        public double BearingToTrue { get; internal set; }
        /// <summary>
        /// The magnetic bearing to this airport (from the last point loadReferencelocation was called with)
        /// </summary>
        [ProtoIgnore]
        public double BearingToMagnetic { get; internal set; }
        /// <summary>
        /// Whether the player was within bounds of this airport, or not, the last time loadReferenceLocation was called
        /// </summary>
        [ProtoIgnore]
        public bool IsPlayerAtAirport { get; internal set; }

        /// <summary>
        /// Details of the AI Planes that are scheduled to arrival at this airport
        /// </summary>
        [ProtoIgnore]
        public AIPlaneInfoCollection AITrafficArrivals { get; }= new AIPlaneInfoCollection();

        /// <summary>
        /// Details of the AI Planes that are scheduled to depart from this airport
        /// </summary>
        [ProtoIgnore]
        public AIPlaneInfoCollection AITrafficDepartures { get; } = new AIPlaneInfoCollection();

        /// <summary>
        /// Details of the AI Planes that are scheduled to depart from or arrive to this airport
        /// </summary>
        [ProtoIgnore]
        public AIPlaneInfoCollection AITrafficAtThisAirport { get; } = new AIPlaneInfoCollection();

        /// <summary>
        /// List of Runways at this airport. Call LoadComponents to load the runways. An empty collection is returned
        /// if the runways are not loaded or there are none.
        /// </summary>
        [Editor(typeof(FsRunwayCollectionEditor), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsRunwayCollection Runways { get; internal set; } = new FsRunwayCollection();
        /// <summary>
        /// List of Taxiways at this airport. Call LoadComponents to load the taxiways. An empty collection is returned
        /// if the taxiways are not loaded or there are none.
        /// </summary>
        [Editor(typeof(FsTaxiwayCollectionEditor), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsTaxiwayCollection Taxiways { get; internal set; } = new FsTaxiwayCollection();
        /// <summary>
        /// List of Gates at this airport. Call LoadComponents to load the gates. An empty collection is returned
        /// if the gates are not loaded or there are none.
        /// </summary>
        [Editor(typeof(FsGatesCollectionEditor), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsGatesCollection Gates { get; internal set; } = new FsGatesCollection();
        /// <summary>
        /// List of Helipads at this airport. Call LoadComponents to load the helipads. An empty collection is returned
        /// if the helipads are not loaded or there are none.
        /// </summary>
        [Editor(typeof(FsHelipadCollectionEditor), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsHelipadsCollection Helipads { get; internal set; } = new FsHelipadsCollection();
        /// <summary>
        /// List of COM frequencies at this airport. Call LoadComponents to load the COM frequencies. An empty collection
        /// is returned if the COM frequencies are not loaded or there are none.
        /// </summary>
        [Editor(typeof(FsAirportComFrequencyCollectionEditor), typeof(UITypeEditor))]
        [ProtoIgnore]
        public FsAirportComFrequencyCollection COMFrequencies { get; internal set; } = new FsAirportComFrequencyCollection();

        /// <summary>
        /// Calculated bounds of the airport - a quadrilateral
        /// </summary>
        [ProtoIgnore]
        public FsLatLonQuadrilateral Bounds
        {
            get
            {
                if (calculatedBounds is null)
                {
                    var north = Location.Latitude;
                    var south = Location.Latitude;
                    var east = Location.Longitude;
                    var west = Location.Longitude;

                    for (int i= 0; i < Runways.Count;i++)
                    {
                        FsRunway r = Runways[i];
                        if (r.Bounds.LatitudeMaximum.DecimalDegrees > north.DecimalDegrees)
                            north = r.Bounds.LatitudeMaximum;
                        if (r.Bounds.LatitudeMinimum.DecimalDegrees < south.DecimalDegrees)
                            south = r.Bounds.LatitudeMinimum;
                        if (r.Bounds.LongitudeMaximum.DecimalDegrees > east.DecimalDegrees)
                            east = r.Bounds.LongitudeMaximum;
                        if (r.Bounds.LongitudeMinimum.DecimalDegrees < west.DecimalDegrees)
                            west = r.Bounds.LongitudeMinimum;
                    }
                    for (int i = 0; i < Gates.Count; i++)
                    {
                        FsGate g = Gates[i];
                        FsLatitude latMax = g.Location.Latitude.Add(FsLatitudeSpan.FromMetres(g.RadiusMetres));
                        FsLatitude latMin = g.Location.Latitude.Add(FsLatitudeSpan.FromMetres(-g.RadiusMetres));
                        FsLongitude lonMax = g.Location.Longitude.Add(FsLongitudeSpan.FromMetres(g.RadiusMetres, latMax));
                        FsLongitude lonMin = g.Location.Longitude.Add(FsLongitudeSpan.FromMetres(-g.RadiusMetres, latMax));
                        if (latMax.DecimalDegrees > north.DecimalDegrees)
                            north = latMax;
                        if (latMin.DecimalDegrees < south.DecimalDegrees)
                            south = latMin;
                        if (lonMax.DecimalDegrees > east.DecimalDegrees)
                            east = lonMax;
                        if (lonMin.DecimalDegrees < west.DecimalDegrees)
                            west = lonMin;
                    }
                    for (int i=0;i<Helipads.Count; i++)
                    {
                        FsHelipad h = Helipads[i];
                        if (h.Bounds.LatitudeMaximum.DecimalDegrees > north.DecimalDegrees)
                            north = h.Bounds.LatitudeMaximum;
                        if (h.Bounds.LatitudeMinimum.DecimalDegrees < south.DecimalDegrees)
                            south = h.Bounds.LatitudeMinimum;
                        if (h.Bounds.LongitudeMaximum.DecimalDegrees > east.DecimalDegrees)
                            east = h.Bounds.LongitudeMaximum;
                        if (h.Bounds.LongitudeMinimum.DecimalDegrees < west.DecimalDegrees)
                            west = h.Bounds.LongitudeMinimum;
                    }
                    for (int i=0;i<Taxiways.Count; i++)
                    {
                        FsTaxiway t = Taxiways[i];
                        for (int j = 0; j < t.Segments.Count; j++)
                        {
                            FsTaxiwaySegment seg = t.Segments[j];
                            if (seg.Bounds.LatitudeMaximum.DecimalDegrees > north.DecimalDegrees)
                                north = seg.Bounds.LatitudeMaximum;
                            if (seg.Bounds.LatitudeMinimum.DecimalDegrees < south.DecimalDegrees)
                                south = seg.Bounds.LatitudeMinimum;
                            if (seg.Bounds.LongitudeMaximum.DecimalDegrees > east.DecimalDegrees)
                                east = seg.Bounds.LongitudeMaximum;
                            if (seg.Bounds.LongitudeMinimum.DecimalDegrees < west.DecimalDegrees)
                                west = seg.Bounds.LongitudeMinimum;
                        }
                    }

                    // Add in a 200m padding
                    north = north.Add(FsLatitudeSpan.FromMetres(airportBoundsPaddingMetres));
                    south = south.Add(FsLatitudeSpan.FromMetres(-airportBoundsPaddingMetres));
                    east = east.Add(FsLongitudeSpan.FromMetres(airportBoundsPaddingMetres, north));
                    west = west.Add(FsLongitudeSpan.FromMetres(-airportBoundsPaddingMetres, north));

                    var topLeft = new FsLatLonPoint(north, west);
                    var topRight = new FsLatLonPoint(north, east);
                    var bottomRight = new FsLatLonPoint(south, east);
                    var bottomLeft = new FsLatLonPoint(south, west);

                    calculatedBounds = new FsLatLonQuadrilateral(topLeft,topRight,bottomRight,bottomLeft);
                }
                return (FsLatLonQuadrilateral)calculatedBounds;
            }
        }
        /// <summary>
        /// String representation of this airport, e.g. EGKK: London Gatwick
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ICAO + ": " + Name;
        }

        /// <summary>
        /// Call this method to calculate the intersections for the taxiways at this airport with various other resources.
        /// After this method is called various *Intersection properties are available on many of the objects in this airport
        /// such as Gates, Helipads and Runways, so you can tell from one of those objects which taxiways they intersect with.
        /// NOTE: this method takes a few ms to execute per airport, so is only used optionally if you really want to use
        /// these properties.
        /// </summary>
        public void CalculateTaxiwayIntersections()
        {
            for (int i = 0; i < Taxiways.Count; i++)
            {
                FsTaxiway tw = Taxiways[i];

                // consider the taxiway segments to have extended endpoints by the intersection tolerance
                FsLatLonPoint startPoint = getStartPointExtended(tw);
                FsLatLonPoint endPoint = getEndPointExtended(tw);


                foreach (FsGate gate in Gates)
                {
                    if (gate.Bounds.ContainsPoint(startPoint))
                    {
                        tw.GateIntersections.Add(new FsTaxiwayIntersection<FsGate>(tw.StartPoint, gate));
                        gate.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.StartPoint, tw));

                    }
                    if (gate.Bounds.ContainsPoint(endPoint))
                    {
                        tw.GateIntersections.Add(new FsTaxiwayIntersection<FsGate>(tw.EndPoint, gate));
                        gate.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.EndPoint, tw));
                    }
                }
                foreach (FsHelipad helipad in Helipads)
                {
                    if (helipad.Bounds.ContainsPoint(startPoint))
                    {
                        tw.HelipadIntersections.Add(new FsTaxiwayIntersection<FsHelipad>(tw.StartPoint, helipad));
                        helipad.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.StartPoint, tw));
                    }
                    if (helipad.Bounds.ContainsPoint(endPoint))
                    {
                        tw.HelipadIntersections.Add(new FsTaxiwayIntersection<FsHelipad>(tw.EndPoint, helipad));
                        helipad.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.EndPoint, tw));
                    }
                }
                foreach (FsRunway runway in Runways)
                {
                    if (runway.Bounds.ContainsPoint(startPoint))
                    {
                        tw.RunwayIntersections.Add(new FsTaxiwayIntersection<FsRunway>(tw.StartPoint, runway));
                        runway.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.StartPoint, tw));
                    }
                    if (runway.Bounds.ContainsPoint(endPoint))
                    {
                        tw.RunwayIntersections.Add(new FsTaxiwayIntersection<FsRunway>(tw.EndPoint, runway));
                        runway.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.EndPoint, tw));
                    }
                }
                foreach (FsTaxiway otherWay in Taxiways)
                {
                    if (otherWay != tw)
                    {
                        if (otherWay.ContainsPoint(startPoint))
                        {
                            tw.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.StartPoint, otherWay));
                            otherWay.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.StartPoint, tw));
                        }
                        if (otherWay.ContainsPoint(endPoint))
                        {
                            tw.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.EndPoint, otherWay));
                            otherWay.TaxiwayIntersections.Add(new FsTaxiwayIntersection<FsTaxiway>(tw.EndPoint, tw));
                        }
                    }
                }
            }
        }

       
        private FsLatLonPoint getEndPointExtended(FsTaxiway tw)
        {
            var lastSegment = tw.Segments.Last();
            var bearingEnd = lastSegment.StartPoint.BearingTo(lastSegment.EndPoint);
            return lastSegment.EndPoint.OffsetByMetres(bearingEnd, intersectionToleranceMetres); // taxiway points may be off centre, absorb 5m of error
        }

        private FsLatLonPoint getStartPointExtended(FsTaxiway tw)
        {
            var firstSegment = tw.Segments.First();
            var bearingStart = firstSegment.EndPoint.BearingTo(firstSegment.StartPoint);
            return firstSegment.StartPoint.OffsetByMetres(bearingStart, intersectionToleranceMetres); // taxiway points may be off centre, absorb 5m of error
        }

        /// <summary>
        /// Loads one or more components of this airport, such as its runways and taxiways, from the default instance of the AirportsDatabase.
        /// Components that are already loaded are left as they are; use RemoveComponents first to force a reload.
        /// </summary>
        /// <param name="Components">Which components of the airport to load e.g. comms frequencies, terminals, gates</param>
        public void LoadComponents(AirportComponents Components)
        {
            LoadComponents(0, Components);
        }

        /// <summary>
        /// Loads one or more components of this airport, such as its runways and taxiways.
        /// Components that are already loaded are left as they are; use RemoveComponents first to force a reload.
        /// </summary>
        /// <param name="ClassInstance">Which instance of the AirportsDatabase to load from (pass 0 for the default FS9/FSX)</param>
        /// <param name="Components">Which components of the airport to load e.g. comms frequencies, terminals, gates</param>
        public void LoadComponents(byte ClassInstance, AirportComponents Components)
        {
            DataStore dataStore = FSUIPCConnection.AirportsDatabaseForClass(ClassInstance).dataStore;

            // load runways if not already
            if ((Components & AirportComponents.Runways) == AirportComponents.Runways && Runways.Count == 0)
            {
                dataStore.ReadSelection<FsRunway>(AirportsDatabase.RunwaysDBFileName, Runways, this.ICAO);
                foreach (FsRunway r in this.Runways)
                {
                    r.Airport = this;
                }
            }
            // load comfrequencies if not already
            if ((Components & AirportComponents.ComFrequencies) == AirportComponents.ComFrequencies && COMFrequencies.Count == 0)
            {
                dataStore.ReadSelection<FsAirportComFrequency>(AirportsDatabase.CommsDBFileName, COMFrequencies, this.ICAO);
            }
            // load gates if not already
            if ((Components & AirportComponents.Gates) == AirportComponents.Gates && Gates.Count == 0)
            {
                dataStore.ReadSelection<FsGate>(AirportsDatabase.GatesDBFileName, Gates, this.ICAO);
                Gates.ForEach(g => g.Airport = this);
            }
            // load helipads if not already
            if ((Components & AirportComponents.Helipads) == AirportComponents.Helipads && Helipads.Count == 0)
            {
                dataStore.ReadSelection<FsHelipad>(AirportsDatabase.HelipadsDBFileName, Helipads, this.ICAO);
                Helipads.ForEach(h => h.Airport = this);
            }
            // load taxiways if not already
            if ((Components & AirportComponents.Taxiways) == AirportComponents.Taxiways && Taxiways.Count == 0)
            {
                dataStore.ReadSelection<FsTaxiway>(AirportsDatabase.TaxiwaysDBFileName, Taxiways, this.ICAO);
                Taxiways.ForEach(t =>
                {
                    t.Airport = this;
                    t.chainSegments();
                });
            }
            calculatedBounds = null; // now recalculate
        }

        /// <summary>
        /// Unloads the specified components from this airport. Can be used to discard parts of the airport when no longer needed - e.g., when a helipad
        /// is no longer of interest then it can be unloaded to save a bit of memory in the application.
        /// </summary>
        /// <param name="Components"></param>
        public void RemoveComponents(AirportComponents Components)
        {
            if (Components.HasFlag(AirportComponents.Runways))
                Runways.Clear();
            if (Components.HasFlag(AirportComponents.ComFrequencies))
                COMFrequencies.Clear();
            if (Components.HasFlag(AirportComponents.Gates))
                Gates.Clear();
            if (Components.HasFlag(AirportComponents.Helipads))
                Helipads.Clear();
            if (Components.HasFlag(AirportComponents.Taxiways))
                Taxiways.Clear();
        }

        /// <summary>
        /// Sets the reference location of this airport and of its loaded components to the player's current position, using the default
        /// instance of the AirportsDatabase. For the airport and each component given, the distance, true bearing and magnetic bearing are calculated
        /// and the IsPlayerAt/IsPlayerOn properties are updated. Requires an open connection.
        /// </summary>
        /// <param name="Components">Components whose reference data should be refreshed</param>
        public void SetReferenceLocation(AirportComponents Components)
        {
            SetReferenceLocation(0, Components);
        }

        /// <summary>
        /// Sets the reference location of this airport and of its loaded components to the player's current position.
        /// For the airport and each component given, the distance, true bearing and magnetic bearing are calculated
        /// and the IsPlayerAt/IsPlayerOn properties are updated. Requires an open connection.
        /// </summary>
        /// <param name="ClassInstance">Which instance of the AirportsDatabase to use (pass 0 for the FS9/FSX default)</param>
        /// <param name="Components">Components whose reference data should be refreshed</param>
        public void SetReferenceLocation(byte ClassInstance, AirportComponents Components)
        {
            if (FSUIPCConnection.IsConnectionOpenForClass(ClassInstance))
            {
                AirportsDatabase adb = FSUIPCConnection.AirportsDatabaseForClass(ClassInstance);
                FSUIPCConnection.Process(ClassInstance, adb.dbPlayerPosGroup);
                double magVar = adb.playerMagVar.Value * 360 / 65536.0;
                double headingTrue = adb.playerHeadingTrue.Value * 360.0 / (4294967296.0);
                setReferenceLocation(
                    new FsLatLonPoint(adb.playerLat.Value, adb.playerLon.Value),
                    magVar,
                    headingTrue,
                    adb.playerOnGround.Value == 1,
                    Components);
            }
            else
                throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOTOPEN, "Setting the reference location to the player position can only be done if the connection to FSUIPC is open. You can use any other overload of SetReferenceLocation without a connection: e.g. passing in a specific Lat/Lon location");
        }
        /// <summary>
        /// Sets the reference location of this airport and of its loaded components to the location of another airport.
        /// For the airport and each component given, the distance, true bearing and magnetic bearing are calculated.
        /// </summary>
        /// <param name="Airport">Airport to use as a reference point</param>
        /// <param name="Components">Components whose reference data should be refreshed</param>
        public void SetReferenceLocation(FsAirport Airport, AirportComponents Components)
        {
            setReferenceLocation(Airport.Location, Airport.MagVar, 0, false, Components);
        }

        /// <summary>
        /// Sets the reference location of this airport and of its loaded components to the location of the airport with the given ICAO,
        /// using the default (FS9/FSX) instance of the AirportsDatabase. Nothing happens if the airport is not found.
        /// For the airport and each component given, the distance, true bearing and magnetic bearing are calculated.
        /// </summary>
        /// <param name="ICAO">ICAO of reference airport</param>
        /// <param name="Components">Components whose reference data should be refreshed</param>
        public void SetReferenceLocation(string ICAO, AirportComponents Components)
        {
            var a = FSUIPCConnection.AirportsDatabaseForClass(0).Airports[ICAO];
            if (a != null)
                setReferenceLocation(a.Location, a.MagVar, 0, false, Components);
        }

        /// <summary>
        /// Sets the reference location of this airport and of its loaded components to the location of the airport with the given ICAO,
        /// looked up in the given instance of the AirportsDatabase. Nothing happens if the airport is not found.
        /// For the airport and each component given, the distance, true bearing and magnetic bearing are calculated.
        /// </summary>
        /// <param name="ClassInstance">Which instance of the AirportsDatabase to use (pass 0 for the FS9/FSX default)</param>
        /// <param name="ICAO">ICAO of reference airport</param>
        /// <param name="Components">Components whose reference data should be refreshed</param>
        public void SetReferenceLocation(byte ClassInstance, string ICAO, AirportComponents Components)
        {
            var a = FSUIPCConnection.AirportsDatabaseForClass(ClassInstance).Airports[ICAO];
            if (a != null)
                setReferenceLocation(a.Location, a.MagVar, 0, false, Components);
        }

        /// <summary>
        /// Sets the reference location of this airport and of its loaded components to the given latitude and longitude.
        /// For the airport and each component given, the distance, true bearing and magnetic bearing are calculated.
        /// </summary>
        /// <param name="NewLatitude">Latitude of the reference point for calculating the distance, true and magnetic bearing</param>
        /// <param name="NewLongitude">Longitude of the reference point for calculating the distance, true and magnetic bearing</param>
        /// <param name="MagVar">Magnetic variation (degrees, e.g. 4.5 = 4.5 deg E) at the reference point specified</param>
        /// <param name="Components">Components whose reference data should be refreshed</param>
        public void SetReferenceLocation(FsLatitude NewLatitude, FsLongitude NewLongitude, double MagVar, AirportComponents Components)
        {
            setReferenceLocation(new FsLatLonPoint(NewLatitude, NewLongitude), MagVar, 0, false, Components);
        }

        /// <summary>
        /// Internal method to calculate the true bearing, magnetic bearing, distance and playerAtXYZ information for components of the airport for a new reference location.
        /// Runways and helipads use their Bounds, gates use their radius, and taxiways use the bounds of their segments. The player is only considered
        /// to be on a runway, helipad, gate or taxiway when on the ground.
        /// </summary>
        /// <param name="NewLocation">Reference location to calculate distances etc from</param>
        /// <param name="magVar">Magnetic variation at this position in degrees</param>
        /// <param name="headingTrue">The player's true heading, used to decide if the player is on a runway or helipad</param>
        /// <param name="isPlayerOnGround">Whether the player is on the ground</param>
        /// <param name="components">Components to calculate the distance, bearing and playerAt data for</param>
        internal void setReferenceLocation(FsLatLonPoint NewLocation, double magVar, double headingTrue, bool isPlayerOnGround, AirportComponents components)
        {
            DistanceKilometres = NewLocation.DistanceFromInMetres(Location) / 1000;
            BearingToTrue = NewLocation.BearingTo(Location);
            BearingToMagnetic = BearingToTrue - magVar;
            if (DistanceKilometres < 20) // optimisation - probably no point in checking IsPlayerAt 
                IsPlayerAtAirport = Bounds.ContainsPoint(NewLocation);
            else
                IsPlayerAtAirport = false;

            if (components.HasFlag(AirportComponents.Runways))
            {
                int c = Runways.Count;
                for (int i = 0; i < c; i++)
                {
                    var r = Runways[i];
                    r.DistanceMetres = NewLocation.DistanceFromInMetres(r.ThresholdLocation);
                    r.BearingToTrue = NewLocation.BearingTo(r.ThresholdLocation);
                    r.BearingToMagnetic = r.BearingToTrue - magVar;
                    double deltaTrueFromRwy = 180 - Math.Abs(Math.Abs(headingTrue - r.HeadingTrue) - 180);
                    if (isPlayerOnGround && r.DistanceMetres < 10000 && deltaTrueFromRwy <= 90)
                    {
                        r.IsPlayerOnRunway = r.Bounds.ContainsPoint(NewLocation);
                    }
                    else
                    {
                        r.IsPlayerOnRunway = false;
                    }
                }
            }
            if (components.HasFlag(AirportComponents.Gates))
            {
                int c = Gates.Count;
                for (int i = 0; i < c; i++)
                {
                    var g = Gates[i];
                    g.DistanceMetres = NewLocation.DistanceFromInMetres(g.Location);
                    g.BearingToTrue = NewLocation.BearingTo(g.Location);
                    g.BearingToMagnetic = g.BearingToTrue - magVar;
                    if (isPlayerOnGround && g.DistanceMetres < 1000)
                    {
                        g.IsPlayerAtGate = g.DistanceMetres <= g.RadiusMetres;
                    }
                    else
                    {
                        g.IsPlayerAtGate = false;
                    }
                }
            }
            if (components.HasFlag(AirportComponents.Helipads))
            {
                int c = Helipads.Count;
                for (int i = 0; i < c; i++)
                {
                    var h = Helipads[i];
                    h.DistanceMetres = NewLocation.DistanceFromInMetres(h.Location);
                    h.BearingToTrue = NewLocation.BearingTo(h.Location);
                    h.BearingToMagnetic = h.BearingToTrue - magVar;
                    double deltaTrueFromHelipad = 180 - Math.Abs(Math.Abs(headingTrue - h.HeadingTrue) - 180);
                    if (isPlayerOnGround && h.DistanceMetres < 10000 && deltaTrueFromHelipad <= 90)
                    {
                        h.IsPlayerOnHelipad = h.Bounds.ContainsPoint(NewLocation);
                    }
                    else
                    {
                        h.IsPlayerOnHelipad = false;
                    }
                }
            }
            if (components.HasFlag(AirportComponents.Taxiways))
            {
                int c = Taxiways.Count;
                for (int i = 0; i < c; i++)
                {
                    var t = Taxiways[i];
                    t.IsPlayerOnTaxiway = false;
                    var segs = t.Segments;
                    for (int j = 0; j < segs.Count; j++)
                    {
                        FsTaxiwaySegment s = segs[j];
                        s.IsPlayerOnSegment = isPlayerOnGround && s.Bounds.ContainsPoint(NewLocation);
                        if (s.IsPlayerOnSegment)
                            t.IsPlayerOnTaxiway = true;
                    }
                }
            }
        }
    }
}
