/*
 * Runs the program's Main through reflection with one or two MSI paths, then checks the text files
 * it leaves in a new temporary folder. Each test goes through Run, which points TMPDIR at that
 * folder. The tests check the install and repair command lines in order and, with logging on, the
 * contents of the log.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// Expected command for the first path; Repair is the expected command for the second.
    /// </summary>
    const string Install = "/i \"/data/3DS 2026x/Setup.msi\" ADDLOCAL=_3DEXPERIENCE_Marketplace REBOOT=ReallySuppress /q";
    const string Repair = "/fa \"/data/Product.msi\" REBOOT=ReallySuppress /q";
    static readonly string[] Both = { "/data/3DS 2026x/Setup.msi", "/data/Product.msi" };

    // Runs Main with TMPDIR at a new folder and EnableLogging set; returns that folder.
    static string Run(bool logging, string[] args)
    {
        // The trailing slash lets file names be appended directly, as in temp + "msiexec.calls".
        string temp = Directory.CreateTempSubdirectory().FullName + "/";
        Environment.SetEnvironmentVariable("TMPDIR", temp);
        Type program = Type.GetType("Fix3DEXPERIENCEMarketPlace2026xGA.Program, MarketPlace");
        program.GetField("EnableLogging", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, logging);
        program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        return temp;
    }

    [Fact]
    public void InstallThenRepair()
    {
        string temp = Run(false, Both);
        // The calls file holds the commands without quotes, and with logging off no /l*v option
        // appears.
        Assert.Equal((Install + "\n" + Repair + "\n").Replace("\"", ""), File.ReadAllText(temp + "msiexec.calls"));
    }

    [Fact]
    public void WrongArgumentCount()
    {
        string temp = Run(true, new[] { "/data/Product.msi" });
        // With one argument, the log holds only this line and no msiexec.calls file is written.
        Assert.Equal("Incorrect number of parameters 1\n", File.ReadAllText(temp + "fixbroken2026xGA.log"));
        Assert.False(File.Exists(temp + "msiexec.calls"));
    }

    [Fact]
    public void Logging()
    {
        string temp = Run(true, Both);
        // With logging on, each command gains a /l*v option naming its own log in the temp folder,
        // and its exit code follows it.
        Assert.Equal("Sleeping\n" + Install + " /l*v \"" + temp + "fixbroken2026xGA_ADDLOCAL.log\"\nExitCode: 0\n"
            + Repair + " /l*v \"" + temp + "fixbroken2026xGA_Repair.log\"\nExitCode: 0\n", File.ReadAllText(temp + "fixbroken2026xGA.log"));
    }
}
