/*
 * Opens a BGL file through one shared BinaryReader and reads it in a fixed order: the header, then
 * one section record for each section the header counts, then, unless DelayRead is set, each
 * section's subsection entries and their records. The header and sections keep a reference to this
 * object and read from FileReader wherever the stream currently stands. That is why the header
 * must come first and the section records must follow it with no other read in between. Nodes
 * lists the header and the sections in read order, while Sections holds only the sections.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace BRILEVIO.Scenery.Scenery.BglReader;

public class BglFile : IDisposable
{
    public enum BglVersionSpecifier
    {
        UNKNOWN,
        FSX,
        FS2020,
        P3D
    }

    public BglFile()
    {
    }

    /// <summary>
    /// If the file does not exist, FilePath stays null, and a later Open throws
    /// ArgumentNullException.
    /// </summary>
    public BglFile(string filePath) : this()
    {
        if (!File.Exists(filePath))
        {
            return;
        }

        FilePath = new FileInfo(filePath).FullName;
    }


    public List<BglSection> Sections { get; set; } = [];
    public List<BglNode> Nodes { get; set; } = [];

    public string FilePath { get; set; }
    public BglHeader Header { get; set; }
    public BinaryReader FileReader { get; set; }
    public BglVersionSpecifier BglVersion { get; set; }
    public bool DelayRead { get; set; }

    public void Dispose()
    {
        if (FileReader != null)
        {
            FileReader.BaseStream.Flush();
            FileReader.Dispose();
            FileReader = null;
        }

        FilePath = null;

        foreach (var section in Sections)
        {
            section.Dispose();
        }
    }

    public void Open()
    {
        if (string.IsNullOrEmpty(FilePath))
        {
            throw new ArgumentNullException("File not specified");
        }

        if (!File.Exists(FilePath))
        {
            throw new FileNotFoundException();
        }

        // Reopening releases the previous reader first so only one handle to the file stays open, and drops the
        // header and sections read before, so they are not read twice.
        if (FileReader != null)
        {
            FileReader.Dispose();
            FileReader = null;
        }

        Nodes.Clear();
        Sections.Clear();

        FileReader = new BinaryReader(File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

        Header = new BglHeader(this);
        Nodes.Add(Header);
        Header.Read();

        // Each BglSection.Read starts at the current stream position, so the section records are
        // read back to back right after the header.
        for (var i = 0; i < Header.NbSections; i++)
        {
            var section = new BglSection(this);
            section.Read();
            Nodes.Add(section);
            Sections.Add(section);
        }

        // With DelayRead, only the header and section records are loaded; the caller must call
        // ReadSectionQmids and the record reads itself.
        if (DelayRead)
        {
            return;
        }

        foreach (var section in Sections)
        {
            // ReadSectionQmids seeks to the section's own first subsection offset, so this loop
            // does not depend on where the previous section left the stream.
            section.ReadSectionQmids();

            foreach (var sectionQmid in section.ChildNodes)
            {
                ((SectionQmid)sectionQmid).ReadRecords(FileReader);
            }
        }
    }
}
