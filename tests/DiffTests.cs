/*
 * Checks the diff engine's edit scripts against known text forms and also replays them on the
 * source, then checks levenshtein counts and BitMatrix bit handling. Apply rebuilds the
 * destination, so each expected script is also shown to turn the source into the destination.
 */
using System;
using System.Text;
using Diff;
using Xunit;

public class DiffTests
{
    // Applies an edit script to the source word: keep, drop and insert in turn.
    static string Apply(string source, EditScript script)
    {
        var result = new StringBuilder();
        int at = 0;
        // Insert adds its text without moving through the source, and Skip copies Length letters
        // from the current position. Any other command only steps past Length letters, dropping
        // them. For "*2-1*1" on "cart", this copies "ca", steps over "r" and copies "t", giving
        // "cat".
        foreach (DiffCommand command in script)
        {
            if (command.Type == DiffCommandType.Insert)
                result.Append(command.Value);
            else if (command.Type == DiffCommandType.Skip)
                result.Append(source, at, command.Length);
            if (command.Type != DiffCommandType.Insert)
                at += command.Length;
        }
        return result.ToString();
    }

    [Theory]
    [InlineData("cart", "cat", 256, "*2-1*1")]
    [InlineData("cat", "cart", 256, "*2+r*1")]
    [InlineData("bat", "cat", 256, "-1+c*2")]
    [InlineData("cat", "cat", 256, "*3")]
    [InlineData("", "cat", 256, "+c+a+t")]
    [InlineData("the quick brown fox jumps over the lazy dog", "the quick red fox jumped over a lazy dog", 8,
        "*10-1*1+e+d+ +f*1-5*6-4*1+d+ +o+v+e*2-5*1+ +l+a*6")]
    public void CompareMakesTheEditScriptFromSourceToDestination(string source, string destination, int window, string expected)
    {
        var engine = new DiffEngine { WindowSize = window };
        EditScript script = engine.Compare(
            new MainClass.ComparableStringReader(source), new MainClass.ComparableStringReader(destination));

        var text = new StringBuilder();
        // The expected text joins each command's ToString, such as "*2" to keep two letters, "-1"
        // to drop one and "+r" to insert r.
        foreach (DiffCommand command in script)
            text.Append(command.ToString());
        Assert.Equal(expected, text.ToString());
        Assert.Equal(destination, Apply(source, script));
    }

    [Theory]
    [InlineData("kitten", "sitting", 3)]
    [InlineData("", "cat", 3)]
    [InlineData("cart", "", 4)]
    public void LevenshteinCountsTheFewestSingleLetterEdits(string s, string t, int expected)
    {
        Assert.Equal(expected, MainClass.levenshtein(s, t));
    }

    [Fact]
    public void BitMatrixSetsReadsAndClearsBitsAndRejectsOutOfRange()
    {
        // A 3 by 5 grid gives 15 cells in 2 bytes. Cells (2, 4) and (0, 1) fall in different
        // bytes, so setting or clearing one must not touch the other.
        var bits = new BitMatrix(3, 5);
        bits[2, 4] = true;
        bits[0, 1] = true;
        Assert.True(bits[2, 4]);
        Assert.True(bits[0, 1]);
        Assert.False(bits[1, 4]);

        bits[2, 4] = false;
        Assert.False(bits[2, 4]);
        Assert.True(bits[0, 1]);

        bits.Clear();
        Assert.False(bits[0, 1]);

        // A coordinate equal to the width or height is the first one out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => bits[3, 0]);
        Assert.Throws<ArgumentOutOfRangeException>(() => bits[0, 5]);
    }
}
