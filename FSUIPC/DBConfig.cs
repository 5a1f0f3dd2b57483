using System;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// Object representing the configuration of the airports/navaids databases. Used to determine when the databases need to be rebuilt
    /// from their source data.
    /// Defined using protobuf_net attributes. Serialised using binary serialisation.
    /// </summary>
    [ProtoContract]
    public class DBConfig
    {
        /// <summary>
        /// TimeStamp of the source data the last time the databases were built. Used to determine if the
        /// internal airports/navaids database has to be rebuilt.
        /// </summary>
        [ProtoMember(1)]
        public DateTime SourceTimeStamp { get; set; }
    }
}
