// Stand-in for the game's feedback server: the console program that runs it.
using System;
using System.Threading;

namespace CloudServer
{
    /// <summary>
    /// dotnet run --project stubs/CloudServer -- [--url http://127.0.0.1:8085/] [--store feedback.jsonl]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:8085/", store = "feedback.jsonl";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--url")
                {
                    url = args[i + 1];
                }
                else if (args[i] == "--store")
                {
                    store = args[i + 1];
                }
            }
            using (FeedbackServer server = new FeedbackServer(url, store))
            {
                server.Start();
                Console.WriteLine("feedback server listening on " + url + ", storing to " + store);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
