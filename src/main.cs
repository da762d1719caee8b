/*
 * Builds linked HTML pages from a word list, one page per word. Every pair of words is scored by
 * edit distance, and each word links to its three nearest words, with links made both ways. A
 * flood fill from the first word warns when some page cannot be reached. Each link's text is the
 * DiffEngine edit script between the two words, compared character by character.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Diff;

class MainClass
{
    /// <summary>
    /// Edit-distance table: d[i, j] is the fewest single-character inserts, deletes or
    /// substitutions turning the first i chars of s into the first j of t; "cat" to "cut" gives 1.
    /// </summary>
    public static int levenshtein(string s, string t)
    {
        int n = s.Length, m = t.Length;
        int[,] d = new int[n + 1, m + 1];

        // An empty string needs as many edits as the other string has characters.
        if (n == 0) return m;
        if (m == 0) return n;

        for (int i = 0; i <= n; d[i, 0] = i++) ;
        for (int i = 0; i <= m; d[0, i] = i++) ;

        for (int i = 1; i <= n; i++)
            for (int j = 1; j <= m; j++)
            {
                int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;
                d[i, j] = System.Math.Min(
                    System.Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                    d[i - 1, j - 1] + cost);
            }
        return d[n, m];

    }

/// <summary>
/// Feeds a string to DiffEngine as one-character strings and returns null past the end, which is
/// the end signal DiffBitMatrix watches for.
/// </summary>
public class ComparableStringReader : ComparableStreamReader

{
	protected string _source;
	protected int _location;

	public ComparableStringReader(string source)
	{
		_source = source;
		_location = 0;
	}

	public override IComparable GetNext()
	{
		if (_location < _source.Length)
			return _source.Substring(_location++, 1);
		else
			return null;
	}

}
    public static void Main(string[] args)
    {
        string[] words = File.ReadLines("../list.txt").ToArray();
        int count = words.Length;

        int[] closests = new int[count].Select(i => 100000000).ToArray();
        int[,] metric = new int[count, count];

        // Only j < i is computed, and both metric entries are filled, since the distance is
        // symmetric.
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                string word1 = words[i];
                string word2 = words[j];
                int dist = levenshtein(word1, word2);
                metric[i, j] = dist;
                metric[j, i] = dist;
                closests[i] = System.Math.Min(closests[i], dist);
                closests[j] = System.Math.Min(closests[j], dist);
            }
        }
        int max = closests.Max();

        List<int[]> pairs = new List<int[]>();
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                pairs.Add(new int[] { i, j });
            }
        }
        List<int>[] graph = new List<int>[count];
        for (int i = 0; i < count; i++)
        {
            graph[i] = new List<int>();
        }
        foreach (int[] pair in pairs)
        {
            graph[pair[0]].Add(pair[1]);
            graph[pair[1]].Add(pair[0]);
        }

        // Each word's list of every other word is sorted nearest first, so its first nodenum
        // entries are its closest words.
        for (int i = 0; i < count; i++)
        {
            graph[i] = graph[i].OrderBy(j => metric[i, j]).ToList();
        }

        pairs.Clear();

        int nodenum = 3;

        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < nodenum && j < graph[i].Count; j++)
            {
                int a = i, b = graph[i][j];
                pairs.Add(new int[] { a, b });
                pairs.Add(new int[] { b, a });
            }
        }
        List<int>[] graph2 = new List<int>[count];
        for (int i = 0; i < count; i++)
        {
            graph2[i] = new List<int>();
        }
        // Pairs were added both ways, so Contains keeps each neighbour once; a word can still have
        // more than three neighbours when it is among another word's nearest.
        foreach (int[] pair in pairs)
        {
            int a = pair[0], b = pair[1];
            if (!graph2[a].Contains(b)) { graph2[a].Add(b); }
            if (!graph2[b].Contains(a)) { graph2[b].Add(a); }
        }

        bool[] seen = new bool[count];
        seen[0] = true;
        bool changed = true;
        // Repeats passes that mark the neighbours of marked words until a pass marks nothing; any
        // word still unmarked cannot be reached from the first word.
        while (changed)
        {
            changed = false;
            for (int i = 0; i < count; i++)
            {
                if (seen[i])
                {
                    foreach (int j in graph2[i])
                    {
                        if (!seen[j])
                        {
                            seen[j] = true;
                            changed = true;
                        }
                    }
                }
            }
        }
        if (!seen.All(b => b))
        {
            System.Console.WriteLine("EEK GRAPH NOT CONNECTED");
        }




        string[] pages = new string[count];

        for (int i = 0; i < count; i++)
        {
            string page = "<!DOCTYPE html>\r\n<html lang=\"en\">\r\n  <head>\r\n    <meta charset=\"utf-8\">\r\n    <meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">\r\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">\r\n    <title>Bootstrap 101 Template</title>\r\n\r\n    <!-- Bootstrap -->\r\n    <link href=\"css/bootstrap.min.css\" rel=\"stylesheet\">\r\n<style>\r\na:visited{color:#666 !important;}\r\n\n  body {\n    padding-top: 60px;\n  }</style>\r\n    <!-- HTML5 Shim and Respond.js IE8 support of HTML5 elements and media queries -->\r\n    <!-- WARNING: Respond.js doesn't work if you view the page via file:// -->\r\n    <!--[if lt IE 9]>\r\n      <script src=\"https://oss.maxcdn.com/html5shiv/3.7.2/html5shiv.min.js\"></script>\r\n      <script src=\"https://oss.maxcdn.com/respond/1.4.2/respond.min.js\"></script>\r\n    <![endif]-->\r\n <title>click click click</title>\r\n </head>\r\n  <body>\r\n";
            page += "<h1 id=\"title\" class=\"text-center\">";
            page += words[i];
            page += "</h1>\r\n";
            page += "</div>\r\n<p>\r\n";

            page += "<hr>\r\n";
            page += "<p  class=\"text-center\">\r\n";

            for (int j = 0; j < graph2[i].Count; j++)
            {
                var de = new DiffEngine();
                int a = i, b = graph2[i][j];
                string x = words[a], y = words[b];
                var leftReader = new ComparableStringReader(x);
                var rightReader = new ComparableStringReader(y);
                var es = de.Compare(leftReader, rightReader);
                string linkText = "";
                // The link text joins the command strings, e.g. "*1-1+u*1" for cat to cut.
                foreach (DiffCommand d in es)
                {
                    linkText = linkText + d.ToString();
                }
                // Link targets must use the same formula as the file names written below so links
                // resolve, with word 0 as index. The literal is too large for int, so the product
                // is computed as a long.
                string url = b == 0 ? "index" : (b * 3575866506).ToString();
                string link = "<a href=\"" + url + ".html\">" + linkText + "</a><br>\n";
                page += link;
            }

            page += "\r\n</p>\r\n";

            page += "</body>\r\n</html>";


            pages[i] = page;
        }

        System.IO.File.WriteAllText("index.html", pages[0]);
        for (int i = 1; i < count; i++)
        {
            System.IO.File.WriteAllText((i * 3575866506).ToString() + ".html", pages[i]);
        }
    }
}
