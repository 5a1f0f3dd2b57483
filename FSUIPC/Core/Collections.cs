/*
 * Declares the list types that hold airport components, the editor types named by them, the runway
 * number-and-designator value and the exception that carries an FSUIPCError. The collections are
 * plain List<T> subclasses, and only the airport list adds a lookup. FsRunwayID is a protobuf
 * contract, so it can be stored in the airports database files.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>A record of the airports database, keyed by its airport's ICAO</summary>
    public interface IDataStoreObject
    {
        string ICAO { get; }
    }

    /// <summary>
    /// Alongside the inherited int indexer, the string indexer runs a linear Find comparing ICAO
    /// codes ordinally and ignoring case, so "abcd" matches "ABCD". It returns the first match, or
    /// null when none matches.
    /// </summary>
    public class FsAirportCollection : List<FsAirport>
    {
        /// <summary>The airport with the given ICAO (any case), or null</summary>
        public FsAirport this[string ICAO] => Find(a => string.Equals(a.ICAO, ICAO, StringComparison.OrdinalIgnoreCase));
    }

    public class FsRunwayCollection : List<FsRunway> { }
    public class FsTaxiwayCollection : List<FsTaxiway> { }
    public class FsGatesCollection : List<FsGate> { }
    public class FsHelipadsCollection : List<FsHelipad> { }
    public class FsAirportComFrequencyCollection : List<FsAirportComFrequency> { }
    public class FsTaxiwayIntersectionCollection<T> : List<FsTaxiwayIntersection<T>> { }

    // Property-grid editors named by the [Editor] attributes; they add nothing to the default editor.
    public class FsRunwayCollectionEditor : UITypeEditor { }
    public class FsTaxiwayCollectionEditor : UITypeEditor { }
    public class FsGatesCollectionEditor : UITypeEditor { }
    public class FsHelipadCollectionEditor : UITypeEditor { }
    public class FsAirportComFrequencyCollectionEditor : UITypeEditor { }
    public class FsTaxiwayIntersectionCollectionEditor<T> : UITypeEditor { }

    /// <summary>Runway number and designator, e.g. 09L</summary>
    [ProtoContract]
    public class FsRunwayID
    {
        /// <summary>
        /// Protobuf field numbers 1 and 2 identify these properties in stored records, so changing
        /// them makes existing database files read wrongly.
        /// </summary>
        [ProtoMember(1)]
        public byte Number { get; set; }

        [ProtoMember(2)]
        public FSRunwayDesignator Designator { get; set; }

        public override string ToString()
        {
            // The number is zero-padded to two digits and the designator letter appended: 9 with
            // left gives "09L" and 27 with none gives "27". A designator value outside the four
            // lettered ones falls to the default and gets no letter.
            switch (Designator)
            {
                case FSRunwayDesignator.left: return Number.ToString("00") + "L";
                case FSRunwayDesignator.right: return Number.ToString("00") + "R";
                case FSRunwayDesignator.centre: return Number.ToString("00") + "C";
                case FSRunwayDesignator.water: return Number.ToString("00") + "W";
                default: return Number.ToString("00");
            }
        }
    }

    /// <summary>AI traffic (not read by this library)</summary>
    public class AIPlaneInfo { }
    public class AIPlaneInfoCollection : List<AIPlaneInfo> { }

    public class FSUIPCException : Exception
    {
        /// <summary>
        /// Only the constructors set this, so callers can tell FSUIPC_ERR_NOTOPEN from
        /// FSUIPC_ERR_SENDMSG without parsing the message.
        /// </summary>
        public FSUIPCError FSUIPCErrorCode { get; private set; }

        public FSUIPCException(FSUIPCError ErrorCode, string Message) : base(Message) { FSUIPCErrorCode = ErrorCode; }

        public FSUIPCException(FSUIPCError ErrorCode, string Message, Exception InnerException) : base(Message, InnerException) { FSUIPCErrorCode = ErrorCode; }
    }
}
