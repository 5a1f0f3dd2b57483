using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using Nuke.Common.IO;
using Serilog;
using BRILEVIO.Scenery.Scenery.BglReader;
using BRILEVIO.Scenery.Scenery.BglReader.Records;
using BRILEVIO.Utilities;
using Runway = Acars.Models.SimObjects.Runway;

namespace BRILEVIO.Scenery.Sources;

public class MsFs2024SceneryReader : MsFsSceneryReader
{
    protected SimType SimType = SimType.MsFs2024;

    public ConcurrentDictionary<string, Airport> MsFsAirports { get; set; } = [];
    public LocalizedStrings LocalizedStrings { get; set; } = new();

    public List<string> InstallPaths { get; set; } = [];

    // ReSharper disable once StringLiteralTypo
    public List<string> ContentBasePaths { get; } = ["MSFSLayout", "Scenery80", "AC3DTo80"];

    private Dictionary<string, AirportDelete> AddonAirports { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public int MinimumRunwaySize { get; set; } = 2000;

    public AbsolutePath UserCfgPath { get; set; } = null!;

    public AbsolutePath PackagesPath { get; set; } = null!;

    public List<AbsolutePath> ContentPaths { get; set; } = null!;

    public AbsolutePath CommunityFolderPath { get; set; } = null!;

    public override AbsolutePath LVarModulePath => CommunityFolderPath / "fsuipc-lvar-module";

    [MemberNotNull(nameof(CommunityFolderPath), nameof(PackagesPath), nameof(UserCfgPath))]
    public void ConfigurePaths()
    {
        UserCfgPath = FindUserOptPath();
        Log.Information($"Found UserOpt file in {UserCfgPath}");
        PackagesPath = (AbsolutePath)FindPackagesPath(UserCfgPath);
        CommunityFolderPath = PackagesPath / "Community";
    }

    private AbsolutePath FindUserOptPath()
    {
        foreach (var installPath in InstallPaths.Distinct())
        {
            Log.Information("Checking {Path} for MSFS config", installPath);

            var userProfileFolder = (AbsolutePath)installPath;
            if (!userProfileFolder.DirectoryExists())
            {
                Log.Warning("Directory {Path} doesn't exist, skipping", installPath);

                continue;
            }

            var optPath = userProfileFolder / "UserCfg.opt";
            if (optPath.FileExists())
            {
                return optPath;
            }

            Log.Warning("File {Path} doesn't exist, skipping", optPath);
        }

        return (AbsolutePath)"";
    }

    private static string FindPackagesPath(AbsolutePath userOptPath)
    {
        using var stream = File.Open(userOptPath, FileMode.Open, FileAccess.ReadWrite);
        using var reader = new StreamReader(stream);

        if (reader == null)
        {
            throw new IOException("Could not read UserOpt.cfg");
        }

        while (true)
        {
            var line = reader.ReadLine();
            if (line == null)
            {
                break;
            }

            if (!line.StartsWith("InstalledPackagesPath", StringComparison.CurrentCultureIgnoreCase))
            {
                continue;
            }

            var path = (AbsolutePath)line.Replace("InstalledPackagesPath ", "").Replace("\"", "");
            Log.Information($"Found packages path in: {path}");

            return path;
        }

        return "";
    }

    private bool IsExcluded(string dirName)
    {
        return false;
    }

    protected override IEnumerable<Airport> ReadScenery()
    {
        return [];
    }
}
