using System;
using System.Collections.Generic;
using System.Linq;

namespace FSUIPC
{
	/// <summary>Represents a quadrilateral bounded by 4 WGS84 latitude and longitude coordinates</summary>
	public struct FsLatLonQuadrilateral
	{
		private FsLatLonLineSegment[] calculatedLineSegments;

		/// <summary>Returns an array of FsLatLonLineSegments that make up the quadrilateral</summary>
		public FsLatLonLineSegment[] LineSegments
		{
			get
			{
				// The segments are built on first use. The corners are set only in the
				// constructor, so a cached array never goes out of date.
				if (calculatedLineSegments == null || calculatedLineSegments.Length == 0)
				{
					// Edges run NW→NE→SE→SW→NW, clockwise around the area.
					calculatedLineSegments = new FsLatLonLineSegment[4];
					calculatedLineSegments[0] = new FsLatLonLineSegment(this.NW, this.NE);
					calculatedLineSegments[1] = new FsLatLonLineSegment(this.NE, this.SE);
					calculatedLineSegments[2] = new FsLatLonLineSegment(this.SE, this.SW);
					calculatedLineSegments[3] = new FsLatLonLineSegment(this.SW, this.NW);
				}
				return calculatedLineSegments;
			}
		}

		/// <summary>The northeast corner of the quadrilateral</summary>
		public FsLatLonPoint NE
		{
			get;
			private set;
		}

		/// <summary>The southeast corner of the quadrilateral</summary>
		public FsLatLonPoint SE
		{
			get;
			private set;
		}

		/// <summary>The southwest corner of the quadrilateral</summary>
		public FsLatLonPoint SW
		{
			get;
			private set;
		}

		/// <summary>The northwest corner of the quadrilateral</summary>
		public FsLatLonPoint NW
		{
			get;
			private set;
		}

		/// <summary>The maximum latitude of the quadrilateral</summary>
		public FsLatitude LatitudeMaximum
		{
			get
			{
				// Each bound compares only the two corners on that side, which relies on the
				// labels the constructor assigns.
				return (NE.Latitude.DecimalDegrees > NW.Latitude.DecimalDegrees ? NE.Latitude : NW.Latitude);
			}
		}

		/// <summary>The minumum latitude of the quadrilateral</summary>
		public FsLatitude LatitudeMinimum
		{
			get
			{
				return (SE.Latitude.DecimalDegrees < SW.Latitude.DecimalDegrees ? SE.Latitude : SW.Latitude);
			}
		}

		/// <summary>The maximum longitude of the quadrilateral</summary>
		public FsLongitude LongitudeMaximum
		{
			get
			{
				return (NE.Longitude.DecimalDegrees > SE.Longitude.DecimalDegrees ? NE.Longitude : SE.Longitude);
			}
		}

		/// <summary>The minimum longitude of the quadrilateral</summary>
		public FsLongitude LongitudeMinimum
		{
			get
			{
				return (NW.Longitude.DecimalDegrees < SW.Longitude.DecimalDegrees ? NW.Longitude : SW.Longitude);
			}
		}

		/// <summary>Returns a quadrilateral describing the given height/width values in metres centred on given point</summary>
		/// <param name="CenterPoint">The point in the centre of the quadrilateral</param>
		/// <param name="HeightMetres">The height of the quadrilateral in metres</param>
		/// <param name="WidthMetres">The width of the quadrilateral in metres</param>
		public static FsLatLonQuadrilateral FromCenterMetres(FsLatLonPoint CenterPoint, double HeightMetres, double WidthMetres)
		{
			double halfHeight = HeightMetres / 2.0;
			double halfWidth = WidthMetres / 2.0;

			// Corners lie hypotenuseMetres from the centre. For example, height 200 and width 100
			// give halves of 100 and 50, and a hypotenuse of 111.8 m.
			double hypotenuseMetres = Math.Sqrt(halfHeight * halfHeight + halfWidth * halfWidth);

			// Continuing the example, asin(50/111.8) is 26.57°, so the corners are at bearings
			// 26.57, 153.43, 206.57 and 333.43. If height and width are both zero, this is 0/0 and
			// the angle is NaN.
			double centrePointAngle = Math.Asin(halfWidth / hypotenuseMetres) * 180.0 / Math.PI;
			double cornerPointAngle = 90.0 - centrePointAngle;

			double pointBearing = centrePointAngle;

			FsLatLonPoint firstPoint = CenterPoint.OffsetByMetres(pointBearing, hypotenuseMetres);
			pointBearing = pointBearing + cornerPointAngle * 2.0;
			FsLatLonPoint secondPoint = CenterPoint.OffsetByMetres(pointBearing, hypotenuseMetres);
			pointBearing = pointBearing + centrePointAngle * 2.0;
			FsLatLonPoint thirdPoint = CenterPoint.OffsetByMetres(pointBearing, hypotenuseMetres);
			pointBearing = pointBearing + cornerPointAngle * 2.0;
			FsLatLonPoint fourthPoint = CenterPoint.OffsetByMetres(pointBearing, hypotenuseMetres);

			return new FsLatLonQuadrilateral(firstPoint, secondPoint, thirdPoint, fourthPoint);
		}

