/*
 * Wraps a Lucene port in COM-visible classes for building and searching an index on disk. A caller
 * uses LuceneDriverImpl in order: Init stores the index path, BeginWrite opens a writer, each
 * document is built by BeginDocument, AddValue calls and EndDocument, and EndWrite commits and
 * closes. Field objects from AddField carry Stored and Indexed flags that become a frozen Lucene
 * field type on first use. Search and Regex each open a new reader on the same path, run one query
 * and return all hits at once, and a hit's stored document is loaded only when first asked for.
 */
using FlexLucene.Analysis.Standard;
using FlexLucene.Document;
using FlexLucene.Index;
using FlexLucene.Queryparser.Classic;
using FlexLucene.Search;
using FlexLucene.Store;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace LuceneDriver
{

    [Guid("09E5D251-DC80-46BF-BBB9-2F56CFD81D59")]
    [ClassInterface(ClassInterfaceType.None)]
    public class LuceneFieldImpl : ILuceneField
    {
        private FieldType ft;
        public string Name { get; set; }
        public bool Stored { get; set; }
        public bool Indexed { get; set; }

        public LuceneFieldImpl(string AName)
        {
            this.Name = AName;
        }

        /// <summary>
        /// The type is built on first read from the flags as they are then and is frozen, so
        /// changing Stored or Indexed after a value has been added does not change it.
        /// </summary>
        public FieldType Field
        {
            get
            {
                if (ft == null)
                {
                    ft = new FieldType();

                    ft.SetStored(Stored);

                    if (Indexed)
                    {
                        // Positions are kept so phrase queries can match; with NONE the field can
                        // be stored but is never searchable.
                        ft.SetIndexOptions(FlexLucene.Index.IndexOptions.DOCS_AND_FREQS_AND_POSITIONS);
                    }
                    else
                    {
                        ft.SetIndexOptions(FlexLucene.Index.IndexOptions.NONE);
                    }

                    // Without norms, field length does not affect scoring.
                    ft.SetOmitNorms(true);
                    ft.Freeze();
                }

                return ft;
            }
        }


    }

    [ComVisible(true)]
    [Guid("60586C96-D9B3-4449-9D48-B00F1A462B20")]
    public interface ILuceneDriver
    {
        void Init(string IndexPath);
        ILuceneField AddField(string Name);
        void BeginWrite();
        void AddValue(ILuceneField Field, string Value);
        void BeginDocument();
        void EndDocument();
        void EndWrite();
        ILuceneSearcher Search(string MainField, string Query);
        ILuceneSearcher Regex(string MainField, string Query);
    }

    [ComVisible(true)]
    [Guid("9C591201-46AC-471C-8AFC-24213A8654CE")]
    public interface ILuceneSearchHit
    {
        int Id { get; }
        float Score { get; }
        ILuceneSearchDoc Doc { get; }
    }

    [ComVisible(true)]
    [Guid("C8D50956-73EA-4A12-847E-FEAC1A7FC018")]
    public interface ILuceneSearchDoc
    {
        string Get(string Name);
    }

    [ComVisible(true)]
    [Guid("EFD9A4C1-AC92-4FF4-A574-8154E51CC0BC")]
    public interface ILuceneField
    {
        string Name { get; set; }
        bool Stored { get; set; }
        bool Indexed { get; set; }
    }

    [ComVisible(true)]
    [Guid("B8CEE4B8-6B64-4361-8CBA-CF53A1BBBDFD")]
    public interface ILuceneSearcher
    {
        IEnumerable Hits();
    }


    [Guid("D13681F4-BF69-47E2-AB8E-567A85F9327A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class LuceneSearchDocImpl : ILuceneSearchDoc
    {
        private int id;
        private Document doc;

        public LuceneSearchDocImpl(IndexSearcher Searcher, int Id)
        {
           id = Id;
           // Stored fields are read when the object is built; Get returns null for a name that was
           // not stored or had no value.
           doc =  Searcher.Doc(id);
        }

        public string Get(string Name)
        {
            return doc.Get(Name);
        }
    }

    [Guid("826AC5DB-A220-4CDD-B89E-01C393B5D690")]
    [ClassInterface(ClassInterfaceType.None)]
    public class LuceneSearchHitImpl : ILuceneSearchHit
    {

        private IndexSearcher searcher;
        private int id;
        private float score;
        private ILuceneSearchDoc doc;

        public LuceneSearchHitImpl(IndexSearcher Searcher, int Id, float Score)
        {
            searcher = Searcher;
            id = Id;
            score = Score;
        }

        public int Id => id;

        public float Score => score;

        public ILuceneSearchDoc Doc
        {
            get
            {
                // The document is read from the index once, on first access, and cached for later
                // calls.
                if (doc == null) doc = new LuceneSearchDocImpl(searcher, id);
                return doc;
            }
        }
    }

    [Guid("B9E4B2D3-7F50-43E4-B99D-0932DF36EB73")]
    [ClassInterface(ClassInterfaceType.None)]
    public class LuceneSearcherImpl : ILuceneSearcher
    {
        private List<ILuceneSearchHit> fHits;
        private Directory luceneIndexDirectory;
        private IndexSearcher searcher;
        public LuceneSearcherImpl(string IndexPath, FlexLucene.Analysis.Analyzer analyzer, string MainField, string Query, bool IsRegEx)
        {
            // Each searcher opens its own directory and reader, and its hits keep using this
            // searcher to load documents.
            luceneIndexDirectory = FSDirectory.Open(new java.io.File(IndexPath).toPath());
            IndexReader reader = DirectoryReader.Open(luceneIndexDirectory);
            this.searcher = new IndexSearcher(reader);
            var queryParser = new FlexLucene.Queryparser.Classic.QueryParser(MainField, analyzer);

            Query qry;
            // The regex path builds one term directly and skips the analyzer, so the pattern
            // matches indexed terms as they are, which StandardAnalyzer lowercases; the parser
            // path analyzes the text and sends unqualified terms to MainField.
            if (IsRegEx)
                qry = new RegexpQuery(new Term(MainField, Query));
            else
                qry = queryParser.Parse(Query);



            // Asks for up to 10000000 top documents, returned in descending score order.
            var scoreDocs = searcher.Search(qry, 10000000).ScoreDocs;

            this.fHits = new List<ILuceneSearchHit>();
            for (int i = 0; i < scoreDocs.Count(); i++)
            {
                this.fHits.Add(new LuceneSearchHitImpl(searcher, scoreDocs[i].Doc, scoreDocs[i].Score));
            }

        }

        ~LuceneSearcherImpl()
        {
            // Runs only when the garbage collector finalizes the object, so the directory closes
            // at no fixed time.
            luceneIndexDirectory?.Close();
        }

        public IEnumerable Hits()
        {
            return fHits;
        }
    }

    [ComVisible(true)]
    [Guid("C23D12EC-59D0-45BD-8741-DDCABE415930")]
    [ClassInterface(ClassInterfaceType.None)]
    public class LuceneDriverImpl : ILuceneDriver
    {
        private string indexPath;
        private Directory luceneIndexDirectory;
        private IndexWriter writer;
        private Document doc;
        public void Init(string IndexPath)
        {
            this.indexPath = IndexPath;
        }

        public void BeginWrite()
        {
            // Needs Init first; the writer's default config appends to an existing index at the
            // path or creates one.
            luceneIndexDirectory = FSDirectory.Open(new java.io.File(this.indexPath).toPath());
            IndexWriterConfig indexWriterConfig = new IndexWriterConfig(this.analyzer);
            writer = new IndexWriter(luceneIndexDirectory, indexWriterConfig);
        }

        /// <summary>
        /// The same analyzer serves the writer and both search paths, so indexed text and parsed
        /// queries are tokenized alike.
        /// </summary>
        private FlexLucene.Analysis.Analyzer analyzer =  new StandardAnalyzer();

        public ILuceneField AddField(string Name)
        {
            return new LuceneFieldImpl(Name);
        }

        public void AddValue(ILuceneField Field, string Value)
        {
            // Null or empty values are skipped, leaving the field absent from that document; the
            // field must come from AddField, because the cast expects LuceneFieldImpl.
            if (!string.IsNullOrEmpty(Value))
                doc.Add(new Field(Field.Name, Value, (Field as LuceneFieldImpl).Field));
        }

        public void BeginDocument()
        {
            doc = new Document();
        }

        public void EndDocument()
        {
            // Adds the document built since the last BeginDocument; calling this twice without
            // BeginDocument adds the same document again.
            writer.AddDocument(doc);
        }

        public void EndWrite()
        {
            // Closing commits the pending documents; readers see only committed state.
            writer.Flush();
            writer.Close();
            luceneIndexDirectory.Close();
        }

        public ILuceneSearcher Search(string MainField, string Query)
        {
            // A new reader is opened per call, so results reflect the last commit.
            return new LuceneSearcherImpl(indexPath, analyzer, MainField, Query, false);
        }

        public ILuceneSearcher Regex(string MainField, string Query)
        {
            return new LuceneSearcherImpl(indexPath, analyzer, MainField, Query, true);
        }
    }
}
