using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The setup tool (002_TentacleUpdates, DorneVo.exe) run as its users run it: a switch, stdout read ("1" OK, "0" FAIL).
// Its windows need an X display: an Xvfb is started when DISPLAY is not set.
public class SetupToolTests
{
    /// <summary>
    /// The tool is reached through a type it defines, so its entry point and internal types run in
    /// this process.
    /// </summary>
    private static readonly Assembly Tool = typeof(LicenseDialog).Assembly;

    private const string Product = @"SOFTWARE\EllaVan\Privileged Account Manager";

    static SetupToolTests()
    {
        if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        if (Environment.GetEnvironmentVariable("DISPLAY") == null)
        {
            // The display is 50 to 449, taken from the process id, e.g. pid 1234 gives :84. This
            // keeps test processes on one host apart.
            int n = 50 + Process.GetCurrentProcess().Id % 400;
            // The X server ends with this test process.
            string watch = "Xvfb :" + n + " -nolisten tcp & x=$!; while kill -0 " + Process.GetCurrentProcess().Id + "; do sleep 1; done; kill $x";
            // The script holds no single quote, so it survives the quoting. The loop checks the
            // test process once a second.
            Process.Start(new ProcessStartInfo("sh", "-c '" + watch + "'") { UseShellExecute = false });
            // Waits up to 100 × 100 ms = 10 s for the X socket. DISPLAY is set either way.
            for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
        }
    }

    private static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
    }

    private static string RunMain(params string[] args)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // stdout is captured to read the tool's result. It is restored in finally even when the
        // entry point throws.
        Console.SetOut(output);
        try
        {
            Tool.EntryPoint.Invoke(null, new object[] { args });
        }
        finally
        {
            Console.SetOut(console);
        }
        // Trim drops the line end, so the result compares as "1" or "0".
        return output.ToString().Trim();
    }

    [Fact]
    public void ResetRemovesTheScheduledTask()
    {
        string job = @"SOFTWARE\EllaVan\TaskScheduler\EllaVan Privileged Account Manager";
        // The key exists first, so the assertion shows that -reset removed it.
        Registry.LocalMachine.CreateSubKey(job).Close();
        Assert.Equal("1", RunMain("-reset"));
        Assert.Null(Registry.LocalMachine.OpenSubKey(job));
    }

    // The task of the account mode (after ProvidersTool has accepted the account, which the licence check stops here) logs on as the account.
    [Fact]
    public void TaskGetsTheAccountAndItsPassword()
    {
        // InstallTask is called directly because the -account run stops at the licence check
        // before the task.
        object service = Tool.GetType("Program").GetField("CredentialService", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.True((bool)service.GetType().GetMethod("InstallTask").Invoke(service, new object[] { @"DOMAIN\alice", "secret" }));
        string job = @"HKEY_LOCAL_MACHINE\SOFTWARE\EllaVan\TaskScheduler\EllaVan Privileged Account Manager";
        Assert.Equal(new object[] { @"DOMAIN\alice", "secret" }, new[] { Registry.GetValue(job, "User", null), Registry.GetValue(job, "Password", null) });
    }

    [Fact]
    public void UnknownOrMissingSwitchFails()
    {
        Assert.Equal("0", RunMain("-unknown"));
        Assert.Equal("0", RunMain());
    }

    [Fact]
    public void LicenceModeRefusesACode()
    {
        Registry.LocalMachine.CreateSubKey(Product).SetValue("FullVersion", 1);
        var messages = new List<string>();
        // A Windows Forms timer ticks on the message loop the tool's dialogs run. It fills in and
        // confirms the licence dialog, then records and closes any other form.
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            // The forms are copied first because closing a form changes OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is LicenseDialog)
                {
                    form.Controls["tbName"].Text = "Example Ltd";
                    form.Controls["cTxtNumber"].Text = "10";
                    form.Controls["tbCode"].Text = "ABCD-1234";
                    ((Button)form.Controls["buttonOk"]).PerformClick();
                }
                else
                {
                    messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.Close();
                }
            }
        };
        timer.Start();
        try
        {
            // Licence mode writes nothing to stdout. Its outcome is the message box text.
            Assert.Equal("", RunMain("-license"));
        }
        finally
        {
            timer.Dispose();
            // Removed even on failure, so later tests start without FullVersion.
            Registry.LocalMachine.DeleteSubKeyTree(Product);
        }
        // Exactly one message, so the refusal is shown once and nothing else pops up.
        Assert.Equal(new[] { "The licence details are incomplete or the licence code is not valid." }, messages);
    }

    // The account check is the product's ProvidersTool (-addadmins) beside the program, with its libraries. It loads its
    // providers (AccountTypes.xml in the install folder), then stops at the service's licence check, which never passes
    // here (see README), and prints why on the output it shares with the program: the account is refused, and the run
    // ends before the registry permissions.
    [Fact]
    public void AccountModeChecksTheAccountWithProvidersTool()
    {
        // Separate install and registry folders, so the child process sees only InstallDir.
        string dir = NewFolder(), registry = NewFolder();
        foreach (string file in new[] { "DorneVo.exe", "EllaVanLib.dll", "ProvidersTool.exe", "QuasaVan.dll", "ProvidersLib.dll" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
        // Mono's registry keeps a key as a lower-case folder path with its values in values.xml.
        string product = Directory.CreateDirectory(Path.Combine(registry, "LocalMachine/software/ellavan/privileged account manager")).FullName;
        File.WriteAllText(Path.Combine(product, "values.xml"), "<values><value name=\"InstallDir\" type=\"string\">" + dir + "/</value></values>");
        var start = new ProcessStartInfo("mono", "DorneVo.exe -account \"DOMAIN\\alice\" secret") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
        start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
        using (Process tool = Process.Start(start))
        {
            // Output is read to the end before WaitForExit, so a full pipe cannot block the child.
            Assert.Equal("The licence is not valid or has expired.", tool.StandardOutput.ReadToEnd().Trim());
            Assert.True(tool.WaitForExit(60000));
        }
        Assert.True(File.Exists(Path.Combine(dir, "AccountTypes.xml")));
        // No service key, so the run ended before the registry permissions.
        Assert.False(Directory.Exists(Path.Combine(product, "service")));
    }

    // Every id the tool decodes comes out of StringTable.bin as the text StringTable.txt holds for it.
    [Fact]
    public void EveryDecodedIdComesFromTheTable()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Security.sln"))) root = Path.GetDirectoryName(root);
        string project = Path.Combine(root, "002_TentacleUpdates");
        Dictionary<int, string> table = File.ReadAllLines(Path.Combine(project, "StringTable.txt"))
            .Select(l => l.Split(new[] { '\t' }, 2)).ToDictionary(p => int.Parse(p[0]), p => Regex.Unescape(p[1]));
        MethodInfo decode = Tool.GetType("StringDecoder").GetMethod("Decode");
        var ids = Directory.GetFiles(Path.Combine(project, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"StringDecoder\.Decode\((-\d+)\)").Cast<Match>())
            .Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToList();
        // The count is pinned, so any added or removed call site fails the test.
        Assert.Equal(125, ids.Count);
        foreach (int id in ids)
            Assert.Equal(table[id], (string)decode.Invoke(null, new object[] { id }));
    }
}
