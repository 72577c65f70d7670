/*
 * Tests the driver against real indexes on disk, driven through ILuceneDriver. Write builds an
 * index with a stored "id" and a "text" field whose Stored and Indexed flags each test picks. Each
 * test then queries it with Search or Regex and checks the hits through Hits. The checks rely on
 * Lucene document ids and the stored ids both counting from 0 in the order the documents were
 * written.
 */
using System;
using System.IO;
using System.Linq;
using LuceneDriver;
using Xunit;

public class LuceneDriverTests
{
    // Indexes one document a text, with its position as a stored "id", in a new folder under the
    // temp folder, through ILuceneDriver as a COM caller does.
    private static ILuceneDriver Write(bool Stored, bool Indexed, params string[] Texts)
    {
        ILuceneDriver driver = new LuceneDriverImpl();
        // A new GUID folder on each call gives every test an empty index of its own.
        driver.Init(Path.Combine(Path.GetTempPath(), "LuceneDriverTests", Guid.NewGuid().ToString()));
        ILuceneField id = driver.AddField("id");
        id.Stored = true;
        ILuceneField text = driver.AddField("text");
        text.Stored = Stored;
        text.Indexed = Indexed;
        driver.BeginWrite();
        for (int i = 0; i < Texts.Length; i++)
        {
            driver.BeginDocument();
            driver.AddValue(id, i.ToString());
            driver.AddValue(text, Texts[i]);
            driver.EndDocument();
        }
        driver.EndWrite();
        return driver;
    }

    private static ILuceneSearchHit[] Hits(ILuceneSearcher Searcher) => Searcher.Hits().Cast<ILuceneSearchHit>().ToArray();

    [Fact]
    public void WrittenDocumentsComeBackWithTheirStoredValues()
    {
        var hit = Assert.Single(Hits(Write(true, true, "red apple", "green pear").Search("text", "pear")));
        // "green pear" was the second document written, so its document id is 1 and its stored id
        // is "1".
        Assert.Equal(1, hit.Id);
        Assert.Equal("1", hit.Doc.Get("id"));
        Assert.Equal("green pear", hit.Doc.Get("text"));
    }

    [Fact]
    public void ClassicQueryFindsExactlyTheMatchesHighestScoreFirst()
    {
        var hits = Hits(Write(true, true, "apple tart", "apple pie", "pear tart").Search("text", "apple OR pi*"));
        // "pie" matches pi*, so "apple pie" matches both clauses and ranks above "apple tart",
        // which matches only apple; "pear tart" matches neither.
        Assert.Equal(new[] { "1", "0" }, hits.Select(h => h.Doc.Get("id")));
        Assert.True(hits[0].Score > hits[1].Score);
    }

    [Fact]
    public void SearcherThatFailedToOpenItsIndexIsFinalizedWithoutCrashing()
    {
        Assert.ThrowsAny<Exception>(() => new LuceneDriverImpl().Search("text", "apple"));
        // Forcing a collection and waiting for finalizers runs the finalizer of anything the
        // failed Search left behind inside this test.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    [Fact]
    public void RegexMatchesTheAnalysedLowerCaseTerms()
    {
        var driver = Write(true, true, "Apple Pie", "Pear Tart");
        // StandardAnalyzer lowercases the indexed terms to apple, pie, pear and tart. The regex is
        // not analysed, so "Apple" matches no term.
        Assert.Equal("0", Assert.Single(Hits(driver.Regex("text", "ap+le"))).Doc.Get("id"));
        Assert.Empty(Hits(driver.Regex("text", "Apple")));
    }

    [Fact]
    public void FieldThatIsNotStoredGivesNull()
    {
        Assert.Null(Assert.Single(Hits(Write(false, true, "apple").Search("text", "apple"))).Doc.Get("text"));
    }

    [Fact]
    public void FieldThatIsNotIndexedIsNotFound()
    {
        Assert.Empty(Hits(Write(true, false, "apple").Search("text", "apple")));
    }

    [Fact]
    public void EmptyOrNullValueAddsNothing()
    {
        // The classic parser reads "*:*" as "match all documents", so both documents come back
        // through their id field.
        var hits = Hits(Write(true, true, "", null).Search("text", "*:*"));
        Assert.Equal(2, hits.Length);
        Assert.All(hits, h => Assert.Null(h.Doc.Get("text")));
    }
}
