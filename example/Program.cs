// Does a COM caller's part: indexes each line of standard input in the folder args[0], then runs
// the query args[1] on the text, as a regex when args[2] is "regex", and prints every hit.
using System;
using LuceneDriver;

ILuceneDriver driver = new LuceneDriverImpl();
driver.Init(args[0]);
ILuceneField number = driver.AddField("number");
number.Stored = true;
ILuceneField text = driver.AddField("text");
text.Stored = true;
text.Indexed = true;

driver.BeginWrite();
string line;
for (int n = 1; (line = Console.ReadLine()) != null; n++)
{
    driver.BeginDocument();
    driver.AddValue(number, n.ToString());
    driver.AddValue(text, line);
    driver.EndDocument();
}
driver.EndWrite();

ILuceneSearcher searcher = args.Length > 2 && args[2] == "regex" ? driver.Regex("text", args[1]) : driver.Search("text", args[1]);
foreach (ILuceneSearchHit hit in searcher.Hits())
    Console.WriteLine($"{hit.Id}\t{hit.Score}\t{hit.Doc.Get("number")}\t{hit.Doc.Get("text")}");