		/// <summary>Returns a quadrilateral describing the given height/width values in feet centred on given point</summary>
		/// <param name="CenterPoint">The point in the centre of the quadrilateral</param>
		/// <param name="HeightFeet">The height of the quadrilateral in feet</param>
		/// <param name="WidthFeet">The width of the quadrilateral in feet</param>
		public static FsLatLonQuadrilateral FromCenterFeet(FsLatLonPoint CenterPoint, double HeightFeet, double WidthFeet)
		{
			// 3.28084 feet per metre.
			return FromCenterMetres(CenterPoint, HeightFeet / Geo.FeetPerMetre, WidthFeet / Geo.FeetPerMetre);
		}

		/// <summary>Returns a quadrilateral describing the given height/width values in nautical miles centred on given point</summary>
		/// <param name="CenterPoint">The point in the centre of the quadrilateral</param>
		/// <param name="HeightNauticalMiles">The height of the quadrilateral in nautical miles</param>
		/// <param name="WidthNauticalMiles">The width of the quadrilateral in nautical miles</param>
		public static FsLatLonQuadrilateral FromCenterNauticalMiles(FsLatLonPoint CenterPoint, double HeightNauticalMiles, double WidthNauticalMiles)
		{
			// One nautical mile is taken as 1852.001 metres.
			return FromCenterMetres(CenterPoint, HeightNauticalMiles * 1852.001, WidthNauticalMiles * 1852.001);
		}

		/// <summary>Returns an FsLatLonQuadrilateral that approximates the shape of an airport taxiway arc</summary>
		/// <param name="StartPoint">The first end of the taxiway section</param>
		/// <param name="StartWidth">The width of the taxiway, taken from the first end</param>
		/// <param name="EndPoint">The second end of the taxiway section</param>
		/// <param name="EndWidth">The width of the taxiway at the second end</param>
		public static FsLatLonQuadrilateral ForTaxiway(FsLatLonPoint StartPoint, double StartWidth, FsLatLonPoint EndPoint, double EndWidth)
		{
			FsLatLonPoint nePoint, sePoint, swPoint;

			// This bearing is perpendicular to the taxiway's direction, and % 360 keeps it below
			// 360. For example, a start-to-end bearing of 0 gives 90, so the corners sit east and
			// west of each end. The widths are in metres.
			double taxiwayBearing = (StartPoint.BearingTo(EndPoint) + 90.0) % 360;
			// A negative distance places the point on the opposite side. The constructor re-sorts
			// the points, so these variable names do not fix the final corners.
			FsLatLonPoint nwPoint = StartPoint.OffsetByMetres(taxiwayBearing, StartWidth / -2.0);
			nePoint = StartPoint.OffsetByMetres(taxiwayBearing, StartWidth / 2.0);
			swPoint = EndPoint.OffsetByMetres(taxiwayBearing, EndWidth / -2.0);
			sePoint = EndPoint.OffsetByMetres(taxiwayBearing, EndWidth / 2.0);

			return new FsLatLonQuadrilateral(nwPoint, nePoint, swPoint, sePoint);
		}

