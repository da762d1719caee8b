/*
 * Runs the built program end to end on word lists and checks the HTML pages it writes and its
 * console warning. Run sets up a throwaway folder tree, starts the program there and returns its
 * standard output and the folder where the pages land, which the tests then read.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class ProgramTests
{
    // Starts the built program in a fresh folder whose parent holds list.txt, as the README does.
    static (string output, string site) Run(params string[] words)
    {
        // Each call gets its own temporary root, so runs do not share pages.
        string root = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllLines(Path.Combine(root, "list.txt"), words);
        string site = Directory.CreateDirectory(Path.Combine(root, "site")).FullName;
        var start = new ProcessStartInfo("dotnet", typeof(MainClass).Assembly.Location)
        {
            WorkingDirectory = site,
            RedirectStandardOutput = true
        };
        using var process = Process.Start(start);
        // Output is read to the end before waiting for exit, so a full output pipe cannot block
        // the child process.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return (output, site);
    }

    [Fact]
    public void WritesOnePageAWordLinkedByEditScripts()
    {
        var (output, site) = Run("cat", "bat", "hat", "rat", "cart", "card", "word", "ward", "warm", "worm");

        Assert.DoesNotContain("EEK GRAPH NOT CONNECTED", output);
        // There is one page per word: the first word's page is index.html and the others are
        // numbered. Each link is labelled with the edit script from the page's word to the
        // target's word.
        Assert.Equal(10, Directory.GetFiles(site, "*.html").Length);
        string index = File.ReadAllText(Path.Combine(site, "index.html"));
        Assert.Contains("<h1 id=\"title\" class=\"text-center\">cat</h1>", index);
        Assert.Contains("<a href=\"3575866506.html\">-1+b*2</a>", index);
        Assert.Contains("<a href=\"14303466024.html\">*2+r*1</a>", index);
        Assert.Contains("<a href=\"17879332530.html\">*2-1+r+d</a>", index);
        string bat = File.ReadAllText(Path.Combine(site, "3575866506.html"));
        Assert.Contains("<h1 id=\"title\" class=\"text-center\">bat</h1>", bat);
        Assert.Contains("<a href=\"index.html\">-1+c*2</a>", bat);
        Assert.Contains("<a href=\"14303466024.html\">-1+c*1+r*1</a>", bat);
    }

    [Fact]
    public void WarnsWhenTheLinksLeaveTwoGroupsAndStillWritesEveryPage()
    {
        var (output, site) = Run("aaaa", "aaab", "aaba", "abaa", "zzzz", "zzzy", "zzyz", "zyzz");

        Assert.Contains("EEK GRAPH NOT CONNECTED", output);
        string[] expected = new[] { "index.html" }
            .Concat(Enumerable.Range(1, 7).Select(i => (i * 3575866506).ToString() + ".html")).ToArray();
        Assert.All(expected, name => Assert.True(File.Exists(Path.Combine(site, name)), name));
        Assert.Contains(">zyzz</h1>", File.ReadAllText(Path.Combine(site, "25031065542.html")));
    }
}
