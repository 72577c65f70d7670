// A stand-in for FlexLucene (Lucene for .NET) and its Java runtime types, which no registry here
// serves. It holds only the members that src/LuceneDriver.cs calls, and each hands its work on to
// Lucene.Net 4.8: the index is a real one in the folder on disk, analysis is StandardAnalyzer's,
// queries are parsed by the classic query parser, and regexps are matched over the indexed terms.
using System;
using Lucene.Net.Util;

namespace java.nio.file
{
    /// <summary>
    /// This enum holds only two of Lucene's index options; others such as DOCS_AND_FREQS are
    /// missing here.
    /// </summary>
    public class Path
    {
        internal readonly string Name;
        internal Path(string name) { Name = name; }
    }
}

namespace java.io
{
    public class File
    {
        private readonly string name;
        public File(string name) { this.name = name; }
        public java.nio.file.Path toPath() => new java.nio.file.Path(name);
    }
}

namespace FlexLucene.Analysis
{
    public class Analyzer
    {
        internal readonly Lucene.Net.Analysis.Analyzer Inner;
        internal Analyzer(Lucene.Net.Analysis.Analyzer inner) { Inner = inner; }
    }
}

namespace FlexLucene.Analysis.Standard
{
    public class StandardAnalyzer : Analyzer
    {
        public StandardAnalyzer() : base(new Lucene.Net.Analysis.Standard.StandardAnalyzer(LuceneVersion.LUCENE_48)) { }
    }
}

namespace FlexLucene.Document
{
    public class FieldType : Lucene.Net.Documents.FieldType
    {
        public void SetStored(bool value) => IsStored = value;
        public void SetOmitNorms(bool value) => OmitNorms = value;

        // NONE means the field is not indexed.
        public void SetIndexOptions(Index.IndexOptions value)
        {
            IsIndexed = value != Index.IndexOptions.NONE;
            IndexOptions = Enum.Parse<Lucene.Net.Index.IndexOptions>(value.ToString());
        }
    }

    public class Field : Lucene.Net.Documents.Field
    {
        public Field(string name, string value, FieldType type) : base(name, value, type) { }
    }

    public class Document
    {
        internal readonly Lucene.Net.Documents.Document Inner;
        public Document() : this(new Lucene.Net.Documents.Document()) { }
        internal Document(Lucene.Net.Documents.Document inner) { Inner = inner; }
        public void Add(Field field) => Inner.Add(field);
        public string Get(string name) => Inner.Get(name);
    }
}

namespace FlexLucene.Index
{
    public enum IndexOptions { NONE, DOCS_AND_FREQS_AND_POSITIONS }

    public class Term
    {
        internal readonly Lucene.Net.Index.Term Inner;
        public Term(string field, string text) { Inner = new Lucene.Net.Index.Term(field, text); }
    }

    public class IndexReader
    {
        internal readonly Lucene.Net.Index.IndexReader Inner;
        internal IndexReader(Lucene.Net.Index.IndexReader inner) { Inner = inner; }
    }

    public static class DirectoryReader
    {
        public static IndexReader Open(Store.Directory directory) => new IndexReader(Lucene.Net.Index.DirectoryReader.Open(directory.Inner));
    }

    public class IndexWriterConfig
    {
        internal readonly Lucene.Net.Index.IndexWriterConfig Inner;
        public IndexWriterConfig(Analysis.Analyzer analyzer) { Inner = new Lucene.Net.Index.IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer.Inner); }
    }

    public class IndexWriter
    {
        private readonly Lucene.Net.Index.IndexWriter inner;
        public IndexWriter(Store.Directory directory, IndexWriterConfig config) { inner = new Lucene.Net.Index.IndexWriter(directory.Inner, config.Inner); }
        public void AddDocument(Document.Document doc) => inner.AddDocument(doc.Inner);
        public void Flush() => inner.Flush(true, true);
        // Close commits what was added, then releases the write lock.
        public void Close() => inner.Dispose();
    }
}

namespace FlexLucene.Queryparser.Classic
{
    public class QueryParser
    {
        private readonly Lucene.Net.QueryParsers.Classic.QueryParser inner;
        public QueryParser(string field, Analysis.Analyzer analyzer) { inner = new Lucene.Net.QueryParsers.Classic.QueryParser(LuceneVersion.LUCENE_48, field, analyzer.Inner); }
        public Search.Query Parse(string query) => new Search.Query(inner.Parse(query));
    }
}

namespace FlexLucene.Search
{
    public class Query
    {
        internal readonly Lucene.Net.Search.Query Inner;
        internal Query(Lucene.Net.Search.Query inner) { Inner = inner; }
    }

    public class RegexpQuery : Query
    {
        public RegexpQuery(Index.Term term) : base(new Lucene.Net.Search.RegexpQuery(term.Inner)) { }
    }

    public class IndexSearcher
    {
        private readonly Lucene.Net.Search.IndexSearcher inner;
        public IndexSearcher(Index.IndexReader reader) { inner = new Lucene.Net.Search.IndexSearcher(reader.Inner); }
        public Document.Document Doc(int id) => new Document.Document(inner.Doc(id));
        /// <summary>
        /// Returns Lucene.Net's TopDocs rather than a FlexLucene type, so callers read Lucene.Net
        /// hits.
        /// </summary>
        public Lucene.Net.Search.TopDocs Search(Query query, int n) => inner.Search(query.Inner, n);
    }
}

namespace FlexLucene.Store
{
    public class Directory
    {
        internal readonly Lucene.Net.Store.Directory Inner;
        internal Directory(Lucene.Net.Store.Directory inner) { Inner = inner; }
        public void Close() => Inner.Dispose();
    }

    public static class FSDirectory
    {
        public static Directory Open(java.nio.file.Path path) => new Directory(Lucene.Net.Store.FSDirectory.Open(path.Name));
    }
}
