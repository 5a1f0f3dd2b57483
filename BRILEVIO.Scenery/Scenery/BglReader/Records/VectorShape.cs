/*
 * Reads a vector shape record: a polyline count, a draw method and a list of signature offsets
 * into the parent VectorAttributes buffer, followed by that many polyline records. Each offset
 * locates a 16-byte GUID in that buffer. Known GUIDs pull the matching attribute tuples into
 * VectorType and AttributeFields and may set DisplayLabel. The polylines are then read in order
 * from the same stream with this shape's Qmid, and their boxes are merged into Box.
 * ParentVectorAttributes and Qmid must be assigned before Read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using Serilog;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    public class VectorShape : BglNode
    {
        /// <summary>
        /// Powers of two, so values can be combined as flags, though Read assigns one value at a
        /// time.
        /// </summary>
        [Flags]
        public enum VectorTypeEnum
        {
            None = 0,
            Shorelines = 1,
            Railways = 2,
            AirportBounds = 4,
            Roads = 8,
            Freeways = 16,
            Streams = 32,
            Parks = 64,
            HydroPolygons = 128,
            Exclusions = 256,
            Utilities = 512,
            GPSHydroPolygons = 1024
        }

        public enum DisplayMethod
        {
            None,
            PointsOnly,
            Lines,
            Polygon
        }

        /// <summary>
        /// Maps an attribute tuple's GUID to the vector type that Read stores in VectorType.
        /// </summary>
        public static readonly Dictionary<Guid, VectorTypeEnum> VectorTypeByGuid = new()
        {
                { new Guid("{0CBC8FAD-DF73-40A1-AD2B-FE62F8004F6F}"), VectorTypeEnum.Shorelines },
                { new Guid("{33239EB4-D2B8-46F5-98AB-47B3D0922E2A}"), VectorTypeEnum.Railways },
                { new Guid("{359C73E8-06BE-4FB2-ABCB-EC942F7761D0}"), VectorTypeEnum.AirportBounds },
                { new Guid("{560FA8E6-723D-407D-B730-AE08039102A5}"), VectorTypeEnum.Roads },
                { new Guid("{54B91ED8-BC02-41B7-8C3B-2B8449FF85EC}"), VectorTypeEnum.Freeways },
                { new Guid("{714BF912-F9DF-467E-80AE-28EB27374DBD}"), VectorTypeEnum.Streams },
                { new Guid("{91CB4A9B-9398-48E6-81DA-70AEA3295914}"), VectorTypeEnum.Parks },
                { new Guid("{956A42AD-EC8A-41BE-B7CB-C68B5FF1727E}"), VectorTypeEnum.HydroPolygons },
                { new Guid("{AC39CDCB-DB78-4628-9A7C-051DA7AC864A}"), VectorTypeEnum.Exclusions },
                { new Guid("{C7ACE4AE-871D-4938-8BDC-BB29C4BBF4E3}"), VectorTypeEnum.Utilities },
                { new Guid("{EA0C44F7-01DE-4D10-97EB-FB5510EB7B72}"), VectorTypeEnum.GPSHydroPolygons }
            };

        /// <summary>
        /// Holds the same eleven pairs as VectorTypeByGuid, reversed; a new type needs an entry in
        /// both maps.
        /// </summary>
        public static readonly Dictionary<VectorTypeEnum, Guid> GuidByVectorType = new()
        {
                { VectorTypeEnum.Shorelines, new Guid("{0CBC8FAD-DF73-40A1-AD2B-FE62F8004F6F}") },
                { VectorTypeEnum.Railways, new Guid("{33239EB4-D2B8-46F5-98AB-47B3D0922E2A}") },
                { VectorTypeEnum.AirportBounds, new Guid("{359C73E8-06BE-4FB2-ABCB-EC942F7761D0}") },
                { VectorTypeEnum.Roads, new Guid("{560FA8E6-723D-407D-B730-AE08039102A5}") },
                { VectorTypeEnum.Freeways, new Guid("{54B91ED8-BC02-41B7-8C3B-2B8449FF85EC}") },
                { VectorTypeEnum.Streams, new Guid("{714BF912-F9DF-467E-80AE-28EB27374DBD}") },
                { VectorTypeEnum.Parks, new Guid("{91CB4A9B-9398-48E6-81DA-70AEA3295914}") },
                { VectorTypeEnum.HydroPolygons, new Guid("{956A42AD-EC8A-41BE-B7CB-C68B5FF1727E}") },
                { VectorTypeEnum.Exclusions, new Guid("{AC39CDCB-DB78-4628-9A7C-051DA7AC864A}") },
                { VectorTypeEnum.GPSHydroPolygons, new Guid("{EA0C44F7-01DE-4D10-97EB-FB5510EB7B72}") },
                { VectorTypeEnum.Utilities, new Guid("{C7ACE4AE-871D-4938-8BDC-BB29C4BBF4E3}") }
            };

        private readonly Guid _freewayGuid = new("{54B91ED8-BC02-41B7-8C3B-2B8449FF85EC}");
        private readonly Guid _slopeGuid = new("{CEB07D86-3605-44BE-B48A-97F8D01B74DE}");
        private readonly Guid _textureGuid = new("{1B6A15BB-05FB-4401-A8D1-BB520E84904C}");
        
        /// <summary>
        /// Box starts inverted, so the Min/Max merge in Read takes its sides from the first
        /// polyline.
        /// </summary>
        public VectorShape(BglFile bglFile, BglNode parentNode) : base(bglFile)
        {
            ParentNode = parentNode;
            DisplayLabel = "";
            SignatureOffsets = [];
            AttributeFields = [];
            Box = new() {LeftLongitude = 180, RightLongitude = -180, LowerLatitude = 90, UpperLatitude = -90};
        }

        public int NbPolyLines { get; private set; }

        public DisplayMethod DrawMethod { get; private set; }

        public int NbSignatureOffsets { get; private set; }

        public VectorTypeEnum VectorType { get; set; }
        public NameValueCollection AttributeFields { get; set; }
        public List<Tuple<uint, Guid>> SignatureOffsets { get; set; }
        public VectorAttributes ParentVectorAttributes { get; set; }

        public Qmid Qmid { get; set; }

        public BoundBox Box { get; private set; }

        public override void Read()
        {
            BinaryReader fileReader = _bglFile.FileReader;

            // Without a reader nothing is read, and NbPolyLines stays 0.
            if (fileReader == null)
            {
                Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
                return;
            }

            FilePosition = fileReader.BaseStream.Position;

            // The field order is fixed: polyline count, draw method, then a 16-bit signature
            // count; the polyline records follow the offsets in the same stream.
            NbPolyLines = fileReader.ReadInt32();
            DrawMethod = (DisplayMethod)fileReader.ReadUInt32();
            NbSignatureOffsets = fileReader.ReadInt16();

            for (var i = 0; i < NbSignatureOffsets; i++)
            {
                var offsetSignature = fileReader.ReadUInt32();
                var signatureGuidBytes = new byte[16];
                // Near the end of the buffer fewer than 16 bytes are copied, and the rest of the
                // GUID stays zero.
                Array.Copy(ParentVectorAttributes.AttributesBuffer, offsetSignature, signatureGuidBytes, 0,
                    Math.Min(signatureGuidBytes.Length,
                        ParentVectorAttributes.AttributesBuffer.Length - offsetSignature));

                var signatureGuid = new Guid(signatureGuidBytes);

                // Only signatures known to VectorAttributes.ShapeProperties pull in attributes,
                // taken from every tuple whose offset equals this one.
                if (VectorAttributes.ShapeProperties.ContainsKey(signatureGuid))
                {
                    foreach (var tuple in ParentVectorAttributes.Attributes)
                    {
                        if (tuple.Item1 != offsetSignature)
                        {
                            continue;
                        }

                        // When several tuples map to a type, the last one decides VectorType.
                        if (VectorTypeByGuid.TryGetValue(tuple.Item3, out var vectorType))
                        {
                            VectorType = vectorType;
                        }

                        if (tuple.Item4 != null)
                        {
                            foreach (var key in tuple.Item4.AllKeys)
                            {
                                // Texture tuples hold a GUID as text, stored as an upper-case
                                // braced string plus its name when ShapeProperties knows it;
                                // Guid.Parse throws on malformed text. NameValueCollection.Add
                                // appends to an existing key, so repeated keys collect as a
                                // comma-separated list.
                                if (tuple.Item3 == _textureGuid)
                                {
                                    var textureGuidText = tuple.Item4[key];
                                    if (textureGuidText != null)
                                    {
                                        var guid = Guid.Parse(textureGuidText);
                                        if (VectorAttributes.ShapeProperties.TryGetValue(guid, out var textureName))
                                        {
                                            AttributeFields.Add("TextureGuid", string.Format(CultureInfo.InvariantCulture, "{{{0}}}", guid).ToUpperInvariant());
                                            AttributeFields.Add("TextureName", textureName);
                                        }
                                        else
                                        {
                                            AttributeFields.Add("TextureGuid", string.Format(CultureInfo.InvariantCulture, "{{{0}}}", guid).ToUpperInvariant());
                                        }
                                    }
                                }
                                else
                                {
                                    AttributeFields.Add(key, tuple.Item4[key]);
                                }
                            }
                        }
                    }
                }
                // Every offset is recorded with its GUID, whether known or not.
                SignatureOffsets.Add(new(offsetSignature, signatureGuid));
                // The label follows the last signature with a known name other than the two
                // excluded ones, so later signatures overwrite earlier labels.
                if (VectorAttributes.ShapeProperties.TryGetValue(signatureGuid, out var shapeName) &&
                    !string.Equals(shapeName, "Texture", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(shapeName, "Hydro Polygons Slope", StringComparison.Ordinal))
                {
                    DisplayLabel = " - " + shapeName;
                }
            }
            for (var j = 0; j < NbPolyLines; j++)
            {
                // Each polyline reads from the current stream position, so they must be read in
                // order. Qmid is passed in before Read because the polyline scales its points with
                // it.
                var vectorPolyline = new VectorPolyLine(_bglFile, this)
                {
                    Qmid = Qmid
                };
                vectorPolyline.Read();
                // Set after Read, replacing the label from the polyline's constructor.
                vectorPolyline.DisplayLabel = string.Format(CultureInfo.InvariantCulture, "PolyLine # {0}", j);
                ChildNodes.Add(vectorPolyline);
                // A polyline without points keeps its inverted box, so it leaves this union
                // unchanged.
                Box.LeftLongitude = Math.Min(Box.LeftLongitude, vectorPolyline.Box.LeftLongitude);
                Box.RightLongitude = Math.Max(Box.RightLongitude, vectorPolyline.Box.RightLongitude);
                Box.LowerLatitude = Math.Min(Box.LowerLatitude, vectorPolyline.Box.LowerLatitude);
                Box.UpperLatitude = Math.Max(Box.UpperLatitude, vectorPolyline.Box.UpperLatitude);
            }
        }
    }
}
