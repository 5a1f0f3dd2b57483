/*
 * Reads the attribute block that belongs to a vector record in a BGL scenery file and turns it
 * into a list of decoded entries. The parent vectors record supplies the block length, and the
 * shared file reader supplies the bytes starting at its current stream position, so Read must run
 * while the stream sits at the start of the block. Read copies the whole block into
 * AttributesBuffer, then walks it as a chain of GUID, size and data records. It decodes three
 * known record kinds into name-value pairs, keeps flag records with no data, and stops at the
 * first malformed record. A static table maps shape GUIDs to display names.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    /// <summary>
    /// Represents a vector attributes record.
    /// </summary>
    public class VectorAttributes : BglNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VectorAttributes"/> class.
        /// </summary>
        /// <param name="bglFile">The bgl file being read.</param>
        /// <param name="parentNode">The parent vectors record.</param>
        public VectorAttributes(BglFile bglFile, BglNode parentNode)
            : base(bglFile)
        {
            // The parent is stored here because Read later casts it to VectorsRecord and takes the
            // attribute block length from it. Any other node type makes Read log an error and
            // return without reading.
            ParentNode = parentNode;
            // This is the fixed label for this node. It is the same for every instance, whatever
            // attributes the block holds.
            DisplayLabel = "Attributes";
            // The list starts empty and is only ever appended to by Read. If Read exits early,
            // callers see an empty list rather than null. Each tuple holds the record's start
            // offset in AttributesBuffer, its total length in bytes (20 plus the data size), its
            // GUID, and either the decoded values or null for a flag record. Calling Read twice on
            // the same instance appends a second set of entries.
            Attributes = new List<Tuple<int, int, Guid, NameValueCollection>>();
        }

        /// <summary>
        /// Gets or sets the attributes buffer.
        /// 
        /// The vector attributes data. This is a list of structures representing attribute data.The total size of the list is 
        /// given by VectorAttributesSize in the header record.Each structure has the following format :
        ///
        /// Offset Length Type    Description
        /// 0      16     GUID    Unique identifier for this attribute.
        /// 16     4      DWORD   Size in bytes of the attribute data.
        /// 20     NbData BINARY  The attribute data.
        ///
        /// Note that the format of the attribute data depends on the vector type and GUID. Also note that if NbData is equal to 0,
        /// that means that this type of attribute is just a flag (in this case, the attribute GUID by itself does not provide enough
        /// information about the attribute meaning).
        /// </summary>
        public byte[] AttributesBuffer { get; set; }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        public List<Tuple<int, int, Guid, NameValueCollection>> Attributes { get; private set; }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        public override void Read()
        {
            // The reader belongs to the shared BglFile object, so this node reads from wherever
            // that reader's stream currently points. The code does not seek first.
            var fileReader = _bglFile.FileReader;

            // A null reader means there is nothing to read from. The method logs and leaves
            // AttributesBuffer unset and Attributes empty.
            if (fileReader == null)
            {
                // This is logged as a warning, not an error, and carries the file path so the
                // failing file can be found in the log.
                Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
                // Returning here also skips setting FilePosition, so that property keeps whatever
                // value it had before.
                return;
            }

            // The stream position is recorded before any bytes are consumed. FilePosition
            // therefore marks the first byte of the attribute block, and the tuple offsets stored
            // later are relative to this position.
            FilePosition = fileReader.BaseStream.Position;
            // The `as` cast yields null instead of throwing when the parent is some other node
            // type. The null check below handles that case.
            var parentNode = ParentNode as VectorsRecord;

            // The parent must be a VectorsRecord, because only that type supplies
            // AttributesBufferSize. Without it the number of bytes to read is unknown.
            if (parentNode == null)
            {
                // No file path is logged here, unlike the other messages in this method.
                // FilePosition has already been set at this point even though nothing is read.
                Log.Error("Node is not vector type");
                // Leaving here means the reader has not advanced, so the stream stays at the start
                // of the block for whatever code reads next.
                return;
            }

            // The record GUID is compared against this value to pick the texture decoding. That
            // decoding also requires a data size of exactly 16 bytes. The same GUID is a key in
            // ShapeProperties.
            var textureAttribute = new Guid("{1B6A15BB-05FB-4401-A8D1-BB520E84904C}");
            // A record with this GUID and a data size of exactly 8 bytes is decoded as two
            // single-precision floats. The same GUID appears in ShapeProperties.
            var slopeAttribute = new Guid("{CEB07D86-3605-44BE-B48A-97F8D01B74DE}");
            // A record with this GUID is decoded whatever its data size, as long as the size is
            // positive. The size then selects which optional fields are present. The same GUID
            // appears in ShapeProperties.
            var freewaysAttribute = new Guid("{54B91ED8-BC02-41B7-8C3B-2B8449FF85EC}");
            // The whole block is read at once, and the stream is left just past it. From here on
            // only the in-memory array is parsed. Every bound below is checked against
            // AttributesBuffer.Length, not against AttributesBufferSize, so a read that returns
            // fewer bytes than asked for only shortens the area that is walked.
            AttributesBuffer = fileReader.ReadBytes(parentNode.AttributesBufferSize);

            // A block shorter than one GUID is treated as having no attributes and is left without
            // a warning. For example, a size of 0 gives an empty array and an empty Attributes
            // list. Lengths from 16 to 19 pass this check but are then reported as truncated by
            // the loop.
            if (AttributesBuffer.Length < 16)
            {
                // At this point AttributesBuffer holds the short block, so callers can still
                // inspect its raw bytes.
                return;
            }

            // This counter shrinks by every byte consumed, so when the loop finishes it has
            // reached exactly zero or stopped at a malformed record.
            var remainingBytes = AttributesBuffer.Length;

            // This is the read cursor into AttributesBuffer. It always points at the start of the
            // next record header, and the code keeps it in step with remainingBytes so that
            // bufferOffset plus remainingBytes equals the buffer length.
            var bufferOffset = 0;
            // Each pass consumes one complete record, with a 20-byte header plus its data. Example
            // with a 48-byte block: a slope record takes 20 + 8 = 28 bytes, leaving 20. A flag
            // record then takes exactly 20 bytes, leaving 0, so the loop ends after adding two
            // entries at offsets 0 and 28.
            while (remainingBytes > 0)
            { // Read attribute record
                // The record's start offset is captured before the cursor moves. It becomes Item1
                // of the tuple and is also used in the log messages.
                var attrPos = bufferOffset;

                // Twenty bytes is the fixed header: a 16-byte GUID plus a 4-byte size. Fewer bytes
                // cannot hold a header, so parsing stops. Entries already added are kept.
                if (remainingBytes < 20)
                {
                    // The offset in this message is relative to the start of the attribute block,
                    // not to the start of the file.
                    Log.Warning("Truncated vector attribute at offset {offset} in bgl file: {file}", attrPos, _bglFile.FilePath);
                    // Breaking here drops the leftover bytes. They stay visible in
                    // AttributesBuffer but produce no entry.
                    break;
                }

                // Read GUID
                var guidBytes = new byte[16];
                // The GUID is copied into its own array because the Guid constructor used here
                // takes a complete 16-byte array rather than an offset into a larger one.
                System.Array.Copy(AttributesBuffer, bufferOffset, guidBytes, 0, guidBytes.Length);
                // The Guid byte-array constructor treats the first three fields as little-endian.
                // Its result is therefore directly comparable with the GUIDs parsed from the brace
                // strings above.
                var guid = new Guid(guidBytes);
                // This points at the 4-byte data size field that follows the GUID.
                var pos = bufferOffset + 16;
                // This is the number of bytes left after the GUID. It includes the 4-byte size
                // field, which is why the checks below subtract 4.
                var count = remainingBytes - 16;

                // Read data size
                var size = System.BitConverter.ToInt32(AttributesBuffer, pos);

                // The size field is signed, so a value with the high bit set comes out negative
                // and is rejected. count - 4 is the room left after the header. Example: with 30
                // bytes remaining, count is 14 and the room is 10, so a stated size of 12 stops
                // parsing, while a size of 10 is accepted.
                if (size < 0 || size > count - 4)
                {
                    // Both the bad size and the record offset are logged, so the broken record can
                    // be found in a hex view of the block.
                    Log.Warning("Invalid vector attribute size {size} at offset {offset} in bgl file: {file}", size, attrPos, _bglFile.FilePath);
                    // No entry is added for this record, and any records after it are not parsed.
                    break;
                }

                // The cursor now points at the first data byte. Every decoding branch below reads
                // relative to this position.
                bufferOffset = pos + 4;
                // After the header has been consumed, remainingBytes still covers the data of this
                // record. The data itself is subtracted once it has been handled, further down.
                remainingBytes = count - 4;
                // A positive size means the record carries data. A zero size is a flag record,
                // handled in the else branch, whose GUID alone is its content.
                if (size > 0)
                {
                    // Both the GUID and the exact size must match. A texture GUID with any other
                    // data size falls through every branch. Its bytes are skipped below, and no
                    // entry is recorded for it.
                    if (size == 16 && guid == textureAttribute)
                    {
                        // Texture exclusion : read GUID
                        var texGuidBytes = new byte[16];
                        // The 16 data bytes are copied into a fresh array for the same reason as
                        // the record GUID: the constructor needs a complete array.
                        System.Array.Copy(AttributesBuffer, bufferOffset, texGuidBytes, 0, texGuidBytes.Length);
                        // The range check above guaranteed that all 16 bytes lie inside the
                        // buffer, so this copy cannot run past the end.
                        var texGuid = new Guid(texGuidBytes);

                        // The GUID is formatted upper-case inside braces, the same form as the
                        // literals in this file. Guid.ToString gives lower-case hex without
                        // braces, which is why both steps are needed. The recorded length is 20 +
                        // 16 = 36 bytes.
                        Attributes.Add(new Tuple<int, int, Guid, NameValueCollection>(attrPos, 20 + size, guid, new NameValueCollection { { "Guid2", $"{{{texGuid.ToString().ToUpperInvariant()}}}" } }));
                    }
                    else if (size == 8 && guid == slopeAttribute)
                    {
                        // Slope setting : read SlopeX & SlopeY
                        var slopeX = System.BitConverter.ToSingle(AttributesBuffer, bufferOffset);
                        // The second float sits 4 bytes after the first, so the 8-byte size check
                        // guarantees that both values lie inside this record.
                        var slopeY = System.BitConverter.ToSingle(AttributesBuffer, bufferOffset + 4);

                        // Both floats are formatted with the invariant culture, so the decimal
                        // separator is always a dot whatever the machine's locale. The recorded
                        // length is 20 + 8 = 28 bytes.
                        Attributes.Add(new Tuple<int, int, Guid, NameValueCollection>(attrPos, 20 + size, guid, new NameValueCollection { { "SlopeX", slopeX.ToString(CultureInfo.InvariantCulture) }, { "SlopeY", slopeY.ToString(CultureInfo.InvariantCulture) } }));
                    }
                    else if (guid == freewaysAttribute)
                    {
                        // Lane count (optional)
                        var attribValues = new NameValueCollection { { "NbLanes", AttributesBuffer[bufferOffset].ToString(CultureInfo.InvariantCulture) } };

                        // The first data byte is always taken as the lane count. A size of 1 means
                        // only the lane count is present, and the direction is then reported as
                        // Both. Any larger size also carries a direction byte at offset 1.
                        if (size > 1)
                        {
                            // Get traff. dir. ('F' = from, 'T' = to)
                            var chars = Encoding.ASCII.GetChars(AttributesBuffer, bufferOffset + 1, 1);

                            // The direction byte is compared as a character, so only the
                            // upper-case letters F and T are recognised. Lower-case letters go to
                            // the fallback branch.
                            if (chars[0] == 'F')
                            {
                                // This is the value stored for the letter F, under the key
                                // "Traffic Direction".
                                attribValues.Add("Traffic Direction", "From");
                            }
                            else if (chars[0] == 'T')
                            {
                                // This is the value stored for the letter T, under the same key as
                                // the From case.
                                attribValues.Add("Traffic Direction", "To");
                            }
                            else
                            {
                                // Any other byte is kept visibly in single quotes, so an
                                // unexpected value shows up instead of being dropped. For example,
                                // the byte 0x42 gives 'B'. ASCII decoding turns bytes above 0x7F
                                // into '?'.
                                attribValues.Add("Traffic Direction", $"'{chars[0]}'");
                            }

                            // Road segment GUID (optional)
                            if (size == 18)
                            {
                                // The road GUID is read only when the size is exactly 18: 1 lane
                                // byte, 1 direction byte and 16 GUID bytes. Any other size above 1
                                // records the direction without a GUID.
                                var roadGuidBytes = new byte[16];
                                // The copy starts 2 bytes into the data, past the lane count and
                                // the direction. It ends exactly at the end of the 18-byte record.
                                System.Array.Copy(AttributesBuffer, bufferOffset + 2, roadGuidBytes, 0, roadGuidBytes.Length);
                                // This uses the same byte-array constructor as the record GUID, so
                                // the byte order matches.
                                var roadGuid = new Guid(roadGuidBytes);
                                // The same upper-case, braced format used for the texture GUID is
                                // applied here.
                                var formattedGuid = $"{{{roadGuid.ToString().ToUpperInvariant()}}}";

                                // Note that the key here is "Guid", while the texture branch uses
                                // "Guid2".
                                attribValues.Add("Guid", formattedGuid);
                            }
                        }
                        else
                        {
                            // This value is used only when the record holds the lane count alone
                            // (size 1). The size is known to be positive here, so this branch
                            // never sees an empty record.
                            attribValues.Add("Traffic Direction", "Both");
                        }

                        // One entry is added per freeway record, whichever optional fields were
                        // present. Example: size 18 gives a recorded length of 38 and values
                        // NbLanes, Traffic Direction and Guid.
                        Attributes.Add(new Tuple<int, int, Guid, NameValueCollection>(attrPos, 20 + size, guid, attribValues));
                    }

                    // The cursor is advanced by the stated size for every record with data,
                    // including unrecognised ones. Skipping the bytes this way keeps the chain
                    // aligned, so the next record is read from the right place.
                    bufferOffset += size;
                    // The data size is subtracted only after decoding, because the branches above
                    // read from the current cursor position. Together with the size check, this
                    // keeps remainingBytes from going below zero.
                    remainingBytes -= size;
                }
                else
                {
                    // A flag record is always added, whatever its GUID, with a length of 20 and
                    // null values. Code that reads Item4 must check for null. The cursor already
                    // sits at the next header, so nothing more needs to be skipped.
                    Attributes.Add(new Tuple<int, int, Guid, NameValueCollection>(attrPos, 20, guid, null));
                }
            }
        }

        /// <summary>
        /// This is a lookup from shape GUIDs to display names, built once when the class is first
        /// used. Read does not consult it. The three GUIDs Read decodes appear here under matching
        /// names. The collection initializer calls Add, so a repeated key would throw during type
        /// initialization and make the class unusable. The field is readonly, but the dictionary's
        /// contents can still be changed at run time.
        /// </summary>
        public static readonly Dictionary<Guid, string> ShapeProperties = new Dictionary<Guid, string>()
                                                            {
                                                                { new Guid("{0CBC8FAD-DF73-40A1-AD2B-FE62F8004F6F}"), "Shorelines" },
                                                                { new Guid("{33239EB4-D2B8-46F5-98AB-47B3D0922E2A}"), "Railways" },
                                                                { new Guid("{359C73E8-06BE-4FB2-ABCB-EC942F7761D0}"), "Airport Boundaries" },
                                                                { new Guid("{560FA8E6-723D-407D-B730-AE08039102A5}"), "Roads" },
                                                                { new Guid("{54B91ED8-BC02-41B7-8C3B-2B8449FF85EC}"), "Freeways Traffic Roads" },
                                                                { new Guid("{714BF912-F9DF-467E-80AE-28EB27374DBD}"), "Streams" },
                                                                { new Guid("{91CB4A9B-9398-48E6-81DA-70AEA3295914}"), "Parks" },
                                                                { new Guid("{956A42AD-EC8A-41BE-B7CB-C68B5FF1727E}"), "Hydro Polygons" },
                                                                { new Guid("{AC39CDCB-DB78-4628-9A7C-051DA7AC864A}"), "Exclusions" },
                                                                { new Guid("{C7ACE4AE-871D-4938-8BDC-BB29C4BBF4E3}"), "Utilities" },
                                                                { new Guid("{EA0C44F7-01DE-4D10-97EB-FB5510EB7B72}"), "GPS Hydro Polygons" },
                                                                { new Guid("{CEB07D86-3605-44BE-B48A-97F8D01B74DE}"), "Hydro Polygons Slope" },
                                                                { new Guid("{1B6A15BB-05FB-4401-A8D1-BB520E84904C}"), "Texture" },
                                                                { new Guid("{6C0C6528-5CF1-483A-A586-2C905CF2757E}"), "Airport_Backgrounds_ExcludeAutoGen" },
                                                                { new Guid("{47D48287-3ADE-4FC5-8BEC-B6B36901E612}"), "Airport_Backgrounds_Flatten" },
                                                                { new Guid("{18580A63-FC8F-4A02-A622-8A1E073E627B}"), "Airport_Backgrounds_Flatten_ExcludeAutoGen" },
                                                                { new Guid("{5A7F944C-3D79-4E0C-82F5-04844E5DC653}"), "Airport_Backgrounds_Flatten_MaskClassMap" },
                                                                { new Guid("{46BFB3BD-CE68-418E-8112-FEBA17428ACE}"), "Airport_Backgrounds_Flatten_MaskClassMap_ExcludeAutoGen" },
                                                                { new Guid("{1F2BAAB1-4132-416E-8F6F-28ABE79CD60B}"), "Airport_Backgrounds_MaskClassMap" },
                                                                { new Guid("{594E70C8-06A5-4E3F-BE6E-4DBF50B49D11}"), "Airport_Backgrounds_MaskClassMap_ExcludeAutoGen" },
                                                                { new Guid("{BF269D30-41F8-421D-903A-25D3DC00C36E}"), "Hydro_Polygons_Default_Non_Perennial" },
                                                                { new Guid("{CB2D5672-CCBC-429B-BA43-2EA24E37EF4C}"), "Hydro_Polygons_Default_Perennial" },
                                                                { new Guid("{9368FC11-F23A-4074-85F8-1631CB80176D}"), "Hydro_Polygons_Generic_Bay_Harbor_Non_Perennial" },
                                                                { new Guid("{8F1CD843-CAB1-434A-9E78-A6A1DAD4ED2E}"), "Hydro_Polygons_Generic_Bay_Harbor_Perennial" },
                                                                { new Guid("{0A68A5E7-5B53-4E99-9EA6-B44F2E9DACE2}"), "Hydro_Polygons_Generic_Canal_Channel_Non_Perennial" },
                                                                { new Guid("{C4E055AB-0855-4D5C-8FB9-3318E1C8AB8A}"), "Hydro_Polygons_Generic_Canal_Channel_Perennial" },
                                                                { new Guid("{BFC2433E-B830-4D21-8139-E1D12EC9F762}"), "Hydro_Polygons_Generic_Lake_Non_Perennial" },
                                                                { new Guid("{BCD5C182-9C8B-4C57-97BD-272CF492CBFF}"), "Hydro_Polygons_Generic_Lake_Perennial" },
                                                                { new Guid("{941C254F-C506-470D-88CA-DD1B64C6DFDE}"), "Hydro_Polygons_Generic_Ocean_Non_Perennial" },
                                                                { new Guid("{2D103429-89EB-4CB3-A61E-E188E79C77E7}"), "Hydro_Polygons_Generic_Ocean_Perennial" },
                                                                { new Guid("{C535E4B6-58CE-41BC-8821-D0B5E7EBD957}"), "Hydro_Polygons_Generic_River_Non_Perennial" },
                                                                { new Guid("{E5DD8B66-8E86-4E7E-BE58-6E94A91C8FF0}"), "Hydro_Polygons_Generic_River_Perennial" },
                                                                { new Guid("{5A9F6657-1FEF-414D-8853-305512132BB2}"), "LandClassPoly_Airfield1" },
                                                                { new Guid("{3710DF54-EDBC-41D2-A73D-8CBFCDCE446E}"), "LandClassPoly_Airfield2" },
                                                                { new Guid("{4F235415-C4D0-413C-8F4D-0F685CF512E8}"), "LandClassPoly_Arid" },
                                                                { new Guid("{2CDC4055-6D96-4EBD-AAFB-867799BA1D2E}"), "LandClassPoly_Bare_Desert" },
                                                                { new Guid("{3A0F47BE-373A-4099-A0D1-4AA5DEC68BE6}"), "LandClassPoly_Barren_Tundra" },
                                                                { new Guid("{77D34771-A7D3-4D88-9C35-63DB7FDDB269}"), "LandClassPoly_Black_Sand_Beach" },
                                                                { new Guid("{473A0B1E-7978-448F-B9A8-B2F3B37C340E}"), "LandClassPoly_Broadleaf_Crops" },
                                                                { new Guid("{5CC8F288-39C9-4DC0-9C3F-16CE1B6FB446}"), "LandClassPoly_Cement" },
                                                                { new Guid("{B0575BC1-537A-43C5-9A30-53A09D0AE6B5}"), "LandClassPoly_City_Park" },
                                                                { new Guid("{49873864-A313-4AF5-89DF-27436838E17F}"), "LandClassPoly_Cold_Grassland" },
                                                                { new Guid("{42FF2F57-7A2F-4C6A-AE93-14909C7FDC4F}"), "LandClassPoly_Conifer_Boreal_Forest" },
                                                                { new Guid("{BAF3DCFF-6F4E-46A9-8072-7FD358B22D0B}"), "LandClassPoly_Conifer_Forest" },
                                                                { new Guid("{E82F237E-F774-4213-8A79-609F44220B4D}"), "LandClassPoly_Coniferous_Forest" },
                                                                { new Guid("{B8CD1CAA-51C2-4296-A74F-ADBA3B66D6E8}"), "LandClassPoly_Cool_Broadleaf_Forest" },
                                                                { new Guid("{E6DD4DEB-C612-46C6-9AEA-1AE33A7D42A6}"), "LandClassPoly_Cool_Conifer_Forest" },
                                                                { new Guid("{BA1B8728-4395-45AF-8C1E-544F3950DADD}"), "LandClassPoly_Cool_Crops_And_Towns" },
                                                                { new Guid("{8F86D5E5-C434-49A4-BA86-B6B59E3BA9D2}"), "LandClassPoly_Cool_Fields_And_Woods" },
                                                                { new Guid("{378C1E0B-194A-4C44-9A9F-A0C862F03CA8}"), "LandClassPoly_Cool_Forest_And_Field" },
                                                                { new Guid("{D2D44C97-B086-45D8-BD92-29469668E790}"), "LandClassPoly_Cool_Grasses_And_Shrubs" },
                                                                { new Guid("{A3456499-30AD-42E6-ADBF-7E8F9248DB54}"), "LandClassPoly_Cool_Irrigated_Cropland" },
                                                                { new Guid("{E1E81FDD-BA15-4562-84E9-AE2FAEEB90FB}"), "LandClassPoly_Cool_Mixed_Forest" },
                                                                { new Guid("{63C06A4C-46FF-4AEA-91D1-F77A973E5879}"), "LandClassPoly_Cool_Rain_Forest" },
                                                                { new Guid("{66E05A80-86E5-4626-938F-28A097311F96}"), "LandClassPoly_Cool_Southern_Hemisphere_Mixed_Forests" },
                                                                { new Guid("{155D206A-E5DD-40BF-8226-5F78E88F599C}"), "LandClassPoly_Coral" },
                                                                { new Guid("{25434E91-3FDD-44C2-9903-BFD0403E8EA8}"), "LandClassPoly_Corn_And_Beans_Cropland" },
                                                                { new Guid("{FBF3340E-6235-4AA9-989B-7E23FFC0B988}"), "LandClassPoly_Crop_And_Water_Mixtures" },
                                                                { new Guid("{B087ED7A-B63C-4322-91A1-A9CE6C7C3F92}"), "LandClassPoly_Crops_And_Town" },
                                                                { new Guid("{FEF1C2AF-F09C-463E-9CD0-CAAB09DE942C}"), "LandClassPoly_Crops_Grass_Shrubs" },
                                                                { new Guid("{E69AAA57-721D-42FB-B338-F612BDD7E0E5}"), "LandClassPoly_Deciduous_And_Mixed_Boreal_Forest" },
                                                                { new Guid("{547B83BA-D142-41A8-B2C9-4F1A4FE97B7E}"), "LandClassPoly_Deciduous_Broadleaf_Forest" },
                                                                { new Guid("{91242E92-CE00-47CB-81B6-EA8B70259C7A}"), "LandClassPoly_Deciduous_Conifer_Forest" },
                                                                { new Guid("{8DDE4B9D-9EFB-435F-AD4A-BAC375E01D54}"), "LandClassPoly_Deciduous_Tree_Crop" },
                                                                { new Guid("{C233F3BF-E7D5-489C-AD9E-CDEE4D6BDD17}"), "LandClassPoly_Desert_Rock" },
                                                                { new Guid("{D57B57D1-B181-4571-8F2A-D9815778D043}"), "LandClassPoly_Dirt" },
                                                                { new Guid("{C5693B2C-41B0-434B-87A6-F4AE1815FE11}"), "LandClassPoly_Dry_Crop_And_Town" },
                                                                { new Guid("{F9F22A53-D98D-49AA-8A4F-7F02FA058455}"), "LandClassPoly_Dry_Evergreen_Woods" },
                                                                { new Guid("{538C6809-3470-40D9-A688-5CF98C2F158E}"), "LandClassPoly_Dry_Grass_And_Dirt_Skirting" },
                                                                { new Guid("{F587CF3A-DB8E-41AA-9F75-0FEB3D72C020}"), "LandClassPoly_Dry_Tropical_Woods" },
                                                                { new Guid("{65C30B4C-C922-4696-94C7-2ABC27B5C702}"), "LandClassPoly_Dry_Woody_Scrub" },
                                                                { new Guid("{19B07FF8-F609-4F7F-9CCC-FB9E9CAEF457}"), "LandClassPoly_Evergreen_Broadleaf_Forests" },
                                                                { new Guid("{54F6733B-9893-47E1-BD3F-CB11B13B7C07}"), "LandClassPoly_Evergreen_Forest_And_Fields" },
                                                                { new Guid("{023A56BE-D9C0-4106-A98A-47E90CD9576C}"), "LandClassPoly_Evergreen_Tree_Crop" },
                                                                { new Guid("{D63217C0-C1DA-4D9D-B883-6762978B716A}"), "LandClassPoly_Fields_And_Woody_Savanna" },
                                                                { new Guid("{D93E62FA-B8F9-4E7F-A162-CC48FB918A84}"), "LandClassPoly_Forest_And_Field" },
                                                                { new Guid("{26B86464-9F78-450B-A483-14D4F15A6B19}"), "LandClassPoly_Forest_Park" },
                                                                { new Guid("{E8F2DB39-F1BA-416C-881D-FAB17B320B9C}"), "LandClassPoly_Glacier_Ice" },
                                                                { new Guid("{9D27A527-7684-46D5-813D-342056FF3E2B}"), "LandClassPoly_Golf_Course" },
                                                                { new Guid("{56143049-B178-480A-9063-92EA8A5DB3C9}"), "LandClassPoly_Grass" },
                                                                { new Guid("{A46B2256-0A12-4A7C-9E1D-4F7451671B09}"), "LandClassPoly_Grass_And_Shrub_Skirting" },
                                                                { new Guid("{697631A4-0727-4B41-ADEF-976C282B0114}"), "LandClassPoly_Grass_Crops" },
                                                                { new Guid("{4FA20ECA-3D67-4657-A69E-ED828A7158E6}"), "LandClassPoly_Grass_Skirting_1" },
                                                                { new Guid("{DBBC7956-F0C7-4F76-9BD0-A53E7003D8C8}"), "LandClassPoly_Grass_Skirting_2" },
                                                                { new Guid("{658BF667-60FB-4DA3-B199-AAB5D5E297C6}"), "LandClassPoly_Heath_Scrub" },
                                                                { new Guid("{4E88CCC6-21D5-4696-972A-0E46361A620E}"), "LandClassPoly_Hot_And_Mild_Grasses_And_Shrubs" },
                                                                { new Guid("{167688AA-FA95-45BC-830A-8C26E03718FB}"), "LandClassPoly_Hot_Irrigated_Cropland" },
                                                                { new Guid("{E94CA5DE-C9AD-4C33-9EA9-8E36A8F248ED}"), "LandClassPoly_Ice" },
                                                                { new Guid("{8DF67363-E391-43B2-A073-F79413EB5529}"), "LandClassPoly_Irrigated_Grassland" },
                                                                { new Guid("{80D80987-A872-41D6-BE90-E666E6C896B9}"), "LandClassPoly_Large_City_Highrise" },
                                                                { new Guid("{3F2A96F5-62E1-4BA5-BADA-CD73C277152F}"), "LandClassPoly_Large_City_Suburban_Grid_Dry" },
                                                                { new Guid("{50ACCA1A-2A74-47D5-A996-D5AB01D82700}"), "LandClassPoly_Large_City_Suburban_Grid_Wet" },
                                                                { new Guid("{88882B3D-CF77-4323-8A09-EE5AAA4108E6}"), "LandClassPoly_Large_City_Suburban_Non_Grid_Dry" },
                                                                { new Guid("{64018E4D-C037-4CB4-B79F-7CFEDC4CDD7E}"), "LandClassPoly_Large_City_Suburban_Non_Grid_Wet" },
                                                                { new Guid("{5D475C10-A8B8-4CEC-BABF-2FFE8E9A0B41}"), "LandClassPoly_Large_City_Urban_Grid_Dry" },
                                                                { new Guid("{F35F0829-B7FA-421E-A4C4-BB791AE6B5DA}"), "LandClassPoly_Large_City_Urban_Grid_Wet" },
                                                                { new Guid("{9FC41ADC-2D3D-4919-83A4-B7C9175D7DB5}"), "LandClassPoly_Large_City_Urban_Non_Grid_Dry" },
                                                                { new Guid("{71C46EFF-2DE3-4F85-868D-19057ACD4B9E}"), "LandClassPoly_Large_City_Urban_Non_Grid_Wet" },
                                                                { new Guid("{E1E2BA4C-E569-4176-8B5E-C5AA8CAAA82D}"), "LandClassPoly_Lava" },
                                                                { new Guid("{95A38E8B-4DD1-4A89-A959-BF800A9D3AEC}"), "LandClassPoly_Low_Sparse_Grassland" },
                                                                { new Guid("{048BF9A5-3AA4-41F1-8469-BCC8295A6D16}"), "LandClassPoly_Mangrove" },
                                                                { new Guid("{C3A9218E-BC0F-4B9D-B8BE-E44BF2D6A83A}"), "LandClassPoly_Marsh_Wetland" },
                                                                { new Guid("{5707D1F9-4F32-45B7-AB9B-758559BAC10B}"), "LandClassPoly_Mediterranean_Scrub" },
                                                                { new Guid("{3C3EE8DE-4B2E-4D2B-B4AE-09F051841CB6}"), "LandClassPoly_Medium_City_Suburban_Grid_Dry" },
                                                                { new Guid("{81A6BAB3-EED0-4DC6-B4F4-F2C7B74837BF}"), "LandClassPoly_Medium_City_Suburban_Grid_Wet" },
                                                                { new Guid("{D60ABF77-F8CC-410A-94C5-ABBF393331C5}"), "LandClassPoly_Medium_City_Suburban_Non_Grid_Dry" },
                                                                { new Guid("{A81F973E-ABEF-4DF8-8DFB-F0A970281E82}"), "LandClassPoly_Medium_City_Suburban_Non_Grid_Wet" },
                                                                { new Guid("{EEFBC3EC-5FAB-490C-8DE2-EE611EFDEF5B}"), "LandClassPoly_Medium_City_Urban_Grid_Dry" },
                                                                { new Guid("{47E213B9-E44A-45DF-AAC7-DC5D3550EDFA}"), "LandClassPoly_Medium_City_Urban_Grid_Wet" },
                                                                { new Guid("{E492DD1A-4E13-4EE5-9995-1CF17AE7DCBC}"), "LandClassPoly_Medium_City_Urban_Non_Grid_Dry" },
                                                                { new Guid("{22BCF22E-7EF2-4999-8A24-6542128E39F4}"), "LandClassPoly_Medium_City_Urban_Non_Grid_Wet" },
                                                                { new Guid("{174D0E70-DDBA-414E-8CD0-A29F64DDFEA1}"), "LandClassPoly_Mire_Bog_Fen" },
                                                                { new Guid("{6CEA593E-64BC-4EB8-A6CA-806A03901115}"), "LandClassPoly_Mixed_Forest" },
                                                                { new Guid("{BF98B1CE-B15C-4A89-B8BB-1AB369414967}"), "LandClassPoly_Moist_Eucalyptus" },
                                                                { new Guid("{E543A13B-FFD5-4678-A6DF-E53B2817DDE4}"), "LandClassPoly_Montane_Tropical_Forests" },
                                                                { new Guid("{C68C3501-DD6C-44FE-8675-B6F0A4F17BD8}"), "LandClassPoly_Narrow_Conifers" },
                                                                { new Guid("{48A8AB1C-DE1E-45F0-8368-5512C50667EE}"), "LandClassPoly_Non_Mountain_Rock" },
                                                                { new Guid("{E9318E59-B536-47A0-B3C9-6C300B71B735}"), "LandClassPoly_Polar_And_Alpine_Desert" },
                                                                { new Guid("{EA2553F6-BA7C-42F0-A27F-9120CF172942}"), "LandClassPoly_Rain_Green_Tropical_Forest" },
                                                                { new Guid("{0F40A44E-F2B5-47AE-AE9B-70C7F9D50BA1}"), "LandClassPoly_Reef" },
                                                                { new Guid("{13455E58-1F4C-434E-B979-A78BB0087404}"), "LandClassPoly_Rice_Paddy_And_Field" },
                                                                { new Guid("{9B2AAA3A-19A8-418A-BF20-749DE70B7871}"), "LandClassPoly_Rock" },
                                                                { new Guid("{CDFD4C67-D717-4A3F-A2FE-400D1669D898}"), "LandClassPoly_Rock_Ice" },
                                                                { new Guid("{21C40BE4-46F5-499D-A0A1-CD4034F056E0}"), "LandClassPoly_Rock_Volcanic" },
                                                                { new Guid("{EE1F4200-3E15-4B42-8B77-1C1E55D55B63}"), "LandClassPoly_Sand_And_Desert_Skirting" },
                                                                { new Guid("{045BBB6F-7BFD-4E9D-8B90-4741C108BF2F}"), "LandClassPoly_Sand_Desert" },
                                                                { new Guid("{64C0BA85-EE2D-4F10-B899-352C3BC38371}"), "LandClassPoly_Savanna_Grass" },
                                                                { new Guid("{B03702AB-11A5-47D0-B886-196E0B2A792D}"), "LandClassPoly_Savanna_Woods" },
                                                                { new Guid("{EE0A97D3-4E49-4D39-A415-7E3B1E5491F4}"), "LandClassPoly_Seasonal_Tropical_Forest" },
                                                                { new Guid("{B1419FA6-1454-4D49-ACCE-0BDABA075DE0}"), "LandClassPoly_Semi_Desert" },
                                                                { new Guid("{36748F0B-17AF-49D5-9198-C997EA6C39BE}"), "LandClassPoly_Semi_Desert_Sage" },
                                                                { new Guid("{874B75D2-D61F-473F-B96F-757855B12A42}"), "LandClassPoly_Semi_Desert_Shrubs" },
                                                                { new Guid("{FCA31874-E377-478E-841C-8DD80B4EA785}"), "LandClassPoly_Shrub_Deciduous" },
                                                                { new Guid("{524287C2-0AE6-4BE2-8687-7B1FDCE8579D}"), "LandClassPoly_Shrub_Evergreen" },
                                                                { new Guid("{E523E4CE-F648-47B6-9609-D1ABA080D67A}"), "LandClassPoly_Small_City_Suburban_Grid_Dry" },
                                                                { new Guid("{2CDE32DE-AFC9-43E8-8A44-A0ED31AE8B1A}"), "LandClassPoly_Small_City_Suburban_Grid_Wet" },
                                                                { new Guid("{564BAFAC-C459-45A9-946C-3FD1E53F15EA}"), "LandClassPoly_Small_City_Suburban_Non_Grid_Dry" },
                                                                { new Guid("{DE89DEB0-C482-4605-BC84-56C76B712BFF}"), "LandClassPoly_Small_City_Suburban_Non_Grid_Wet" },
                                                                { new Guid("{251CA4DE-3752-4B88-A444-AF72FC65C5C9}"), "LandClassPoly_Small_Leaf_Mixed_Woods" },
                                                                { new Guid("{46F90CAD-ED80-4FF5-989A-7AB57EDB5600}"), "LandClassPoly_Southern_Deciduous_Broadleaf_Forest" },
                                                                { new Guid("{068C3FF0-8A01-4FE8-80E8-7E072A3553D8}"), "LandClassPoly_Southern_Hemisphere_Mixed_Forest" },
                                                                { new Guid("{9E5AF5A2-27B5-458E-A67D-083D59265C0F}"), "LandClassPoly_Succulent_And_Thorn_Scrub" },
                                                                { new Guid("{9BAFA768-1A39-40E7-A0FF-C8A89448695C}"), "LandClassPoly_Tall_Grasses_And_Shrubs" },
                                                                { new Guid("{74BABF2A-1C84-4932-8102-C446D69BB483}"), "LandClassPoly_Tan_Sand_Beach" },
                                                                { new Guid("{040A1DA1-028A-46F1-90BE-1D9C23C052B7}"), "LandClassPoly_Tropical_Degraded_Forest" },
                                                                { new Guid("{F1DD621C-0A61-4EEE-B3A8-4C81F748EEA2}"), "LandClassPoly_Tropical_Rainforest" },
                                                                { new Guid("{41BB12C5-2597-42BA-96EB-CB5582ECB656}"), "LandClassPoly_Upland_Tundra" },
                                                                { new Guid("{961AE723-3E1D-41D0-94E9-959C4E8A9D73}"), "LandClassPoly_White_Coral_Beach" },
                                                                { new Guid("{9FB005F1-AD97-42FA-80B3-CEAE4767FB3C}"), "LandClassPoly_Wooded_Tundra" },
                                                                { new Guid("{E4594BD4-4AC6-4396-A468-E73E8C2E179A}"), "LandClassPoly_Wooded_Wet_Swamp" },
                                                                { new Guid("{D24B8678-E101-4FBD-B8DD-EEA44CCDC27A}"), "LandClassPoly_Woody_Savanna" },
                                                                { new Guid("{DDE116BF-0E97-4EB6-A9EC-7EF93D9F2D0E}"), "Railroad" },
                                                                { new Guid("{02055F95-7075-463F-A3F9-BA9976869612}"), "Railroad_Bridges" },
                                                                { new Guid("{1C5E053A-EFFC-432A-BEB8-7D2CEDA22707}"), "Road_Bridges_Asphalt_1_Lane_Divided_Median" },
                                                                { new Guid("{584DDC2B-3CA4-4378-A71C-1D58C97795EF}"), "Road_Bridges_Asphalt_1_Lane_Undivided_Median" },
                                                                { new Guid("{89B16115-B7B7-4B2E-B8D9-F4693AC7F754}"), "Road_Bridges_Asphalt_10_Lanes_Divided_Median" },
                                                                { new Guid("{B012F953-34EC-4FEB-863C-F176AEA4863A}"), "Road_Bridges_Asphalt_10_Lanes_Undivided_Median" },
                                                                { new Guid("{691E2E51-61E4-4F9A-9866-8F2884C2EC44}"), "Road_Bridges_Asphalt_2_Lanes_Divided_Median" },
                                                                { new Guid("{FA9A2012-7966-4DDC-B88D-08605D530F12}"), "Road_Bridges_Asphalt_2_Lanes_Undivided_Median" },
                                                                { new Guid("{A8C21FB4-0B68-4782-BAF1-593DE6D50929}"), "Road_Bridges_Asphalt_4_Lanes_Divided_Median" },
                                                                { new Guid("{DFA4CC41-8436-4214-ADBF-64D37194C6EF}"), "Road_Bridges_Asphalt_4_Lanes_Undivided_Median" },
                                                                { new Guid("{D613E53E-43E0-4E87-80AB-4A0ED12FDB03}"), "Road_Bridges_Asphalt_6_Lanes_Divided_Median" },
                                                                { new Guid("{B14B483D-7A40-4BA4-8560-3EE51D468023}"), "Road_Bridges_Asphalt_6_Lanes_Undivided_Median" },
                                                                { new Guid("{DF97ACC4-66C7-4C91-A920-9CBDF0BB4D49}"), "Road_Bridges_Asphalt_8_Lanes_Divided_Median" },
                                                                { new Guid("{E6F36B33-67D4-46BC-B7F7-E1846C960BF7}"), "Road_Bridges_Asphalt_8_Lanes_Undivided_Median" },
                                                                { new Guid("{CE689D4E-FD2D-43BB-A5C4-5F7C316A757E}"), "Road_Bridges_Concrete_1_Lane_Divided_Median" },
                                                                { new Guid("{66EF71F3-F6C4-44B8-943D-3B48E04A2320}"), "Road_Bridges_Concrete_1_Lane_Undivided_Median" },
                                                                { new Guid("{FB8BD8EC-55F8-4C52-B9D4-8AE2563BD282}"), "Road_Bridges_Concrete_10_Lanes_Divided_Median" },
                                                                { new Guid("{74B0460F-AAB3-4B52-BCDC-3F620C479ACC}"), "Road_Bridges_Concrete_10_Lanes_Undivided_Median" },
                                                                { new Guid("{DB8C67EA-61F1-4A49-A8AF-EACF7D7886DC}"), "Road_Bridges_Concrete_2_Lanes_Divided_Median" },
                                                                { new Guid("{744DE930-EE50-4A20-B883-533EC7621011}"), "Road_Bridges_Concrete_2_Lanes_Undivided_Median" },
                                                                { new Guid("{B4DF746F-EACF-4C9C-B46F-695171358669}"), "Road_Bridges_Concrete_4_Lanes_Divided_Median" },
                                                                { new Guid("{F513C826-2D02-4919-AD65-C9E0A1FE468E}"), "Road_Bridges_Concrete_4_Lanes_Undivided_Median" },
                                                                { new Guid("{454455C7-4BC2-4292-AA32-3047B2582BCC}"), "Road_Bridges_Concrete_6_Lanes_Divided_Median" },
                                                                { new Guid("{60E82018-85B7-4084-A427-57CC5733A1F7}"), "Road_Bridges_Concrete_6_Lanes_Undivided_Median" },
                                                                { new Guid("{F764658D-F269-45E2-89C3-EAB23354DB48}"), "Road_Bridges_Concrete_8_Lanes_Divided_Median" },
                                                                { new Guid("{64179BD1-3D47-4557-80A1-B0D0A2A0D6FF}"), "Road_Bridges_Concrete_8_Lanes_Undivided_Median" },
                                                                { new Guid("{FA5061E4-AE85-48E9-A0D0-8510C6393C81}"), "Road_Bridges_Dirt_1_Lane_Divided_Median" },
                                                                { new Guid("{C7DC7DCE-B73D-4D55-A04B-A4F706836EA7}"), "Road_Bridges_Dirt_1_Lane_Undivided_Median" },
                                                                { new Guid("{50AD6C30-1808-43E1-9FC6-CF76A0D4D9C0}"), "Road_Bridges_Dirt_10_Lanes_Divided_Median" },
                                                                { new Guid("{E7207CCC-5A9A-46D8-9253-F759E6F7DF39}"), "Road_Bridges_Dirt_10_Lanes_Undivided_Median" },
                                                                { new Guid("{5B7C810A-A362-4B66-B43F-AEA80442BEAA}"), "Road_Bridges_Dirt_2_Lanes_Divided_Median" },
                                                                { new Guid("{C075F1F8-84BE-4D46-9EAB-EB05E8DE0CA9}"), "Road_Bridges_Dirt_2_Lanes_Undivided_Median" },
                                                                { new Guid("{7522C9B1-033C-42DC-BE40-9742C14A0D03}"), "Road_Bridges_Dirt_4_Lanes_Divided_Median" },
                                                                { new Guid("{7A6A5C34-A08A-4628-AFC3-DC4AEBEBAA56}"), "Road_Bridges_Dirt_4_Lanes_Undivided_Median" },
                                                                { new Guid("{DD3766B6-A725-4CF8-9713-D23DDD5484D4}"), "Road_Bridges_Dirt_6_Lanes_Divided_Median" },
                                                                { new Guid("{635F696E-E093-4B59-8CDC-EF0CF25B8F70}"), "Road_Bridges_Dirt_6_Lanes_Undivided_Median" },
                                                                { new Guid("{D75334AA-A567-4AB2-9F9C-545E23A84B92}"), "Road_Bridges_Dirt_8_Lanes_Divided_Median" },
                                                                { new Guid("{5D1C21C4-2A8A-447B-9B82-C898D51171ED}"), "Road_Bridges_Dirt_8_Lanes_Undivided_Median" },
                                                                { new Guid("{61A3BABE-DC75-4C6F-922C-3D0CD3AD406D}"), "Road_Bridges_Gravel_1_Lane_Divided_Median" },
                                                                { new Guid("{A65DFFD1-FEC1-400D-B8F7-442577966D54}"), "Road_Bridges_Gravel_1_Lane_Undivided_Median" },
                                                                { new Guid("{7ED67147-A2A6-4D96-876C-D83D301D9CD9}"), "Road_Bridges_Gravel_10_Lanes_Divided_Median" },
                                                                { new Guid("{A8026621-8DAB-4402-8527-8F09C0C06D04}"), "Road_Bridges_Gravel_10_Lanes_Undivided_Median" },
                                                                { new Guid("{DA79F479-011F-426B-8944-84C89F4732B0}"), "Road_Bridges_Gravel_2_Lanes_Divided_Median" },
                                                                { new Guid("{49ECC6DC-C4FB-43C4-AA88-8F50BE3629CD}"), "Road_Bridges_Gravel_2_Lanes_Undivided_Median" },
                                                                { new Guid("{7E3F1258-ABBC-4E4B-8564-5A509651C0AC}"), "Road_Bridges_Gravel_4_Lanes_Divided_Median" },
                                                                { new Guid("{1724C5A8-A8DC-4E2C-AC6C-C089E30A8BBC}"), "Road_Bridges_Gravel_4_Lanes_Undivided_Median" },
                                                                { new Guid("{8C951EFD-AC08-4411-8D44-4DA0E7B64927}"), "Road_Bridges_Gravel_6_Lanes_Divided_Median" },
                                                                { new Guid("{EDCD2062-7912-41CC-929C-8A876AFD77E9}"), "Road_Bridges_Gravel_6_Lanes_Undivided_Median" },
                                                                { new Guid("{93E97E98-D4B2-437A-9E9A-BF6702DA7295}"), "Road_Bridges_Gravel_8_Lanes_Divided_Median" },
                                                                { new Guid("{9D702D69-6AFE-425D-88AB-8F251FD20F65}"), "Road_Bridges_Gravel_8_Lanes_Undivided_Median" },
                                                                { new Guid("{ED5528D5-B6B4-4D59-A49F-02D6BCCD0D4C}"), "Roads_Asphalt_1_Lane_Divided_Median" },
                                                                { new Guid("{07A8C850-2321-4E9A-BAFD-201D0A1DD7DA}"), "Roads_Asphalt_1_Lane_Undivided_Median" },
                                                                { new Guid("{954945D7-667E-47BD-B7E4-DCBB7B7EE1BC}"), "Roads_Asphalt_10_Lanes_Divided_Median" },
                                                                { new Guid("{8BC38D28-C455-47B3-873F-A765E17AEB9B}"), "Roads_Asphalt_10_Lanes_Undivided_Median" },
                                                                { new Guid("{698E20FC-1C69-4876-AF34-A6E9F531CCA5}"), "Roads_Asphalt_2_Lanes_Divided_Median" },
                                                                { new Guid("{325DD470-B342-4D15-AC54-F67ED9F5914F}"), "Roads_Asphalt_2_Lanes_Undivided_Median" },
                                                                { new Guid("{E77770C9-77C2-4493-BCEC-FABDD8464AAB}"), "Roads_Asphalt_4_Lanes_Divided_Median" },
                                                                { new Guid("{D02AB504-E8C1-41AB-BF7D-B8C33B21DFA9}"), "Roads_Asphalt_4_Lanes_Undivided_Median" },
                                                                { new Guid("{56197DB8-EB2C-414F-9536-701DC3809D05}"), "Roads_Asphalt_6_Lanes_Divided_Median" },
                                                                { new Guid("{8FD4891E-F835-4E34-A962-C6CD04CDE9F1}"), "Roads_Asphalt_6_Lanes_Undivided_Median" },
                                                                { new Guid("{59C08A14-0761-47AA-86D2-A66E3F34A98B}"), "Roads_Asphalt_8_Lanes_Divided_Median" },
                                                                { new Guid("{9F2A2F6E-7672-4CB6-9258-56CE3CEBD35A}"), "Roads_Asphalt_8_Lanes_Undivided_Median" },
                                                                { new Guid("{D77FF8C9-0242-4254-9165-6B1E392274F1}"), "Roads_Concrete_1_Lane_Divided_Median" },
                                                                { new Guid("{C288FEA7-B981-44EF-9C3D-EEEFE5A069A6}"), "Roads_Concrete_1_Lane_Undivided_Median" },
                                                                { new Guid("{DB58185D-68C0-4D04-9316-0C5E573042F9}"), "Roads_Concrete_10_Lanes_Divided_Median" },
                                                                { new Guid("{69BBD159-E33C-4D53-A8F9-E0060F983334}"), "Roads_Concrete_10_Lanes_Undivided_Median" },
                                                                { new Guid("{45E8A320-C85B-4FE7-BDB6-29C331C48AA8}"), "Roads_Concrete_2_Lanes_Divided_Median" },
                                                                { new Guid("{895AC7D0-C9B9-45D7-8250-F78807E394E8}"), "Roads_Concrete_2_Lanes_Undivided_Median" },
                                                                { new Guid("{026EBE67-A0DD-454E-9AD3-26BB52AEDA91}"), "Roads_Concrete_4_Lanes_Divided_Median" },
                                                                { new Guid("{F972B800-9F74-47A7-86F6-A5C389D90799}"), "Roads_Concrete_4_Lanes_Undivided_Median" },
                                                                { new Guid("{473EE5CF-29DB-4DC1-B120-B53613A7BA06}"), "Roads_Concrete_6_Lanes_Divided_Median" },
                                                                { new Guid("{D6596F9A-A534-4E9A-B4D4-43AFB3158B5D}"), "Roads_Concrete_6_Lanes_Undivided_Median" },
                                                                { new Guid("{26DAF899-1145-4BFD-A25E-9C45F5C0F0E2}"), "Roads_Concrete_8_Lanes_Divided_Median" },
                                                                { new Guid("{D1406A24-1B7F-458B-AE1F-CAB1054D2D81}"), "Roads_Concrete_8_Lanes_Undivided_Median" },
                                                                { new Guid("{BFDEFB10-DBAC-4D68-A90D-D961787B2204}"), "Roads_Dirt_1_Lane_Divided_Median" },
                                                                { new Guid("{B7A645EA-CD95-48CC-82B9-C2C3ACAE74BD}"), "Roads_Dirt_1_Lane_Undivided_Median" },
                                                                { new Guid("{54B44A8D-C22A-45D0-AC1E-620E4E376792}"), "Roads_Dirt_10_Lanes_Divided_Median" },
                                                                { new Guid("{33503732-DF73-414F-A7C2-5CE20F147CD3}"), "Roads_Dirt_10_Lanes_Undivided_Median" },
                                                                { new Guid("{4B217466-1F08-4FD5-B420-609F00F5C799}"), "Roads_Dirt_2_Lanes_Divided_Median" },
                                                                { new Guid("{C63D5DA7-D06E-4DB1-BBFF-DE899772C7EE}"), "Roads_Dirt_2_Lanes_Undivided_Median" },
                                                                { new Guid("{2461055C-5393-44C6-9F50-9BC1C4B0C154}"), "Roads_Dirt_4_Lanes_Divided_Median" },
                                                                { new Guid("{F8A7F096-D25F-4FF8-A37A-FE158ED685E2}"), "Roads_Dirt_4_Lanes_Undivided_Median" },
                                                                { new Guid("{AAE75809-A971-4CF0-AC16-E4754510EA47}"), "Roads_Dirt_6_Lanes_Divided_Median" },
                                                                { new Guid("{F7567C01-1221-4165-8129-E8F7EA53B07B}"), "Roads_Dirt_6_Lanes_Undivided_Median" },
                                                                { new Guid("{5A4F3E89-4057-4F3F-919E-EC41AF0EB00D}"), "Roads_Dirt_8_Lanes_Divided_Median" },
                                                                { new Guid("{FF701B43-61C9-4B00-AADB-B18726208C0D}"), "Roads_Dirt_8_Lanes_Undivided_Median" },
                                                                { new Guid("{CFB6F994-C6BB-4647-98A5-5CB9A00C8864}"), "Roads_Gravel_1_Lane_Divided_Median" },
                                                                { new Guid("{66FC74E3-5051-448E-9397-5DEE2DA6311D}"), "Roads_Gravel_1_Lane_Undivided_Median" },
                                                                { new Guid("{68597F59-5EF5-4D60-976A-0074C7D35503}"), "Roads_Gravel_10_Lanes_Divided_Median" },
                                                                { new Guid("{6C8E0CC4-7D37-4927-B230-E50A42E337A5}"), "Roads_Gravel_10_Lanes_Undivided_Median" },
                                                                { new Guid("{39ED7845-29EB-4C21-95C2-544B0C6E90D8}"), "Roads_Gravel_2_Lanes_Divided_Median" },
                                                                { new Guid("{DDDF9B52-E791-4020-8E69-CC751D5B1F48}"), "Roads_Gravel_2_Lanes_Undivided_Median" },
                                                                { new Guid("{18CDE698-6E29-4B13-B8A0-064BBAD95813}"), "Roads_Gravel_4_Lanes_Divided_Median" },
                                                                { new Guid("{6D0798EB-2896-450F-820D-0E9B61D43EAB}"), "Roads_Gravel_4_Lanes_Undivided_Median" },
                                                                { new Guid("{A6B0AF95-F425-4427-8B13-D38603FBC10D}"), "Roads_Gravel_6_Lanes_Divided_Median" },
                                                                { new Guid("{9EB21291-9D73-4E1A-92EC-D0987B1520C1}"), "Roads_Gravel_6_Lanes_Undivided_Median" },
                                                                { new Guid("{5F59341B-21E7-4E8F-9B41-55A68714DE00}"), "Roads_Gravel_8_Lanes_Divided_Median" },
                                                                { new Guid("{C19D470D-CAD3-4A2B-9DEA-2CC9AC7AA9DD}"), "Roads_Gravel_8_Lanes_Undivided_Median" },
                                                                { new Guid("{6BE0F0F1-C807-4C6F-81CB-B5D565C69375}"), "Shorelines_Default" },
                                                                { new Guid("{5A2FA49F-0C06-4F9E-B9DF-DE9A3FEE1FE9}"), "Shorelines_Default_Non_Perennial" },
                                                                { new Guid("{D2E16D2B-692A-4BFC-8383-B1A1A815A3E8}"), "Shorelines_Generic_Bay_Harbor" },
                                                                { new Guid("{E7BB1216-599D-41F7-8183-1496B8DE18D0}"), "Shorelines_Generic_Bay_Harbor_Non_Perennial" },
                                                                { new Guid("{ACC45E7F-A47A-44D6-ADA6-59C9271BDB71}"), "Shorelines_Generic_Canal_Channel" },
                                                                { new Guid("{8F1F4156-6280-4C00-B48E-83528DC35C01}"), "Shorelines_Generic_Canal_Channel_Non_Perennial" },
                                                                { new Guid("{7B3229D8-18ED-4F4D-AE22-12660862ABA1}"), "Shorelines_Generic_Lake" },
                                                                { new Guid("{27336EE7-364F-4221-9DA8-804784E3CB75}"), "Shorelines_Generic_Lake_Non_Perennial" },
                                                                { new Guid("{68900A2A-6679-4580-88EA-8BFED4DAC361}"), "Shorelines_Generic_Ocean" },
                                                                { new Guid("{B42CEE74-803E-4C5E-A0E8-0C4FC157C3FB}"), "Shorelines_Generic_Ocean_Non_Perennial" },
                                                                { new Guid("{FDA34C77-39FD-4507-B128-F4F55FEC60DC}"), "Shorelines_Generic_River" },
                                                                { new Guid("{1737844C-9935-4BCB-B945-5FEEA579BEED}"), "Shorelines_Generic_River_Non_Perennial" },
                                                                { new Guid("{2D3FC985-A72B-473D-B23B-D78E72E63B53}"), "Stream_Lines_Perennial" },
                                                                { new Guid("{C942AADB-C351-4088-925E-A732C2093B63}"), "Utility_1" },
                                                                { new Guid("{D745C22C-FF72-4C45-9D27-809306214B7C}"), "Utility_2" }
                                                            };
    }
}