		/// <summary>Returns an FsLatLonQuadrilateral that approximates the shape of an airport runway area</summary>
		/// <param name="ThresholdCentre">The centre of the threshold of the runway</param>
		/// <param name="HeadingTrue">The true heading of the runway</param>
		/// <param name="WidthInFeet">The width of the runway in feet</param>
		/// <param name="LengthInFeet">The length of the runway in feet</param>
		public static FsLatLonQuadrilateral ForRunway(FsLatLonPoint ThresholdCentre, double HeadingTrue, double WidthInFeet, double LengthInFeet)
		{
			double radianAngle = Math.PI * HeadingTrue / 180.0;

			// Calculate the quadrilateral

			FsLatLonPoint ne, se, sw, nw;
			FsLongitude conversionLongitude;
			FsLatitude conversionLatitude;

			double distance;
			// The sine gives the north-south part of the half-width offset. For a heading of 90 it
			// is the full half width, and distance becomes 0.
			double latitudeDifference = FsLatitudeSpan.FromFeet(Math.Sin(radianAngle) * WidthInFeet / 2.0).DecimalDegrees;

			conversionLatitude = new FsLatitude(ThresholdCentre.Latitude.DecimalDegrees - latitudeDifference);
			distance = Math.Cos(radianAngle) * WidthInFeet / 2.0;
			// A longitude span depends on latitude, so each corner's span is computed at that
			// corner's own latitude.
			double longitudeDifference = FsLongitudeSpan.FromFeet(distance, conversionLatitude).DecimalDegrees;
			conversionLongitude = new FsLongitude(ThresholdCentre.Longitude.DecimalDegrees + longitudeDifference);
			ne = new FsLatLonPoint(conversionLatitude, conversionLongitude);

			conversionLatitude = new FsLatitude(ThresholdCentre.Latitude.DecimalDegrees + latitudeDifference);
			longitudeDifference = FsLongitudeSpan.FromFeet(distance, conversionLatitude).DecimalDegrees;
			conversionLongitude = new FsLongitude(ThresholdCentre.Longitude.DecimalDegrees - longitudeDifference);
			se = new FsLatLonPoint(conversionLatitude, conversionLongitude);

			double lengthLongitudeDifference;
			// The centre of the far end of the runway is reached by moving LengthInFeet along
			// the heading, with cos as the northward part and sin as the eastward part.
			double lengthLatitudeDifference = FsLatitudeSpan.FromFeet(Math.Cos(radianAngle) * LengthInFeet).DecimalDegrees;
			FsLatLonPoint farEndCentre;

			FsLatitude farEndLatitude = new FsLatitude(ThresholdCentre.Latitude.DecimalDegrees + lengthLatitudeDifference);
			lengthLongitudeDifference = FsLongitudeSpan.FromFeet(Math.Sin(radianAngle) * LengthInFeet, farEndLatitude).DecimalDegrees;
			FsLongitude farEndLongitude = new FsLongitude(ThresholdCentre.Longitude.DecimalDegrees + lengthLongitudeDifference);
			farEndCentre = new FsLatLonPoint(farEndLatitude, farEndLongitude);

			conversionLatitude = new FsLatitude(farEndCentre.Latitude.DecimalDegrees - latitudeDifference);
			longitudeDifference = FsLongitudeSpan.FromFeet(distance, conversionLatitude).DecimalDegrees;
			conversionLongitude = new FsLongitude(farEndCentre.Longitude.DecimalDegrees + longitudeDifference);
			nw = new FsLatLonPoint(conversionLatitude, conversionLongitude);

			conversionLatitude = new FsLatitude(farEndCentre.Latitude.DecimalDegrees + latitudeDifference);
			longitudeDifference = FsLongitudeSpan.FromFeet(distance, conversionLatitude).DecimalDegrees;
			conversionLongitude = new FsLongitude(farEndCentre.Longitude.DecimalDegrees - longitudeDifference);
			sw = new FsLatLonPoint(conversionLatitude, conversionLongitude);

			// Argument order does not matter because the constructor sorts the corners.
			return new FsLatLonQuadrilateral(se, ne, sw, nw);
		}

