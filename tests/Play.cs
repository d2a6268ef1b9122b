using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;


/// <summary>
/// Runs the example, as the README starts it, on typed commands, and reads what it prints.
/// </summary>
public static class Play
{
    public static string[] Run(params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"));
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.WorkingDirectory = System.AppContext.BaseDirectory;
        using (Process p = Process.Start(start))
        {
            foreach (string c in commands)
            {
                p.StandardInput.WriteLine(c);
            }
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Split('\n').Select(x => x.TrimEnd('\r')).Where(x => x.Length > 0).ToArray();
        }
    }

    /// <summary>
    /// The numbers of a printed value such as "0, -1.5, 0".
    /// </summary>
    public static float[] Numbers(string line)
    {
        return line.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Asserts a printed value's numbers, each within the tolerance.
    /// </summary>
    public static void Near(string line, double tolerance, params double[] expected)
    {
        float[] n = Numbers(line);
        Xunit.Assert.Equal(expected.Length, n.Length);
        for (int i = 0; i < n.Length; i++)
        {
            Xunit.Assert.InRange(n[i], expected[i] - tolerance, expected[i] + tolerance);
        }
    }
}