		/// <summary>Constructs an FsLatLonQuadrilateral given the absolute corners in any order</summary>
		public FsLatLonQuadrilateral(FsLatLonPoint P0, FsLatLonPoint P1, FsLatLonPoint P2, FsLatLonPoint P3)
		{
			// The field must be assigned in the constructor. An empty array is what the
			// LineSegments getter treats as not yet built.
			calculatedLineSegments = new FsLatLonLineSegment[0];

			List<FsLatLonPoint> unsortedQuadPoints = new List<FsLatLonPoint>();
			List<FsLatLonPoint> sortedQuadPoints = new List<FsLatLonPoint>();

			unsortedQuadPoints.Add(P0);
			unsortedQuadPoints.Add(P1);
			unsortedQuadPoints.Add(P2);
			unsortedQuadPoints.Add(P3);

			//First we sort the points by latitude, loop 3 times to remove 3 northernmost latitude points
			for (int c = 0; c < 3; c++)
			{
				double max = 0.0;
				int maxPtIndex = 0;

				for (int d = 0; d < unsortedQuadPoints.Count; d++)
				{
					if (unsortedQuadPoints[d].Latitude.UDegrees > max)
					{
						max = unsortedQuadPoints[d].Latitude.UDegrees;
						maxPtIndex = d;
					}
				}

				sortedQuadPoints.Add(unsortedQuadPoints[maxPtIndex]);
				unsortedQuadPoints.RemoveAt(maxPtIndex);
			}
			//Add the south most to our sorted list
			sortedQuadPoints.Add(unsortedQuadPoints[0]);

			//then we sort by longitude ona  per pair basis
			if (sortedQuadPoints[1].Longitude.UDegrees > sortedQuadPoints[0].Longitude.UDegrees)
			{
				this.NE = sortedQuadPoints[1];
				this.NW = sortedQuadPoints[0];
			}
			else
			{
				this.NE = sortedQuadPoints[0];
				this.NW = sortedQuadPoints[1];
			}

			if (sortedQuadPoints[3].Longitude.UDegrees > sortedQuadPoints[2].Longitude.UDegrees)
			{
				this.SE = sortedQuadPoints[3];
				this.SW = sortedQuadPoints[2];
			}
			else
			{
				this.SE = sortedQuadPoints[2];
				this.SW = sortedQuadPoints[3];
			}
		}

		/// <summary>Returns true if the quadrilateral contains the specified point</summary>
		/// <param name="point">The point to check for</param>
		public bool ContainsPoint(FsLatLonPoint point)
		{
			double neX = NE.Longitude.UDegrees,
				neY = NE.Latitude.UDegrees,
				seX = SE.Longitude.UDegrees,
				seY = SE.Latitude.UDegrees,
				swX = SW.Longitude.UDegrees,
				swY = SW.Latitude.UDegrees,
				nwX = NW.Longitude.UDegrees,
				nwY = NW.Latitude.UDegrees,
				x = point.Longitude.UDegrees,
				y = point.Latitude.UDegrees;

			bool contains = false;
			// For each edge, walked NE→SE→SW→NW→NE, the cross product must be ≤ 0, meaning the
			// point is on the inner side of the edge or on it. This relies on a convex shape with
			// the corner labels the constructor assigns. Points lying on an edge count as
			// contained.
			if (((y - neY) * (seX - neX) - (x - neX) * (seY - neY)) <= 0.0 &&
			     ((y - seY) * (swX - seX) - (x - seX) * (swY - seY)) <= 0.0 &&
			     ((y - swY) * (nwX - swX) - (x - swX) * (nwY - swY)) <= 0.0 &&
			     ((y - nwY) * (neX - nwX) - (x - nwX) * (neY - nwY)) <= 0.0)
				contains = true;

			return contains;
		}

		public override string ToString()
		{
			return this.ToString(true, "m", 2);
		}

		public string ToString(bool HemisphereAsText, string DetailLevel, short DecimalPlaces)
		{
			// Corners are printed in the order NE, NW, SW, SE, separated by "\n".
			return this.NE.ToString(HemisphereAsText, DetailLevel, DecimalPlaces) + "\n" +
				this.NW.ToString(HemisphereAsText, DetailLevel, DecimalPlaces) + "\n" +
				this.SW.ToString(HemisphereAsText, DetailLevel, DecimalPlaces) + "\n" +
				this.SE.ToString(HemisphereAsText, DetailLevel, DecimalPlaces);
		}
	}

	/// <summary>Base class for FSUIPC event callbacks that pass a log string</summary>
	public class LogEventArgs : System.EventArgs
	{
		/// <summary>The FsLogEntry of a recent log event</summary>
		public string LogEntry
		{
			get;
			private set;
		}

		/// <summary>Creates the event arguments for one log entry</summary>
		public LogEventArgs(string LogEntry)
			: base()
		{
			this.LogEntry = LogEntry;
		}
	}

	/// <summary>Base class for FSUIPC event callbacks that pass an FsLVar</summary>
	public class LVarEvent : System.EventArgs
	{
		/// <summary>The FsLVar in the LVarEvent</summary>
		public FsLVar LVar
		{
			get;
			private set;
		}

		internal LVarEvent(FsLVar LVar)
			: base()
		{
			this.LVar = LVar;
		}
	}
}
